/*
 * A fixed help dialog that lists what to check when the hotspot fails to start. Its one Close
 * button returns Cancel and answers both Enter and Escape.
 */
using System;
using System.Windows.Forms;

namespace FVH
{
    public class frmTroubleshooter : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelChecks;
        private System.Windows.Forms.Button btnClose;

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
            this.labelChecks = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelChecks
            // 
            this.labelChecks.Location = new System.Drawing.Point(20, 20);
            this.labelChecks.Name = "labelChecks";
            this.labelChecks.Size = new System.Drawing.Size(360, 130);
            this.labelChecks.TabIndex = 0;
            this.labelChecks.Text = "If the hotspot won't start, check that:\r\n\r\n" +
                "- the Wi-Fi adapter is switched on and can host a network;\r\n" +
                "- an internet source is connected and selected under Internet Source;\r\n" +
                "- this program runs as administrator;\r\n" +
                "- the Internet Connection Sharing service is running.\r\n\r\n" +
                "Then click Start Hotspot again.";
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(305, 160);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            // 
            // frmTroubleshooter
            // 
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(400, 200);
            this.Controls.Add(this.labelChecks);
            this.Controls.Add(this.btnClose);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTroubleshooter";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Troubleshooter";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// It reads no settings and keeps no state; it only builds its controls.
        /// </summary>
        public frmTroubleshooter()
        {
            InitializeComponent();
        }
    }
}
