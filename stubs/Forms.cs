// Stand-in for the maker's Windows Forms library (RaltaLia.Windows.Forms, .GuiComponents): the
// translatable form, the module form and its menu, thread-safe control helpers, user32 calls done
// over Windows Forms, and its controls as plain Windows Forms controls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    /// <summary>A form translated after it loads and on each language change.</summary>
    public class LVForm : Form
    {
        private static readonly ArrayList openForms = ArrayList.Synchronized(new ArrayList());
        protected HelpProvider mHelpProvider = new HelpProvider();

        public LVForm()
        {
            Disposed += delegate { openForms.Remove(this); };
        }

        internal static LVForm[] OpenForms
        {
            get { return (LVForm[])openForms.ToArray(typeof(LVForm)); }
        }

        public virtual void OnTranslate(object paramSender, EventArgs paramEvent)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            openForms.Add(this);
            OnTranslate(this, EventArgs.Empty);
        }
    }

    /// <summary>The main form of a module: its menu's clicks reach OnMenuItemClick.</summary>
    public class LVModuleForm : LVForm
    {
        protected void Initialize()
        {
            ((LVModuleMenu)Menu).ItemClick += new EventHandler(OnMenuItemClick);
        }

        protected virtual void OnMenuItemClick(object sender, EventArgs e)
        {
        }

        protected virtual void OnMenuPopUp(object sender, EventArgs e)
        {
        }
    }

    public class LVModuleMenuEventArgs : EventArgs
    {
        public LVModuleMenuEventArgs(string id, MenuItem item)
        {
            Id = id;
            Item = item;
        }

        public string Id { get; }
        public MenuItem Item { get; }
    }

    /// <summary>A main menu that reports each item's click and pop-up with the item's id.</summary>
    public class LVModuleMenu : MainMenu
    {
        public LVIdPropertyProvider IdProvider { get; set; }

        public event EventHandler ItemClick;
        public event EventHandler ItemPopup;

        public void EnableItemEvents()
        {
            Enable(MenuItems);
        }

        private void Enable(Menu.MenuItemCollection items)
        {
            foreach (MenuItem item in items)
            {
                item.Click += delegate { ItemClick?.Invoke(item, new LVModuleMenuEventArgs(IdProvider.GetId(item), item)); };
                item.Popup += delegate { ItemPopup?.Invoke(item, new LVModuleMenuEventArgs(IdProvider.GetId(item), item)); };
                Enable(item.MenuItems);
            }
        }
    }

    /// <summary>Gives components a command id.</summary>
    public class LVIdPropertyProvider : Component
    {
        protected readonly Hashtable Ids = new Hashtable();

        public LVIdPropertyProvider(IContainer container)
        {
            container.Add(this);
        }

        public void SetId(Component component, string id)
        {
            Ids[component] = id;
        }

        public string GetId(Component component)
        {
            return (string)Ids[component];
        }
    }

    /// <summary>Control updates that run on the control's own thread.</summary>
    public static class LVThreadSafe
    {
        private static void Run(Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }

        public static void SetProperty(Control control, string property, object value)
        {
            Run(control, delegate { control.GetType().GetProperty(property).SetValue(control, value, null); });
        }

        /// <summary>Sets a property to the text of a key of a strongly typed resource class.</summary>
        public static void SetPropertyFromResKey(Control control, Type resourceType, string key, string property, object[] index = null)
        {
            PropertyInfo p = resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            string text = ((ResourceManager)p.GetValue(null, null)).GetString(key, CultureInfo.CurrentUICulture);
            if (text != null)
                SetProperty(control, property, text);
        }

        public static void SetText(Control control, string text)
        {
            Run(control, delegate { control.Text = text; });
        }

        public static string GetText(Control control)
        {
            string text = null;
            Run(control, delegate { text = control.Text; });
            return text;
        }

        public static void SetEnable(Control control, bool enable)
        {
            Run(control, delegate { control.Enabled = enable; });
        }

        public static void Show(Control control)
        {
            Run(control, delegate { control.Show(); });
        }

        public static void Hide(Control control)
        {
            Run(control, delegate { control.Hide(); });
        }

        public static void Refresh(Control control)
        {
            Run(control, delegate { control.Refresh(); });
        }
    }

    /// <summary>The user32 calls the forms make, done over Windows Forms.</summary>
    public static class Win32
    {
        public const int GWW_HWNDPARENT = -8;
        private static bool inSetWindowPos;

        private static Control FromHandle(long handle)
        {
            return handle == 0 ? null : Control.FromHandle(new IntPtr(handle));
        }

        /// <summary>With GWW_HWNDPARENT: the form of hWnd gets the form of newLong as owner.</summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int index, IntPtr newLong)
        {
            Form form = FromHandle((long)hWnd) as Form;
            if (form != null && index == GWW_HWNDPARENT)
                form.Owner = FromHandle((long)newLong) as Form;
            return IntPtr.Zero;
        }

        public static void SetActiveWindow(int hWnd)
        {
            (FromHandle((uint)hWnd) as Form)?.Activate();
        }

        public static void SetFocus(int hWnd)
        {
            FromHandle((uint)hWnd)?.Focus();
        }

        /// <summary>-1 puts the window on top, -2 takes it off; a call made meanwhile is ignored.</summary>
        public static void SetWindowPos(uint hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint flags)
        {
            Form form = FromHandle(hWnd) as Form;
            if (form == null || inSetWindowPos || (hWndInsertAfter != -1 && hWndInsertAfter != -2))
                return;
            inSetWindowPos = true;
            try
            {
                if (form.TopMost != (hWndInsertAfter == -1))
                    form.TopMost = hWndInsertAfter == -1;
            }
            finally
            {
                inSetWindowPos = false;
            }
        }
    }

    public class LVButton : Button { }
    public class LVLabel : Label { }
    public class LVGroupBox : GroupBox { }
    public class LVCheckBox : CheckBox { }
    public class LVStatusBar : StatusBar { }
    public class LVSmoothImage : PictureBox { }
    public class LVGraphicCenterLinAxis { }
    public class LVGraphicPointCurve { }

    /// <summary>A property grid that raises its mouse wheel once a turn.</summary>
    public class LVPropertyGrid : PropertyGrid
    {
        /// <summary>Puts the grid's splitter at x pixels.</summary>
        public void SetSpitterTo(int x)
        {
            BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (FieldInfo f in typeof(PropertyGrid).GetFields(any))
            {
                Control view = f.GetValue(this) as Control;
                if (view == null || !view.GetType().Name.EndsWith("PropertyGridView"))
                    continue;
                MethodInfo move = view.GetType().GetMethod("MoveSplitterTo", any);
                if (move != null)
                    move.Invoke(view, new object[] { x });
                else if (view.Width > x)
                    view.GetType().GetProperty("SplitterPercent", any)?.SetValue(view, (double)x / view.Width, null);
            }
        }

        /// <summary>Refreshes the grid and keeps the selected property selected.</summary>
        public override void Refresh()
        {
            string name = SelectedGridItem?.PropertyDescriptor?.Name;
            base.Refresh();
            GridItem root = SelectedGridItem;
            while (root?.Parent != null)
                root = root.Parent;
            GridItem item = root == null || name == null ? null : FindItem(root, name);
            if (item != null && item != SelectedGridItem)
                SelectedGridItem = item;
        }

        private static GridItem FindItem(GridItem parent, string name)
        {
            foreach (GridItem child in parent.GridItems)
            {
                GridItem found = child.PropertyDescriptor?.Name == name ? child : FindItem(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>A wheel turn that reaches the grid goes no further, so its owner hears it once.</summary>
        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg != 0x020A)
                base.DefWndProc(ref m);
        }
    }
}

namespace RaltaLia.Windows.GuiComponents
{
    public class LVPolynomial
    {
        public LVPolynomial(int order)
        {
        }
    }
}
