/*
 * Lays out a fixed-border dialog, with no maximize or minimize box, holding host and AES key
 * boxes, an encryption check box and Apply and Cancel buttons. It attaches no handlers itself, so
 * its public fields are how callers read the inputs and react to the buttons.
 */
namespace VideoPlugin
{
    /// <summary>
    /// The video server's host and the stream's encryption; VideoUIControl wires its buttons.
    /// </summary>
    public class ConnectionSettingsDialog : System.Windows.Forms.Form
    {
        public System.Windows.Forms.TextBox TB_Host;
        public System.Windows.Forms.TextBox TB_AESKey;
        public System.Windows.Forms.CheckBox CHB_UseEncryption;
        public System.Windows.Forms.Button BTN_Apply;
        public System.Windows.Forms.Button BTN_Cancel;
        private System.Windows.Forms.Label LBL_Host;
        private System.Windows.Forms.Label LBL_AESKey;

        public ConnectionSettingsDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.LBL_Host = new System.Windows.Forms.Label();
            this.TB_Host = new System.Windows.Forms.TextBox();
            this.LBL_AESKey = new System.Windows.Forms.Label();
            this.TB_AESKey = new System.Windows.Forms.TextBox();
            this.CHB_UseEncryption = new System.Windows.Forms.CheckBox();
            this.BTN_Apply = new System.Windows.Forms.Button();
            this.BTN_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LBL_Host
            // 
            this.LBL_Host.Location = new System.Drawing.Point(12, 15);
            this.LBL_Host.Name = "LBL_Host";
            this.LBL_Host.Size = new System.Drawing.Size(70, 20);
            this.LBL_Host.Text = "Host";
            // 
            // TB_Host
            // 
            this.TB_Host.Location = new System.Drawing.Point(88, 12);
            this.TB_Host.Name = "TB_Host";
            this.TB_Host.Size = new System.Drawing.Size(180, 20);
            this.TB_Host.TabIndex = 0;
            // 
            // LBL_AESKey
            // 
            this.LBL_AESKey.Location = new System.Drawing.Point(12, 45);
            this.LBL_AESKey.Name = "LBL_AESKey";
            this.LBL_AESKey.Size = new System.Drawing.Size(70, 20);
            this.LBL_AESKey.Text = "AES key";
            // 
            // TB_AESKey
            // 
            this.TB_AESKey.Location = new System.Drawing.Point(88, 42);
            this.TB_AESKey.Name = "TB_AESKey";
            this.TB_AESKey.Size = new System.Drawing.Size(180, 20);
            this.TB_AESKey.TabIndex = 1;
            // 
            // CHB_UseEncryption
            // 
            this.CHB_UseEncryption.Location = new System.Drawing.Point(88, 70);
            this.CHB_UseEncryption.Name = "CHB_UseEncryption";
            this.CHB_UseEncryption.Size = new System.Drawing.Size(180, 20);
            this.CHB_UseEncryption.TabIndex = 2;
            this.CHB_UseEncryption.Text = "Use encryption";
            // 
            // BTN_Apply
            // 
            this.BTN_Apply.Location = new System.Drawing.Point(112, 100);
            this.BTN_Apply.Name = "BTN_Apply";
            this.BTN_Apply.Size = new System.Drawing.Size(75, 25);
            this.BTN_Apply.TabIndex = 3;
            this.BTN_Apply.Text = "Apply";
            // 
            // BTN_Cancel
            // 
            this.BTN_Cancel.Location = new System.Drawing.Point(193, 100);
            this.BTN_Cancel.Name = "BTN_Cancel";
            this.BTN_Cancel.Size = new System.Drawing.Size(75, 25);
            this.BTN_Cancel.TabIndex = 4;
            this.BTN_Cancel.Text = "Cancel";
            // 
            // ConnectionSettingsDialog
            // 
            this.ClientSize = new System.Drawing.Size(280, 137);
            this.Controls.Add(this.LBL_Host);
            this.Controls.Add(this.TB_Host);
            this.Controls.Add(this.LBL_AESKey);
            this.Controls.Add(this.TB_AESKey);
            this.Controls.Add(this.CHB_UseEncryption);
            this.Controls.Add(this.BTN_Apply);
            this.Controls.Add(this.BTN_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionSettingsDialog";
            this.Text = "Video connection settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
