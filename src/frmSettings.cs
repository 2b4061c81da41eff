/*
 * A settings dialog with four start-up options, each a checkbox tied to a key in the SystemConfig
 * section of config.ini. The constructor checks a box only when its key holds "1". OK writes all
 * four keys as "1" or "0". Cancel, Escape and the title-bar close write nothing, and both buttons
 * close the dialog through their DialogResult.
 */
using System;
using System.Windows.Forms;

using FVH.File;

namespace FVH
{
    public class frmSettings : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxNotice;
        private System.Windows.Forms.CheckBox checkBoxMin;
        private System.Windows.Forms.CheckBox checkBoxWifi;
        private System.Windows.Forms.CheckBox checkBoxTop;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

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
            this.checkBoxNotice = new System.Windows.Forms.CheckBox();
            this.checkBoxMin = new System.Windows.Forms.CheckBox();
            this.checkBoxWifi = new System.Windows.Forms.CheckBox();
            this.checkBoxTop = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxNotice
            // 
            this.checkBoxNotice.AutoSize = true;
            this.checkBoxNotice.Location = new System.Drawing.Point(20, 20);
            this.checkBoxNotice.Name = "checkBoxNotice";
            this.checkBoxNotice.TabIndex = 0;
            this.checkBoxNotice.Text = "Show the welcome window at start";
            // 
            // checkBoxMin
            // 
            this.checkBoxMin.AutoSize = true;
            this.checkBoxMin.Location = new System.Drawing.Point(20, 48);
            this.checkBoxMin.Name = "checkBoxMin";
            this.checkBoxMin.TabIndex = 1;
            this.checkBoxMin.Text = "Minimize to the tray at start";
            // 
            // checkBoxWifi
            // 
            this.checkBoxWifi.AutoSize = true;
            this.checkBoxWifi.Location = new System.Drawing.Point(20, 76);
            this.checkBoxWifi.Name = "checkBoxWifi";
            this.checkBoxWifi.TabIndex = 2;
            this.checkBoxWifi.Text = "Start the hotspot at start";
            // 
            // checkBoxTop
            // 
            this.checkBoxTop.AutoSize = true;
            this.checkBoxTop.Location = new System.Drawing.Point(20, 104);
            this.checkBoxTop.Name = "checkBoxTop";
            this.checkBoxTop.TabIndex = 3;
            this.checkBoxTop.Text = "Keep the window on top";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(130, 144);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(215, 144);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            // 
            // frmSettings
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(310, 185);
            this.Controls.Add(this.checkBoxNotice);
            this.Controls.Add(this.checkBoxMin);
            this.Controls.Add(this.checkBoxWifi);
            this.Controls.Add(this.checkBoxTop);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public frmSettings()
        {
            InitializeComponent();

            // The options take effect at the next start, where WindowMain.InitParams reads them.
            INIFiles iniFiles = new INIFiles();
            // Missing keys read as "0", so every box starts unchecked when config.ini or its keys
            // are absent.
            checkBoxNotice.Checked = iniFiles.GetValueByKey("SystemConfig", "ONotice", "0") == "1";
            checkBoxMin.Checked = iniFiles.GetValueByKey("SystemConfig", "OMin", "0") == "1";
            checkBoxWifi.Checked = iniFiles.GetValueByKey("SystemConfig", "OWifi", "0") == "1";
            checkBoxTop.Checked = iniFiles.GetValueByKey("SystemConfig", "OTop", "0") == "1";

            this.btnOK.Click += new EventHandler(btnOK_Click);
        }

        /// <summary>
        /// Each SetValueByKey call reads and rewrites the whole file. A key that was absent goes
        /// after the section's last key, so new keys keep the order of these calls.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            INIFiles iniFiles = new INIFiles();
            iniFiles.SetValueByKey("SystemConfig", "ONotice", checkBoxNotice.Checked ? "1" : "0");
            iniFiles.SetValueByKey("SystemConfig", "OMin", checkBoxMin.Checked ? "1" : "0");
            iniFiles.SetValueByKey("SystemConfig", "OWifi", checkBoxWifi.Checked ? "1" : "0");
            iniFiles.SetValueByKey("SystemConfig", "OTop", checkBoxTop.Checked ? "1" : "0");
        }
    }
}
