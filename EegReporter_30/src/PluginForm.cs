using System;
using System.Collections;
using System.Windows.Forms;

namespace EegReporter_30
{
    /// <summary>
    /// A form made with the dispatcher constructor registers itself; the parameterless constructor
    /// registers nothing.
    /// </summary>
    public class PluginForm : Form
    {
        /// <summary>The plugin form dispatcher.</summary>
        protected static PluginFormDispatcher s_pluginFormDispatcher;

        /// <summary>
        /// Zero means no exam is tied to this form, so RemovePluginForm never closes it.
        /// </summary>
        private int m_examHWND;

        /// <summary>Exam Instance Handle</summary>
        public int ExamHWND
        {
            get { return m_examHWND; }
            set { m_examHWND = value; }
        }

        /// <summary>Gets the number of forms.</summary>
        public int NumberOfForms
        {
            get
            {
                if (s_pluginFormDispatcher == null)
                    return 0;
                return s_pluginFormDispatcher.TopLevelForms.Length;
            }
        }

        /// <summary>Creates the instance of child plugin form.</summary>
        public PluginForm(PluginFormDispatcher pluginFormDispatcher)
        {
            // The dispatcher is static, so the last form constructed replaces it for every
            // PluginForm.
            s_pluginFormDispatcher = pluginFormDispatcher;
            s_pluginFormDispatcher.AddTopLevelForm(this);
        }

        /// <summary>Creates the instance of main plugin form.</summary>
        public PluginForm()
        {
        }

        /// <summary>Adds the Window menu items.</summary>
        public void AddWindowMenu(MenuItem menuItemWindow)
        {
            // Fails if no form was ever built with a dispatcher, because the static field is still
            // null.
            s_pluginFormDispatcher.AddWindowMenu(menuItemWindow);
        }
    }

    public class PluginFormDispatcher
    {
        ApplicationContext m_context;
        Form m_mainForm;
        ArrayList m_topLevelForms = new ArrayList();

        /// <summary>Gets the top level forms.</summary>
        public Form[] TopLevelForms
        {
            // Returns a copy, so callers can read it while forms close and leave the list.
            get { return (Form[])m_topLevelForms.ToArray(typeof(Form)); }
        }

        /// <summary>Creates the instance.</summary>
        public PluginFormDispatcher(ApplicationContext context)
        {
            m_context = context;
            m_mainForm = null;
        }

        /// <summary>Creates the instance.</summary>
        public PluginFormDispatcher()
        {
            m_context = null;
            m_mainForm = null;
        }

        /// <summary>Adds a plugin form and handles window events.</summary>
        public void AddTopLevelForm(Form form)
        {
            // A form added twice keeps one entry, one set of handlers and one number suffix.
            if (m_topLevelForms.Contains(form))
                return;

            // add form to list, hook the activated and closed events
            m_topLevelForms.Add(form);
            form.Activated += new EventHandler(Form_Activated);
            form.Closed += new EventHandler(Form_Closed);
            // The suffix is the count at the time of adding, so after a close two windows can
            // share a number: with three open, close "- 2", add one and it is also "- 3".
            form.Text = form.Text + " - " + m_topLevelForms.Count.ToString();

            // assume the first window added is the main application window
            if (m_topLevelForms.Count == 1)
            {
                m_mainForm = form;
                if (m_context != null)
                    m_context.MainForm = m_mainForm;
            }
        }

        /// <summary>Removes a plugin form.</summary>
        public void RemovePluginForm(int examHWND)
        {
            if (examHWND == 0)
                return;

            // Find the form associated with this examHWND, and close it.
            foreach (PluginForm form in m_topLevelForms)
            {
                if (form.ExamHWND == examHWND)
                {
                    form.Close();
                    break;
                }
            }
        }

        /// <summary>Remember when a form is activated.</summary>
        void Form_Activated(object sender, EventArgs e)
        {
            m_mainForm = (Form)sender;
            if (m_context != null)
               m_context.MainForm = m_mainForm;
        }

        /// <summary>Update main plugin form if main window closes.</summary>
        void Form_Closed(object sender, EventArgs e)
        {
            // When the last form closes the main form is left pointing at it.
            m_topLevelForms.Remove(sender);
            // Closing the main form hands the role to the oldest remaining form, not the one last
            // active.
            if ((Form)sender == m_mainForm && m_topLevelForms.Count > 0)
            {
                m_mainForm = (Form)m_topLevelForms[0];
                if (m_context != null)
                   m_context.MainForm = m_mainForm;
            }
        }

        /// <summary>Handles the Window menu.</summary>
        public void AddWindowMenu(MenuItem menu)
        {
            // add a menu dummy to expose a drop-down arrow on the menu
            if (menu.MenuItems.Count == 0)
                menu.MenuItems.Add("dummy");

            // before the menu is popped up, update the window list
            menu.Popup += new System.EventHandler(WindowMenu_Popup);
        }

        /// <summary>
        /// Filled on each popup; keys are the menu items just created.
        /// </summary>
        Hashtable windowMenuMap = new Hashtable();

        /// <summary>Matches menu items with plugin forms.</summary>
        void WindowMenu_Popup(object sender, System.EventArgs e)
        {
            // fill up the window menu
            MenuItem WindowMenu = (MenuItem)sender;
            // Old items are cleared rather than reused, so their Click handlers and map entries go
            // with them.
            WindowMenu.MenuItems.Clear();
            windowMenuMap.Clear();
            foreach (Form alocForm in m_topLevelForms)
            {
                MenuItem mi =
                    WindowMenu.MenuItems.Add(alocForm.Text);
                mi.Click += new System.EventHandler(WindowMenuItem_Click);
                if (alocForm == Form.ActiveForm)
                    mi.Checked = true;
                windowMenuMap.Add(mi, alocForm);
            }
        }

        /// <summary>Activates menu selected plugin form.</summary>
        void WindowMenuItem_Click(object sender, System.EventArgs e)
        {
            Form alocForm = (Form)windowMenuMap[sender];
            alocForm.Activate();
        }
    }
}
