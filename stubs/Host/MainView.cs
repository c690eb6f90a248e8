// Stand-in for the host program's main window and start: a blank map panel with a zoom-in
// button, a menu built from each plug-in's MenuPath and a day/dark switch. Nothing here
// validates a plug-in's licence.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GDPlugin;
using GMap.NET.WindowsForms;
using gdGCS.Forms.Docking;
using gdGCS.GDCommon;
using gdGCS.GDMavlink;

namespace gdGCS.Forms.Docking
{
    public class DockMap : DarkUI.Docking.DarkToolWindow
    {
        public DockMap()
        {
            var zoomIn = new Button { Name = "BTN_ZoomIn", Text = "+", Size = new Size(30, 30), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            Controls.Add(zoomIn);
            Controls.Add(new GMapControl { Name = "MainMap", Dock = DockStyle.Fill, BackColor = Color.DarkSeaGreen });
            Resize += delegate { zoomIn.Location = new Point(10, ClientSize.Height - 40); };
        }
    }
}

namespace gdGCS
{
    public class MainView : Form
    {
        public static DockMap _dockMap;
        public static bool isDayMode = true;
        public static event EventHandler ColorModeSwitched;
        public static MAVConnection MavConnection;
        static MainView instance;
        readonly List<IPlugin> plugins = new List<IPlugin>();

        public static MainView GetInstance()
        {
            return instance;
        }

        public bool IsConnected
        {
            get { return MavConnection != null && MavConnection.IsConnected; }
        }

        public MainView(Assembly pluginAssembly)
        {
            instance = this;
            MavConnection = new MAVConnection();
            Text = "Ground control (host stand-in)";
            _dockMap = new DockMap { Dock = DockStyle.Fill };
            Controls.Add(_dockMap);
            var menu = new MenuStrip();
            var view = new ToolStripMenuItem("View");
            view.DropDownItems.Add("Day or dark mode", null, delegate { SwitchColorMode(); });
            menu.Items.Add(view);
            Controls.Add(menu);
            MainMenuStrip = menu;

            foreach (var type in pluginAssembly.GetTypes())
            {
                if (!typeof(IPlugin).IsAssignableFrom(type) || type.IsAbstract) continue;
                var plugin = (IPlugin)Activator.CreateInstance(type);
                plugins.Add(plugin);
                AddMenuItem(menu.Items, plugin.MenuPath.Split('/'), 0, plugin);
            }
            Load += delegate { foreach (var plugin in plugins) Call(plugin.RunOnStart); };
            // Like the host, it lays out its map once more after the plug-ins start: it takes its
            // full size once shown. (Moving the window as well would keep clicks from the video.)
            Shown += delegate { ClientSize = new Size(1000, 720); };
            FormClosed += delegate { foreach (var plugin in plugins) Call(plugin.RunOnClose); };
        }

        void AddMenuItem(ToolStripItemCollection items, string[] path, int level, IPlugin plugin)
        {
            if (level == path.Length - 1)
            {
                items.Add(path[level], null, delegate { Call(plugin.Run); });
                return;
            }
            ToolStripMenuItem parent = null;
            foreach (ToolStripItem item in items)
            {
                if (item.Text == path[level]) parent = item as ToolStripMenuItem;
            }
            if (parent == null)
            {
                parent = new ToolStripMenuItem(path[level]);
                items.Add(parent);
            }
            AddMenuItem(parent.DropDownItems, path, level + 1, plugin);
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Plug-in error");
            }
        }

        void SwitchColorMode()
        {
            isDayMode = !isDayMode;
            new ColorTheme { Theme = isDayMode ? ColorTheme.ColorScheme.daymode : ColorTheme.ColorScheme.darkmode }.ApplyTheme(Controls);
            ColorModeSwitched?.Invoke(this, EventArgs.Empty);
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new MainView(Assembly.LoadFrom(args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory + "VideoPlugin.dll")));
            // Under Mono, GStreamer's native threads that ran a managed callback keep the process
            // alive and hang Environment.Exit: the settings are saved, so end it at once.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
}
