/*
 * Answers the host's requests for instrument objects by the short name of the requested interface
 * type. For IInstrument it returns the application object, and for IWindowsFormProxy it returns a
 * new form proxy wrapping the main form.
 */
using System;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments
{
    namespace LV8540Ctrl
    {
        public class LV8540CtrlFactory : LVAppFactory
        {

            public LV8540CtrlFactory()
            {
            }

            public override object CreateInstance(Type interfaceType, object[] args)
            {
                string typeName = interfaceType.Name;
                object inst = null;

                switch (typeName)
                {
                    case "IInstrument":
                        inst = LV8540Ctrl.GetApp();
                        break;

                    case "IWindowsFormProxy":
                        // When there is no main form yet, the method returns null instead of a
                        // proxy.
                        if (LV8540Ctrl.GetApp().MainForm != null)
                        {
                            inst = new LV8540CtrlFormProxy(LV8540Ctrl.GetApp().MainForm);
                        }
                        break;

                    // Any other interface name throws, with a message naming the requested type
                    // and this factory.
                    default:
                        throw (new Exception("Le type " + interfaceType.FullName + " n'est pas connu de " + this.GetType().FullName));
                }

                return inst;
            }
        }
    }
}
