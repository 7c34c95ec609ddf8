/*
 * Loads bitmaps for the LV8540 module from a satellite resource assembly chosen by the current UI
 * language. ResPath joins the entry assembly's folder, the two-letter language code and the
 * resource file name. ResAssembly loads that file and falls back to the en folder when it is
 * missing. Each image property reads ResAssembly again and opens one named manifest resource
 * stream, returning null if the stream is absent.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Globalization;

namespace RaltaLia.Instruments.LV8540Ctrl.Resources.Translation
{
    internal class Images
    {
        private static string res = "\\LV8540Ctrl.ExternalRes.dll";

        /// <summary>
        /// Evaluated once, when the class is first used, and ends with a backslash so the culture
        /// folder can be appended directly.
        /// </summary>
        private static String entryAssemblyDirectory = (Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)) + "\\";

        internal static string Culture
        {
            get
            {
                // For example, a UI culture of fr-CA yields fr, so the assembly is looked for in
                // the fr folder.
                return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            }
        }

        internal static String ResPath
        {
            get
            {
                return entryAssemblyDirectory + Culture + res;
            }
        }


        internal static Assembly ResAssembly
        {
            #region Get value

            // Only FileNotFoundException triggers the English fallback; any other load failure, or
            // a failure to load the fallback itself, propagates to the caller.
            get
            {
                Assembly assembly;

                // Catch error when the target culture's satelite assembly doesn't exist
                try
                {
                    // Load the assembly for the culture
                    assembly = Assembly.LoadFrom(ResPath);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // Load the default satelite assembly if it couldn't load above
                    assembly = Assembly.LoadFrom(entryAssemblyDirectory + "en\\" + res);
                    System.Diagnostics.Trace.WriteLine("LV8540CtrlImageRes: " + ex.ToString());
                }

                return assembly;
            }

            #endregion Get value
        }

        internal static Bitmap Facade_8540_USB
        {
            get
            {
                // Reading ResAssembly here calls Assembly.LoadFrom again on every access; the
                // returned Bitmap is decoded from the stream.
                System.IO.Stream stream = ResAssembly.GetManifestResourceStream("facade_8540_USB.jpg");

                if (stream != null)
                    return (Bitmap)System.Drawing.Image.FromStream(stream);
                else
                    return null;
            }
        }

        internal static Bitmap CSPrimeMoverCW
        {
            get
            {
                System.IO.Stream stream = ResAssembly.GetManifestResourceStream("CSPrimeMoverCW.jpg");

                if (stream != null)
                    return (Bitmap)System.Drawing.Image.FromStream(stream);
                else
                    return null;
            }
        }

        internal static Bitmap CSPrimeMoverCCW
        {
            get
            {
                System.IO.Stream stream = ResAssembly.GetManifestResourceStream("CSPrimeMoverCCW.jpg");

                if (stream != null)
                    return (Bitmap)System.Drawing.Image.FromStream(stream);
                else
                    return null;
            }
        }

        internal static Bitmap Torque2Quad
        {
            get
            {
                System.IO.Stream stream = ResAssembly.GetManifestResourceStream("Torque2Quad.jpg");

                if (stream != null)
                    return (Bitmap)System.Drawing.Image.FromStream(stream);
                else
                    return null;
            }
        }
    }
}
