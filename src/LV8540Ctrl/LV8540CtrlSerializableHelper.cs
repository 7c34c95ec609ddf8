/*
 * Copies the 8540 control settings, together with the main form's window position and size,
 * between an LV8540CtrlSettings collection and an LV8540CtrlSerializable object. Each constructor
 * does one direction at once: the ref overload fills the serializable object, and the other
 * applies it back. Applying is moved onto the main form's UI thread, and the setting values are
 * written under a lock on the settings object.
 */
using RaltaLia;
using RaltaLia.LVDacEms.LVEmsCommon;
using System.Windows.Forms;
using RaltaLia.Settings;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    public class LV8540CtrlSerializableHelper
    {
        /// <summary>
        /// Matches the signature of AssignValuesToSettings, so that method can queue itself on the
        /// main form's thread.
        /// </summary>
        private delegate void MethodInvoker_AssignValuesToSettings(LV8540CtrlSerializable lv8540CtrlDeserialize, LV8540CtrlSettings settings);
		public LV8540CtrlSerializableHelper(ref LV8540CtrlSerializable lv8540CtrlSerialize, LV8540CtrlSettings settings)
		{
            AssignSettingsToValues(settings, ref lv8540CtrlSerialize);
		}

		public LV8540CtrlSerializableHelper(LV8540CtrlSerializable lv8540CtrlDeserialize, LV8540CtrlSettings settings)
		{
			AssignValuesToSettings(lv8540CtrlDeserialize, settings);
		}

        public void AssignValuesToSettings(LV8540CtrlSerializable lv8540CtrlDeserialize, LV8540CtrlSettings settings)
        {
            // Off the UI thread, the same call is queued with BeginInvoke and this pass returns
            // without changing anything. The queued call then finds InvokeRequired false and takes
            // the else branch.
            if (LV8540Ctrl.GetApp().MainForm.InvokeRequired)
            {
                LV8540CtrlModuleForm lv8540CtrlModuleForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm;
                MethodInvoker_AssignValuesToSettings mi = new MethodInvoker_AssignValuesToSettings(AssignValuesToSettings);
                object[] args = new object[2];
                args[0] = lv8540CtrlDeserialize;
                args[1] = settings;
                lv8540CtrlModuleForm.BeginInvoke(mi, args);
            }
            else
            {
                LV8540CtrlModuleForm lv8540CtrlModuleForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm;


                lv8540CtrlModuleForm.Location = lv8540CtrlDeserialize.WindowLocation;
                lv8540CtrlModuleForm.Size = lv8540CtrlDeserialize.WindowSize;

                lock (settings)
                {
                    settings["LdType"].Value = lv8540CtrlDeserialize.LdType;
                    // The operating status is not restored from the serialized object; it is reset
                    // to the default StartStopStatus.
                    settings["OpStatus"].Value = default(StartStopStatus);
                    settings["Speed"].Value = lv8540CtrlDeserialize.Speed;
                    settings["Torque"].Value = lv8540CtrlDeserialize.Torque;
                }

            }
        }
        /// <summary>
        /// Fonction qui convertir les valeurs du composant en objet serialable Lv8540CtlSerializable
        /// </summary>
        public void AssignSettingsToValues(LV8540CtrlSettings settings, ref LV8540CtrlSerializable lv8540CtrlSerialize)
        {
                LV8540CtrlModuleForm lv8540CtrlModuleForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm;
               
                
                lv8540CtrlSerialize.LdType = (LVEms8540.Function)settings["LdType"].Value;
                // OpStatus is saved as an int, although restoring does not read it back.
                lv8540CtrlSerialize.OpStatus =(int) settings["OpStatus"].Value;

                lv8540CtrlSerialize.Speed =(float)settings["Speed"].Value;
                lv8540CtrlSerialize.Torque = (float)settings["Torque"].Value;

                // The window geometry is read from the main form at the moment of saving.
                lv8540CtrlSerialize.WindowLocation = lv8540CtrlModuleForm.Location;
                lv8540CtrlSerialize.WindowSize = lv8540CtrlModuleForm.Size;
       }
    }
}
