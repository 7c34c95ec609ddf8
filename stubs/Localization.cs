// Stand-in for the maker's localization library (RaltaLia.Localization): sets the UI language,
// translates the menus given translation ids and asks every open LVForm to translate itself.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Localization
{
    /// <summary>A container whose components are translated from its resources.</summary>
    public interface ITranslatableContainer
    {
        ResourceManager GetRessMgr();
    }

    /// <summary>Gives components of a container the resource key of their text.</summary>
    public class LVLanguagePropertyProvider : LVIdPropertyProvider
    {
        public LVLanguagePropertyProvider(IContainer container) : base(container)
        {
        }

        public void SetTranslationID(Component component, string id)
        {
            SetId(component, id);
        }

        internal void Translate(ResourceManager resources)
        {
            foreach (DictionaryEntry e in Ids)
            {
                string text = resources.GetString((string)e.Value, CultureInfo.CurrentUICulture);
                if (text != null && e.Key is MenuItem)
                    ((MenuItem)e.Key).Text = text;
            }
        }
    }

    public static class LVLanguage
    {
        private static readonly Hashtable providers = new Hashtable();

        /// <summary>Container (ITranslatableContainer) to its LVLanguagePropertyProvider.</summary>
        public static Hashtable LanguagePropertyProviderHashtable
        {
            get { return providers; }
        }

        /// <summary>The translation strings of an assembly (its Resources.Translation.Strings).</summary>
        public static ResourceManager GetTranslateResManager(Assembly assembly)
        {
            foreach (string name in assembly.GetManifestResourceNames())
                if (name.EndsWith(".Resources.Translation.Strings.resources"))
                    return new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
            return null;
        }

        public static void SetLanguage(string language)
        {
            CultureInfo culture = new CultureInfo(language);
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            foreach (DictionaryEntry e in providers)
                if (!(e.Key is Control) || !((Control)e.Key).IsDisposed)
                    ((LVLanguagePropertyProvider)e.Value).Translate(((ITranslatableContainer)e.Key).GetRessMgr());
            foreach (LVForm form in LVForm.OpenForms)
                if (!form.InvokeRequired)
                    form.OnTranslate(null, EventArgs.Empty);
        }
    }
}
