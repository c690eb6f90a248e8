/*
 * Provides a video panel that floats over the map: a status bar of image buttons above a container
 * holding the stream control. Construction extends PATH, creates the stream control, wires button,
 * resize and theme events, and loads the last connection settings from an XML file, creating that
 * file with defaults the first time. CurrentSetting is shared by the settings dialog, the connect
 * button and the file. DockLocation and the control's size decide where SetDockLocation places it.
 * Mouse clicks on the video are mapped from control pixels to frame pixels and sent over the
 * MAVLink connection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using gdGCS.Forms.Docking;
using gdGCS.GDMavlink;
using MavLinkNet;
using gdGCS.GDCommon;
using gdGCS;
using System.Threading;
using Utilities;

namespace VideoPlugin
{
    public partial class VideoUIControl : UserControl
    {
        private const int MIN_WIDTH = 220;
        private const int MIN_HEIGHT = 150;
        private const int MAX_WIDTH = 600;
        private const int MAX_HEIGHT = 390;

        public VideoStream.VideoControl videoControl;
        public Panel ContentContainer;
        public PictureBox BTN_Close;
        private DarkUI.Controls.DarkContextMenu darkContextMenu1;
        public PictureBox BTN_SwapControls;
        public string DockLocation = "BottomLeft";
        public PictureBox SwapDockLocation;
        public ConnectionSetting CurrentSetting;
        private Thread _passwordThread;
        private bool _passwordThreadRunning;
        /// <summary>
        /// Any size above both minimums counts as maximized. MinimizeDock sets exactly the
        /// minimums, so this reads false after it and true after MaximizeDock.
        /// </summary>
        public bool isMaximized
        {
            get
            {
                return Width > MIN_WIDTH && Height > MIN_HEIGHT;
            }
        }

        private void LoadLastConnectionSettings()
        {
            // GetPath ends with a separator, so this yields a full path inside the profile folder.
            string filePath = ConnectionManager.GetPath + "vplayerSettings";
            if (File.Exists(filePath))
            {
                CurrentSetting = ConnectionManager.ReadProfile(filePath);
            }
            else
            {
                // On first run the defaults are set and written, so the file exists on the next
                // start.
                CurrentSetting.Host = "rtp://";
                CurrentSetting.Port = "3000";
                SaveLastConnectionSettings();
            }
        }
        public void SaveLastConnectionSettings()
        {
            ConnectionManager.SaveProfile(ConnectionManager.GetPath + "vplayerSettings", CurrentSetting);
        }

        public VideoUIControl()
        {
            InitializeComponent();
            // Width and height start at the minimum, so isMaximized is false until MaximizeDock
            // runs.
            this.MinimumSize = new System.Drawing.Size(MIN_WIDTH, MIN_HEIGHT);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Width = this.MinimumSize.Width;
            this.Height = this.MinimumSize.Height;
            Anchor = AnchorStyles.Left | AnchorStyles.Top;
            this.Name = "VideoUIControl";

            //AddGstreamerToPath
            string GST_PATH = String.Format("{0}{1}gstruntime{2}bin", Settings.GetUserPluginsDirectory(), Path.DirectorySeparatorChar, Path.DirectorySeparatorChar);
            // Both statements append the gstruntime bin folder under the user plugins directory to
            // this process's PATH, using the Windows separator. They run before the stream control
            // is created below.
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ";" + GST_PATH);
            string X64_gstPath = String.Format("{0}{1}gstruntime{2}bin", Settings.GetUserPluginsDirectory(), Path.DirectorySeparatorChar, Path.DirectorySeparatorChar);
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ";" + X64_gstPath);

            videoControl = new VideoStream.VideoControl();
            videoControl.Dock = DockStyle.Fill;
            ContentContainer.Controls.Add(videoControl);

            // Video reads this value right after construction as its flag for whether the stream
            // backend loaded.
            this.Visible = videoControl.IsInitialized;
            HookEvents();
            HookMouseActions();

            LoadLastConnectionSettings();

            var colors = new ColorTheme();
            colors.Theme = MainView.isDayMode ? ColorTheme.ColorScheme.daymode : ColorTheme.ColorScheme.darkmode;
            colors.ApplyTheme(Controls);

            ToggleUIIcons();
        }

        protected void OnFormClosing(FormClosingEventArgs e)
        {
            videoControl.StopStream();
        }

        private void HookEvents()
        {
            BTN_Settings.Click += new EventHandler(HandleButtonSettingsClick);
            BTN_Connect.Click += new EventHandler(HandleButtonConnectEvent);
            BTN_SwapControls.Click += new EventHandler(HandleButtonSwapControlsClick);
            BTN_Close.Click += new EventHandler(HandleButtonDisconnectClick);
            SwapDockLocation.Click += new EventHandler(HandleButtonSwapDockLocation);

            this.HandleCreated += delegate (object s, EventArgs e) { ToggleUIIcons(); };
            // Video creates this control only after checking that _dockMap is not null, which this
            // subscription relies on. Each map resize reapplies the current mode, which also
            // repositions the control against the zoom button.
            MainView._dockMap.Resize += delegate (object s, EventArgs e)
            {
                if (isMaximized)
                {
                    MaximizeDock();
                }
                else
                {
                    MinimizeDock();
                }
            };
            MainView.ColorModeSwitched += delegate (object s, EventArgs e) { ToggleUIIcons(); };
        }

        private void HandleButtonSwapControlsClick(object sender, EventArgs e)
        {
            if (isMaximized)
            {
                MinimizeDock();
            }
            else
            {
                MaximizeDock();
            }
            ToggleUIIcons();
        }

        private void HandleButtonSettingsClick(object sender, EventArgs e)
        {
            var settingsForm = new ConnectionSettingsDialog();
            settingsForm.StartPosition = FormStartPosition.CenterScreen;
            settingsForm.TopMost = true;
            settingsForm.TB_Host.Text = CurrentSetting.Host;
            settingsForm.TB_AESKey.Text = CurrentSetting.AESKey;
            settingsForm.CHB_UseEncryption.Checked = CurrentSetting.UseAESKey;
            settingsForm.TB_AESKey.Enabled = CurrentSetting.UseAESKey;
            // Apply copies the edited fields into CurrentSetting and saves them. The port is not
            // edited in this dialog and keeps its value.
            settingsForm.BTN_Apply.Click += delegate (object childSender, EventArgs childEventArgs)
            {
                CurrentSetting.Host = settingsForm.TB_Host.Text;
                CurrentSetting.AESKey = settingsForm.TB_AESKey.Text;
                CurrentSetting.UseAESKey = settingsForm.CHB_UseEncryption.Checked;
                SaveLastConnectionSettings();
                settingsForm.Close();
            };
            // The checkbox writes UseAESKey into CurrentSetting at once, so the in-memory flag
            // changes even if Cancel follows. The file is written only on Apply.
            settingsForm.CHB_UseEncryption.CheckedChanged += delegate (object childSender, EventArgs childEventArgs)
            {
                settingsForm.TB_AESKey.Enabled = settingsForm.CHB_UseEncryption.Checked;
                CurrentSetting.UseAESKey = settingsForm.CHB_UseEncryption.Checked;
            };
            settingsForm.BTN_Cancel.Click += delegate (object childSender, EventArgs childEventArgs)
            {
                settingsForm.Close();
            };
            // Show is non-modal, so this method returns while the dialog is open, and the handlers
            // above do the work later.
            settingsForm.Show();
        }

        private void HandleButtonConnectEvent(object sender, EventArgs e)
        {
            // A connect click first stops any running stream, then starts again below with the
            // current settings, or opens the settings when the host or port is empty.
            if (videoControl != null)
            {
                doDisconnect();
            }
            if (string.IsNullOrWhiteSpace(CurrentSetting.Host) || string.IsNullOrWhiteSpace(CurrentSetting.Port))
            {
                HandleButtonSettingsClick(sender, e);
                return;
            }
            try
            {
                // A start failure is swallowed, and the icons are still refreshed.
                videoControl.StartStream(CurrentSetting);
            }
            catch (Exception)
            {

            }
            ToggleUIIcons();
        }
        private void HandleButtonDisconnectClick(object sender, EventArgs e)
        {
            if (videoControl != null)
            {
                doDisconnect();
            }
            Visible = false;
        }

        private void doDisconnect()
        {
            // Stops the password loop before stopping the stream.
            passwordThreadStop();
            if (videoControl != null)
            {
                videoControl.StopStream();
            }
        }

        /// <summary>
        /// Dark mode uses the _b images. The swap button shows minimize while maximized and
        /// maximize otherwise, so this must run after any size change.
        /// </summary>
        private void ToggleUIIcons()
        {
            if (!MainView.isDayMode)
            {
                BTN_Connect.Image = Properties.Resources.play_b;
                BTN_Settings.Image = Properties.Resources.setting_b;
                BTN_SwapControls.Image = isMaximized ? Properties.Resources.minimize_b : Properties.Resources.maximize_b;
                BTN_Close.Image = Properties.Resources.close_b;
                SwapDockLocation.Image = Properties.Resources.videoplayerSwapDockLocation_dark;
            }
            else
            {
                BTN_Connect.Image = Properties.Resources.play;
                BTN_Settings.Image = Properties.Resources.setting;
                BTN_SwapControls.Image = isMaximized ? Properties.Resources.minimize : Properties.Resources.maximize;
                BTN_Close.Image = Properties.Resources.close;
                SwapDockLocation.Image = Properties.Resources.videoplayerSwapDockLocation_light;
            }
        }

        private void HandleButtonSwapDockLocation(object sender, EventArgs e)
        {
            // Any value other than BottomLeft, such as one restored from settings, switches to
            // BottomLeft.
            if (DockLocation == "BottomLeft") DockLocation = "TopLeft";
            else DockLocation = "BottomLeft";

            SetDockLocation();
        }

        private void SetDockLocation()
        {
            var map = MainView._dockMap;
            if (map != null && DockLocation == "BottomLeft")
            {
                Control[] zoomInButton = map.Controls.Find("BTN_ZoomIn", false);
                if (zoomInButton.Length != 0)
                {
                    // Places the control 5 pixels right of the zoom-in button with their bottom
                    // edges aligned: a button at (10, 400) sized 30 by 30 and a control 150 high
                    // gives (45, 280). Without that button the location is left as it was.
                    this.Location = new System.Drawing.Point(zoomInButton[0].Location.X + zoomInButton[0].Width + 5, zoomInButton[0].Location.Y + zoomInButton[0].Height - this.Height);
                }
            }
            if (map != null && DockLocation == "TopLeft")
            {
                this.Location = new System.Drawing.Point(50, 100);
            }
        }

        public void MinimizeDock()
        {
            this.Width = MIN_WIDTH;
            this.Height = MIN_HEIGHT;
            // The container is 6 pixels narrower and 33 pixels shorter than the control (220 by
            // 150 here, 600 by 390 in MaximizeDock), leaving room for the border and the 25-pixel
            // status bar.
            ContentContainer.Height = 117;
            ContentContainer.Width = 214;
            SetDockLocation();
        }
        public void MaximizeDock()
        {
            this.Width = MAX_WIDTH;
            this.Height = MAX_HEIGHT;
            ContentContainer.Height = 357;
            ContentContainer.Width = 594;
            SetDockLocation();
        }
        private void HookMouseActions()
        {
            videoControl.MouseDown += delegate (object sender, EventArgs e)
            {
                // Mouse coordinates are in the stream control's own pixels.
                SendTrackAction((e as MouseEventArgs).X, (e as MouseEventArgs).Y);
            };
        }

        private void SendTrackAction(int locationX, int locationY)
        {
            if (!MainView.GetInstance().IsConnected) return;
            // The frame is fitted inside the control keeping its aspect ratio. NewPictureBoxWidth
            // works out to Height times the frame aspect, NewPictureBoxHeight to Width divided by
            // it, and the half-differences, clamped at zero, give the bars on each side. Example:
            // a 1280 by 720 frame in a 400 by 300 control gives WidthMin 0, WidthMax 400,
            // HeightMin 38 (37.5 rounded to even) and HeightMax 262.
            float VideoAspectRatio = (float)videoControl.FrameWidth / videoControl.FrameHeight;
            float PictureboxAspectRatio = (float)videoControl.Width / videoControl.Height;

            float XScaleFactor = PictureboxAspectRatio / VideoAspectRatio;
            float YScaleFactor = VideoAspectRatio / PictureboxAspectRatio;

            float NewPictureBoxWidth = videoControl.Width / XScaleFactor;
            float NewPictureBoxHeight = videoControl.Height / YScaleFactor;

            int WidthMin = (int)Math.Round((videoControl.Width - NewPictureBoxWidth) / 2f);
            if (WidthMin < 0) WidthMin = 0;
            int WidthMax = videoControl.Width - WidthMin;
            int HeightMin = (int)Math.Round((videoControl.Height - NewPictureBoxHeight) / 2f);
            if (HeightMin < 0) HeightMin = 0;
            int HeightMax = videoControl.Height - HeightMin;

            // Clicks in the bars are dropped. In the example above, a click at (200, 150) maps to
            // frame point (640, 360).
            if (locationX >= WidthMin &&
                locationX <= WidthMax &&
                locationY >= HeightMin &&
                locationY <= HeightMax)
            {
                //Map co-ordinates to the Video Frame Co-ordinates
                int MappedX = map(locationX, WidthMin, WidthMax, 0, videoControl.FrameWidth);
                int MappedY = map(locationY, HeightMin, HeightMax, 0, videoControl.FrameHeight);

                //send to mav that the track button is pressed and send the video frame mapped co-ordinates
                DoSendTrack(MainView.MavConnection, MappedX, MappedY);
            }
        }

        private void DoSendTrack(MAVConnection mavInterface, int hitX, int hitY)
        {
            if (mavInterface == null) return;

            // Sends the mapped frame coordinates as the third and fourth command parameters, after
            // the fixed values 0 and 7.
            mavInterface.DoCommandFast(MavCmd.DO_DIGICAM_CONTROL, 0, 7, hitX, hitY, 0, 0, 0);
        }
        private int map(int x, int in_min, int in_max, int out_min, int out_max)
        {
            // Linear rescale in integer arithmetic: the product is formed before dividing, and the
            // division truncates toward zero.
            return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }

        private void passwordThreadStart()
        {
            // Marked as a background thread, so it does not keep the process alive at exit.
            _passwordThread = new Thread(passwordThreadLoop) { IsBackground = true, Priority = ThreadPriority.Normal, Name = "Password Thread" };
            _passwordThreadRunning = true;
            _passwordThread.Start();
        }
        private void passwordThreadLoop()
        {
            // The flag is checked once a second, so a stop takes effect within about that long.
            while (_passwordThreadRunning)
            {
                Thread.Sleep(1000);
            }
        }
        private void passwordThreadStop()
        {
            _passwordThreadRunning = false;
        }
    }
}
