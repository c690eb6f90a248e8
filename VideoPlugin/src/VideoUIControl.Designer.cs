namespace VideoPlugin
{
    partial class VideoUIControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds only designer components. Child controls are disposed by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.videoUIStatusBar = new System.Windows.Forms.Panel();
            this.ContentContainer = new System.Windows.Forms.Panel();
            this.darkContextMenu1 = new DarkUI.Controls.DarkContextMenu();
            this.components.Add(this.darkContextMenu1);
            this.SwapDockLocation = new System.Windows.Forms.PictureBox();
            this.BTN_SwapControls = new System.Windows.Forms.PictureBox();
            this.BTN_Close = new System.Windows.Forms.PictureBox();
            this.BTN_Connect = new System.Windows.Forms.PictureBox();
            this.BTN_Settings = new System.Windows.Forms.PictureBox();
            this.videoUIStatusBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SwapDockLocation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_SwapControls)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_Connect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_Settings)).BeginInit();
            this.SuspendLayout();
            // 
            // videoUIStatusBar
            // 
            this.videoUIStatusBar.BackColor = System.Drawing.Color.White;
            this.videoUIStatusBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.videoUIStatusBar.Controls.Add(this.SwapDockLocation);
            this.videoUIStatusBar.Controls.Add(this.BTN_SwapControls);
            this.videoUIStatusBar.Controls.Add(this.BTN_Close);
            this.videoUIStatusBar.Controls.Add(this.BTN_Connect);
            this.videoUIStatusBar.Controls.Add(this.BTN_Settings);
            this.videoUIStatusBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.videoUIStatusBar.Location = new System.Drawing.Point(0, 0);
            this.videoUIStatusBar.Name = "videoUIStatusBar";
            this.videoUIStatusBar.Size = new System.Drawing.Size(407, 25);
            this.videoUIStatusBar.TabIndex = 0;
            // 
            // ContentContainer
            // 
            this.ContentContainer.Location = new System.Drawing.Point(3, 30);
            this.ContentContainer.Name = "ContentContainer";
            this.ContentContainer.Size = new System.Drawing.Size(380, 243);
            this.ContentContainer.TabIndex = 1;
            // 
            // darkContextMenu1
            // 
            this.darkContextMenu1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.darkContextMenu1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkContextMenu1.Name = "darkContextMenu1";
            this.darkContextMenu1.Size = new System.Drawing.Size(61, 4);
            // 
            // SwapDockLocation
            // 
            this.SwapDockLocation.Dock = System.Windows.Forms.DockStyle.Right;
            this.SwapDockLocation.ErrorImage = null;
            this.SwapDockLocation.Image = global::VideoPlugin.Properties.Resources.videoplayerSwapDockLocation_dark;
            this.SwapDockLocation.ImageLocation = "";
            this.SwapDockLocation.Location = new System.Drawing.Point(340, 0);
            this.SwapDockLocation.Name = "SwapDockLocation";
            this.SwapDockLocation.Size = new System.Drawing.Size(19, 23);
            this.SwapDockLocation.TabIndex = 6;
            this.SwapDockLocation.TabStop = false;
            // 
            // BTN_SwapControls
            // 
            this.BTN_SwapControls.Dock = System.Windows.Forms.DockStyle.Right;
            this.BTN_SwapControls.Image = global::VideoPlugin.Properties.Resources.maximize;
            this.BTN_SwapControls.Location = new System.Drawing.Point(359, 0);
            this.BTN_SwapControls.Name = "BTN_SwapControls";
            this.BTN_SwapControls.Size = new System.Drawing.Size(23, 23);
            this.BTN_SwapControls.TabIndex = 5;
            this.BTN_SwapControls.TabStop = false;
            // 
            // BTN_Close
            // 
            this.BTN_Close.Dock = System.Windows.Forms.DockStyle.Right;
            this.BTN_Close.Image = global::VideoPlugin.Properties.Resources.close;
            this.BTN_Close.Location = new System.Drawing.Point(382, 0);
            this.BTN_Close.Name = "BTN_Close";
            this.BTN_Close.Size = new System.Drawing.Size(23, 23);
            this.BTN_Close.TabIndex = 4;
            this.BTN_Close.TabStop = false;
            // 
            // BTN_Connect
            // 
            this.BTN_Connect.Dock = System.Windows.Forms.DockStyle.Left;
            this.BTN_Connect.Image = global::VideoPlugin.Properties.Resources.play;
            this.BTN_Connect.Location = new System.Drawing.Point(23, 0);
            this.BTN_Connect.Name = "BTN_Connect";
            this.BTN_Connect.Size = new System.Drawing.Size(23, 23);
            this.BTN_Connect.TabIndex = 1;
            this.BTN_Connect.TabStop = false;
            // 
            // BTN_Settings
            // 
            this.BTN_Settings.Dock = System.Windows.Forms.DockStyle.Left;
            this.BTN_Settings.Image = global::VideoPlugin.Properties.Resources.setting;
            this.BTN_Settings.Location = new System.Drawing.Point(0, 0);
            this.BTN_Settings.Name = "BTN_Settings";
            this.BTN_Settings.Size = new System.Drawing.Size(23, 23);
            this.BTN_Settings.TabIndex = 2;
            this.BTN_Settings.TabStop = false;
            // 
            // VideoUIControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ContentContainer);
            this.Controls.Add(this.videoUIStatusBar);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(77)))), ((int)(((byte)(95)))));
            this.Name = "VideoUIControl";
            this.Size = new System.Drawing.Size(407, 289);
            this.videoUIStatusBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SwapDockLocation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_SwapControls)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_Connect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTN_Settings)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel videoUIStatusBar;
        public System.Windows.Forms.PictureBox BTN_Settings;
        public System.Windows.Forms.PictureBox BTN_Connect;
    }
}
