using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using gdGCS;
using Utilities;
using VideoPlugin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VideoPlugin.Tests
{
    /// <summary>
    /// Each test starts the host stand-in with the plug-in, as its start does, in a HOME of its own.
    /// </summary>
    public class HostTests : IDisposable
    {
        /// <summary>
        /// Runs once before any test. The assertion fails the run before anything is deleted when
        /// HOME is not the tests' folder, so the recursive delete stays inside that folder.
        /// </summary>
        static HostTests()
        {
            // test.runsettings points HOME at a folder of the tests' own; each run starts it empty.
            Assert.Equal("/tmp/videoplugin-tests-home", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            if (Directory.Exists(ConnectionManager.GetPath)) Directory.Delete(ConnectionManager.GetPath, true);
        }

        /// <summary>
        /// Port 0 lets the system pick a free loopback port; SaveProfile writes that port into the
        /// profile, so the plug-in's password request lands on this socket.
        /// </summary>
        readonly UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        MainView host;
        VideoUIControl overlay;

        public HostTests()
        {
            // Settings.Instance lasts for the whole run, so without this the keys a previous test
            // saved would carry over into this one. The key names are used exactly as spelled.
            foreach (var key in new[] { "VideoPluginVisible", "VidePluginIsMaximized", "VidePluginDockLocation" })
                Settings.Instance[key] = null;
            // With three seconds set, a password that never comes makes ReceivePassword throw a
            // SocketException instead of blocking the run.
            server.Client.ReceiveTimeout = 3000;
            SaveProfile("127.0.0.1");
            // isDayMode is static and SwitchColorMode flips it, so a test that ended in dark mode
            // would otherwise change the icons the next test sees.
            MainView.isDayMode = true;
        }

        public void Dispose()
        {
            if (host != null && !host.IsDisposed) host.Close();
            server.Close();
        }

        void SaveProfile(string host)
        {
            // Encryption is off in this profile, so ReceivePassword can compare the request as
            // plain ASCII.
            ConnectionManager.SaveProfile("vplayerSettings", new ConnectionSetting
            {
                Host = host,
                Port = ((IPEndPoint)server.Client.LocalEndPoint).Port.ToString(),
                AESKey = "",
                UseAESKey = false
            });
        }

        void StartHost()
        {
            // MainView looks for IPlugin types in the assembly of Video, standing in for the DLL
            // that Main loads from a path.
            host = new MainView(typeof(Video).Assembly);
            host.Show();
            // Pumps the message queue once so that window work queued by Show has run before the
            // overlay is looked up.
            Application.DoEvents();
            // Single fails the test unless exactly one direct child of the map panel is named
            // VideoUIControl.
            overlay = (VideoUIControl)MainView._dockMap.Controls.Find("VideoUIControl", false).Single();
        }

        void RestartHost()
        {
            // Closing raises FormClosed, so each plug-in's RunOnClose runs before the new host's
            // RunOnStart; tests use this to check what is saved and then restored.
            host.Close();
            StartHost();
        }

        /// <summary>
        /// Walks the menu by the slash-separated path, the same split AddMenuItem builds it with.
        /// Single fails on a missing or repeated name at any level, and PerformClick on the last
        /// item runs its handler.
        /// </summary>
        void ClickMenu(string path)
        {
            ToolStripItemCollection items = host.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (var name in path.Split('/'))
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == name);
                items = item.DropDownItems;
            }
            item.PerformClick();
        }

        static void Click(Control control)
        {
            // Raising the protected OnClick works for any Control type and skips the visible and
            // enabled checks that Button.PerformClick makes.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        IPEndPoint ReceivePassword()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            // Receive waits up to the three-second timeout. The returned sender is the stream's
            // local endpoint, which a test can try to bind again.
            Assert.Equal("VIDEO_REQUEST_PASSWORD", Encoding.ASCII.GetString(server.Receive(ref from)));
            return from;
        }

        string ClickVideo(int x, int y)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // OnMouseDown is the override in VideoControl, which raises that control's own
                // MouseDown event with these coordinates.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(overlay.videoControl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString().Trim();
        }

        [Fact]
        public void StartPutsTheMinimizedOverlayInFrontOfTheMapNextToTheZoomButton()
        {
            // Deleting the profile means start has to write a default one, and its port is read
            // back as 3000.
            File.Delete(ConnectionManager.GetPath + "vplayerSettings");
            StartHost();
            Assert.Equal("3000", ConnectionManager.ReadProfile("vplayerSettings").Port);
            var map = MainView._dockMap;
            var zoomIn = map.Controls["BTN_ZoomIn"];
            // In WinForms a lower child index is drawn on top, so this checks that the overlay
            // covers the map.
            Assert.True(map.Controls.GetChildIndex(overlay) < map.Controls.GetChildIndex(map.Controls["MainMap"]));
            Assert.Equal(new System.Drawing.Size(220, 150), overlay.Size);
            Assert.Equal(zoomIn.Right + 5, overlay.Left);
            Assert.Equal(zoomIn.Bottom, overlay.Bottom);
            Assert.True(overlay.videoControl.IsInitialized);
        }

        [Fact]
        public void MenuShowsTheOverlayAndStartsTheStreamThenHidesIt()
        {
            // The plug-in reads the string "False" at start and begins hidden. Each menu click
            // then toggles the overlay, and showing it sends the password.
            Settings.Instance["VideoPluginVisible"] = "False";
            StartHost();
            Assert.False(overlay.Visible);
            ClickMenu("Video/Video Player");
            Assert.True(overlay.Visible);
            ReceivePassword();
            ClickMenu("Video/Video Player");
            Assert.False(overlay.Visible);
        }

        [Fact]
        public void CloseSavesVisibilitySizeAndDockSideAndTheNextStartRestoresThem()
        {
            StartHost();
            Click(overlay.BTN_SwapControls);
            Click(overlay.SwapDockLocation);
            RestartHost();
            // Reads the file from disk rather than through the Settings singleton, so these
            // assertions need the values to have been written out on close.
            string saved = File.ReadAllText(ConnectionManager.GetPath + "settings.txt");
            Assert.Contains("VideoPluginVisible=True", saved);
            Assert.Contains("VidePluginIsMaximized=True", saved);
            Assert.Contains("VidePluginDockLocation=TopLeft", saved);
            Assert.True(overlay.Visible);
            Assert.True(overlay.isMaximized);
            Assert.Equal(new System.Drawing.Point(50, 100), overlay.Location);

            // Closing hides the overlay, and after the restart it stays hidden, so visibility is
            // saved as well.
            Click(overlay.BTN_Close);
            RestartHost();
            Assert.False(overlay.Visible);
        }

        [Fact]
        public void SettingsDialogApplySavesTheProfileAndCancelKeepsIt()
        {
            StartHost();
            Click(overlay.BTN_Settings);
            // The test keeps running while the dialog is open, so the dialog is modeless and is
            // found through Application.OpenForms.
            var dialog = Application.OpenForms.OfType<ConnectionSettingsDialog>().Single();
            Assert.Equal("127.0.0.1", dialog.TB_Host.Text);
            dialog.TB_Host.Text = "10.1.2.3";
            dialog.TB_AESKey.Text = "0123456789abcdef";
            dialog.CHB_UseEncryption.Checked = true;
            dialog.BTN_Apply.PerformClick();
            Assert.Empty(Application.OpenForms.OfType<ConnectionSettingsDialog>());

            Click(overlay.BTN_Settings);
            dialog = Application.OpenForms.OfType<ConnectionSettingsDialog>().Single();
            dialog.TB_Host.Text = "10.9.9.9";
            dialog.BTN_Cancel.PerformClick();

            RestartHost();
            var profile = ConnectionManager.ReadProfile("vplayerSettings");
            Assert.Equal("10.1.2.3", profile.Host);
            Assert.Equal("0123456789abcdef", profile.AESKey);
            Assert.True(profile.UseAESKey);
            Assert.Equal("10.1.2.3", overlay.CurrentSetting.Host);
        }

        [Fact]
        public void PlayRestartsTheStreamAndSwallowsAFailureToStart()
        {
            StartHost();
            Click(overlay.BTN_Connect);
            ReceivePassword();
            // A second press while streaming sends a new password, so Play stops the stream and
            // starts it again.
            Click(overlay.BTN_Connect);
            ReceivePassword();

            overlay.CurrentSetting.Host = "not an address";
            // StartStream throws for a host that is not an address. An exception here would reach
            // the test wrapped in a TargetInvocationException, so passing shows the overlay
            // catches it.
            Click(overlay.BTN_Connect);
        }

        [Fact]
        public void CloseButtonStopsTheStreamAndHidesTheOverlay()
        {
            StartHost();
            Click(overlay.BTN_Connect);
            var client = ReceivePassword();
            Click(overlay.BTN_Close);
            Assert.False(overlay.Visible);
            // The stopped stream's socket is closed, so its port can be bound again.
            new UdpClient(client).Close();
        }

        [Fact]
        public void SizeButtonSwitchesBetweenMinimizedAndMaximizedWithItsIcon()
        {
            StartHost();
            int maximizeIcon = overlay.BTN_SwapControls.Image.Width;
            Click(overlay.BTN_SwapControls);
            Assert.Equal(new System.Drawing.Size(600, 390), overlay.Size);
            // The two icons are told apart by image width alone.
            Assert.NotEqual(maximizeIcon, overlay.BTN_SwapControls.Image.Width);
            Click(overlay.BTN_SwapControls);
            Assert.Equal(new System.Drawing.Size(220, 150), overlay.Size);
            Assert.Equal(maximizeIcon, overlay.BTN_SwapControls.Image.Width);
        }

        [Fact]
        public void DockButtonSwitchesBetweenBottomLeftAndTopLeftAndMapResizeRealigns()
        {
            StartHost();
            var zoomIn = MainView._dockMap.Controls["BTN_ZoomIn"];
            Click(overlay.SwapDockLocation);
            Assert.Equal(new System.Drawing.Point(50, 100), overlay.Location);
            Click(overlay.SwapDockLocation);
            Assert.Equal(zoomIn.Bottom, overlay.Bottom);

            // Resizing the host resizes the map, and the overlay must follow it to keep its place
            // beside the zoom button.
            host.ClientSize = new System.Drawing.Size(900, 600);
            Application.DoEvents();
            Assert.Equal(zoomIn.Bottom, overlay.Bottom);
            Assert.Equal(zoomIn.Right + 5, overlay.Left);
        }

        [Fact]
        public void ColorModeSwitchChangesTheIcons()
        {
            StartHost();
            int dayIcon = overlay.BTN_Connect.Image.Width;
            ClickMenu("View/Day or dark mode");
            Assert.False(MainView.isDayMode);
            // The icons are told apart by image width, as in the size test.
            Assert.NotEqual(dayIcon, overlay.BTN_Connect.Image.Width);
            ClickMenu("View/Day or dark mode");
            Assert.Equal(dayIcon, overlay.BTN_Connect.Image.Width);
        }

        [Fact]
        public void ClickOnThePictureSendsTheTrackCommandUnlessOnABarOrDisconnected()
        {
            StartHost();
            Click(overlay.BTN_SwapControls);
            // Maximized, the picture is 594 by 357 and (297, 178) is its centre; the expected text
            // is the plug-in's command for that point.
            Assert.Equal(new System.Drawing.Size(594, 357), overlay.videoControl.Size);
            Assert.Equal("DO_DIGICAM_CONTROL 0 7 640 358 0 0 0", ClickVideo(297, 178));
            // A press at y = 5 sends nothing.
            Assert.Equal("", ClickVideo(297, 5));
            // With the vehicle connection closed, a press on the centre sends nothing either.
            MainView.MavConnection.Close();
            Assert.Equal("", ClickVideo(297, 178));
        }
    }
}
