/*
 * A welcome dialog that explains how to start the hotspot. Its checkbox mirrors
 * SystemConfig/OIShow in config.ini: the box loads as checked only when the stored value is
 * exactly "1", and clicking OK writes back "1" or "0".
 */
using System;
using System.Windows.Forms;

using FVH.File;

namespace FVH
{
    public class frmNotice : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelWelcome;
        private System.Windows.Forms.CheckBox checkBoxShow;
        private System.Windows.Forms.Button btnOK;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelWelcome = new System.Windows.Forms.Label();
            this.checkBoxShow = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.Location = new System.Drawing.Point(20, 20);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(360, 190);
            this.labelWelcome.TabIndex = 0;
            this.labelWelcome.Text = "Welcome! To share this computer's internet connection over Wi-Fi:\r\n\r\n" +
                "1. Type a Hotspot Name (1 to 32 characters) and a Password (8 to 64 characters).\r\n" +
                "2. Choose the Internet Source, the connection that reaches the internet. The refresh icon beside it lists the connections again.\r\n" +
                "3. Click Start Hotspot, then join the hotspot from your devices with that name and password.\r\n\r\n" +
                "Refresh Clients lists the devices connected; Stop Hotspot ends the sharing.";
            // 
            // checkBoxShow
            // 
            this.checkBoxShow.AutoSize = true;
            this.checkBoxShow.Location = new System.Drawing.Point(20, 224);
            this.checkBoxShow.Name = "checkBoxShow";
            this.checkBoxShow.TabIndex = 1;
            this.checkBoxShow.Text = "Show this window at start";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(305, 220);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            // 
            // frmNotice
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(400, 260);
            this.Controls.Add(this.labelWelcome);
            this.Controls.Add(this.checkBoxShow);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNotice";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Welcome";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public frmNotice()
        {
            InitializeComponent();

            INIFiles iniFiles = new INIFiles();
            // A missing file, section or key gives "0", so the box starts unchecked on a first
            // run.
            checkBoxShow.Checked = iniFiles.GetValueByKey("SystemConfig", "OIShow", "0") == "1";

            this.btnOK.Click += new EventHandler(btnOK_Click);
        }

        /// <summary>
        /// Closing the window by its title bar skips this handler, so the stored value stays
        /// unchanged.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            INIFiles iniFiles = new INIFiles();
            iniFiles.SetValueByKey("SystemConfig", "OIShow", checkBoxShow.Checked ? "1" : "0");
        }
    }
}
