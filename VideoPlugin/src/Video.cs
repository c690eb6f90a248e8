/*
 * Plugs the video player into the host: at start it finds the map panel and map control, adds a
 * VideoUIControl over the map, and restores the control's visibility, size and position from saved
 * settings. At close it writes those three values back. The control's visibility right after
 * construction serves as the record of whether the video backend loaded. Run refuses to act when
 * it did not; otherwise Run toggles the player and starts the stream whenever the player becomes
 * visible.
 */
using gdGCS.Forms.Docking;
using System;
using DarkUI.Docking;
using GMap.NET.WindowsForms;
using System.Windows.Forms;
using Utilities;
using gdGCS.GDMavlink;

namespace VideoPlugin
{
    public class Video : GDPlugin.IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }
        private GMapControl mapControl = null;
        private VideoUIControl videoUIControl;
        private bool isInitialized = false;

        public string Name
        {
            get { return "Video Player"; }
        }

        public string MenuPath
        {
            get { return "Video/Video Player"; }
        }

        public string gcsVersion
        {
            get { return "1.5.0.x"; }
        }
        public bool isWidget
        {
            get
            {
                return false;
            }
        }

        public bool isLicenseValidated { get; set; }

        public void Run()
        {
            if (!isInitialized)
            {
                MessageBox.Show("Necessary Gstreamer libraries are missing. Please install gstreamer runtime.", "Video Player plugin");
                return;
            }

            // Each call flips visibility, and the stream is started only when the control is being
            // shown; hiding it leaves the stream as it is.
            videoUIControl.Visible = !videoUIControl.Visible;
            if (videoUIControl.Visible)
            {
                videoUIControl.videoControl.StartStream(videoUIControl.CurrentSetting);
            }
        }

        public void RunOnClose()
        {
            // Each value is written in its own try, so one failing read skips only that key and
            // Save still runs. The key names must match those read in RunOnStart exactly.
            try
            {
                Settings.Instance["VideoPluginVisible"] = videoUIControl.Visible.ToString();
            }
            catch { }
            try
            {
                Settings.Instance["VidePluginIsMaximized"] = videoUIControl.isMaximized.ToString();
            }
            catch { }
            try
            {
                Settings.Instance["VidePluginDockLocation"] = videoUIControl.DockLocation.ToString();
            }
            catch { }
            Settings.Instance.Save();
        }

        public void RunOnStart()
        {
            pluginUI = null;

            if (!FindAndAssignControls()) return;

            var map = gdGCS.MainView._dockMap;
            if (map != null)
            {
                videoUIControl = new VideoUIControl();
                // The constructor sets Visible from the backend's init state, so reading it here,
                // before any setting is restored, captures whether the libraries loaded.
                isInitialized = videoUIControl.Visible;

                // Applies the default small size and position before the control is added to the
                // map.
                videoUIControl.MinimizeDock();
                map.Controls.Add(videoUIControl);

                SwapControlsOrder(mapControl, videoUIControl);

                if (Settings.Instance["VideoPluginVisible"] != null)
                {
                    var isVisible = bool.Parse(Settings.Instance["VideoPluginVisible"]);
                    // A saved visible state is applied only when the backend loaded, so a failed
                    // control stays hidden.
                    if (isInitialized)
                    {
                        videoUIControl.Visible = isVisible;
                    }
                }
                if (Settings.Instance["VidePluginIsMaximized"] != null)
                {
                    if(bool.Parse(Settings.Instance["VidePluginIsMaximized"])) videoUIControl.MaximizeDock();
                }
                if(Settings.Instance["VidePluginDockLocation"] != null)
                {
                    videoUIControl.DockLocation = Settings.Instance["VidePluginDockLocation"];
                }
            }
        }

        private void SwapControlsOrder(Control A, Control B)
        {
            // In WinForms, index 0 is the front of the z-order and Add puts a control at the end.
            // Swapping the indexes therefore moves the player in front of the map and puts the map
            // in the player's old slot.
            int AIndex = gdGCS.MainView._dockMap.Controls.IndexOf(A);
            int BIndex = gdGCS.MainView._dockMap.Controls.IndexOf(B);

            gdGCS.MainView._dockMap.Controls.SetChildIndex(A, BIndex);
            gdGCS.MainView._dockMap.Controls.SetChildIndex(B, AIndex);
        }

        /// <summary>
        /// Returns false, which stops RunOnStart, when the map panel or a direct child named
        /// MainMap is missing. mapControl is set only when that child is a GMapControl.
        /// </summary>
        private bool FindAndAssignControls()
        {
            var map = gdGCS.MainView._dockMap;

            if (map == null) return false;
            Control[] controls = map.Controls.Find("MainMap", false);
            if (controls.Length < 1) return false;

            if (controls[0] is GMapControl)
            {
                mapControl = controls[0] as GMapControl;
            }
            return true;
        }
    }
}
