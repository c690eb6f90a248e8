// Stand-in for the ground-control host program that loads the plug-in: its settings, plug-in
// interface, colour theme and vehicle connection, the members the plug-in uses and no more.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MavLinkNet;

namespace GDPlugin
{
    public interface IPlugin
    {
        string MenuPath { get; }
        void Run();
        void RunOnStart();
        void RunOnClose();
    }
}

namespace Utilities
{
    /// <summary>Host settings as key=value lines in gdGCS/settings.txt under the user's folder.</summary>
    public class Settings
    {
        static Settings instance;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Settings Instance
        {
            get { return instance ?? (instance = new Settings()); }
        }

        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "gdGCS", "settings.txt"); }
        }

        Settings()
        {
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int split = line.IndexOf('=');
                if (split > 0) values[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }

        public string this[string key]
        {
            get { return values.TryGetValue(key, out string value) ? value : null; }
            set { values[key] = value; }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static string GetUserPluginsDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "gdGCS", "plugins");
        }
    }
}

namespace gdGCS.GDCommon
{
    public class ColorTheme
    {
        public enum ColorScheme { daymode, darkmode }

        public ColorScheme Theme { get; set; }

        public void ApplyTheme(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                control.BackColor = Theme == ColorScheme.daymode ? Color.White : Color.FromArgb(60, 63, 65);
                control.ForeColor = Theme == ColorScheme.daymode ? Color.FromArgb(66, 77, 95) : Color.FromArgb(220, 220, 220);
                ApplyTheme(control.Controls);
            }
        }
    }
}

namespace gdGCS.GDMavlink
{
    /// <summary>A vehicle connection that is open from the start and prints each command it would send.</summary>
    public class MAVConnection
    {
        public bool IsConnected { get; private set; } = true;

        public void Close()
        {
            IsConnected = false;
        }

        public void DoCommandFast(MavCmd command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            Console.WriteLine("{0} {1} {2} {3} {4} {5} {6} {7}", command, p1, p2, p3, p4, p5, p6, p7);
        }
    }
}
