/*
 * Main window of a Windows hosted-network hotspot: it collects a network name, password, internet
 * connection and client limit, then uses netsh, the WLAN manager and the ICS manager to start or
 * stop sharing that connection over the hosted network. The constructor restores the saved window
 * position and wires the handlers. Load creates the two managers, lists performance-counter
 * adapters and starts a background thread, and Shown then loads saved settings and may start the
 * hotspot at once. Start and Stop wrap the manager calls and return success as a bool, which
 * drives field and button states through SetButtonEnabled. Closing stops the hotspot and, only if
 * that succeeds, saves settings to the INI file and aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

using IcsMgr;
using VirtualHotspot;
using VirtualRouterClient;
using FVH.File;

namespace FVH
{
    /// <summary>
    /// The form owns the two managers and the refresh thread. Everything runs on the UI thread
    /// except UpdateUIThread, which reaches the controls only through Invoke.
    /// </summary>
    public class WindowMain : Form
    {

        /// <summary>
        /// Created in WindowMain_Load, not in the constructor. Start and Stop use it, and
        /// UpdateDisplay and linkClient_Click read its Stations.
        /// </summary>
        private WlanManager wlanManager;
        /// <summary>
        /// Created in WindowMain_Load. RefreshConnection enumerates its Connections, and Start and
        /// Stop enable or disable sharing through it.
        /// </summary>
        private IcsManager icsManager;
        /// <summary>
        /// Started at the end of WindowMain_Load. It is aborted on closing only when Stop succeeds.
        /// </summary>
        private Thread threadUpdateUI;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cbSharedConnection;
        private System.Windows.Forms.LinkLabel LinkLabelClearFields;
        private System.Windows.Forms.LinkLabel LinkLabelShowPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtSSID;
        private System.Windows.Forms.Label labelInternetSource;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelHotspotName;
        private System.Windows.Forms.Button btnStopToggleHostedNetwork;
        private System.Windows.Forms.Button btnStartToggleHostedNetwork;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.NumericUpDown numClient;
        private System.Windows.Forms.Label lbWifiStatus;
        private System.Windows.Forms.Label labelHotspot;
        private System.Windows.Forms.Label labelMaxClients;
        private System.Windows.Forms.DataGridView dataGridViewClients;
        private System.Windows.Forms.DataGridViewTextBoxColumn name;
        private System.Windows.Forms.DataGridViewTextBoxColumn ip;
        private System.Windows.Forms.DataGridViewTextBoxColumn Mac;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripMin;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemMiniOpenApp;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemMini;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemExit;
        private System.Windows.Forms.LinkLabel LinkLabelRefreshClient;
        private System.Windows.Forms.PictureBox pictureBoxRefresh;
        private System.Windows.Forms.PictureBox pictureBoxSettings;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPage;
        /// <summary>
        /// ValidateFields uses this to mark the first invalid text box. It is cleared at the start
        /// of every validation.
        /// </summary>
        public System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label lbdown;
        private System.Windows.Forms.Label lbup;
        private System.Windows.Forms.Label lbsum;
        private System.Windows.Forms.Label lbgetdata;
        private System.Windows.Forms.Label lbsenddata;
        private System.Windows.Forms.Label lblinkclients;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemLine2;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTroubleshooter;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemLine3;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAbout;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemLine1;
        private System.Windows.Forms.ToolStripMenuItem minimizeToTrayToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemLine4;
        private System.Windows.Forms.ToolStripMenuItem welcomeToolStripMenuItem;

        /// <summary>
        /// Disposes the designer container, which holds the tray icon, both context menus and the
        /// error provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WindowMain));
            this.pictureBoxRefresh = new System.Windows.Forms.PictureBox();
            this.numClient = new System.Windows.Forms.NumericUpDown();
            this.lbWifiStatus = new System.Windows.Forms.Label();
            this.labelHotspot = new System.Windows.Forms.Label();
            this.labelMaxClients = new System.Windows.Forms.Label();
            this.btnStopToggleHostedNetwork = new System.Windows.Forms.Button();
            this.btnStartToggleHostedNetwork = new System.Windows.Forms.Button();
            this.cbSharedConnection = new System.Windows.Forms.ComboBox();
            this.LinkLabelClearFields = new System.Windows.Forms.LinkLabel();
            this.LinkLabelShowPassword = new System.Windows.Forms.LinkLabel();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtSSID = new System.Windows.Forms.TextBox();
            this.labelInternetSource = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelHotspotName = new System.Windows.Forms.Label();
            this.LinkLabelRefreshClient = new System.Windows.Forms.LinkLabel();
            this.dataGridViewClients = new System.Windows.Forms.DataGridView();
            this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ip = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Mac = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripMin = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemMiniOpenApp = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemMini = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLine1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.pictureBoxSettings = new System.Windows.Forms.PictureBox();
            this.contextMenuStripHelp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.minimizeToTrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLine4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLine2 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemTroubleshooter = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLine3 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblinkclients = new System.Windows.Forms.Label();
            this.lbsenddata = new System.Windows.Forms.Label();
            this.lbgetdata = new System.Windows.Forms.Label();
            this.lbsum = new System.Windows.Forms.Label();
            this.lbup = new System.Windows.Forms.Label();
            this.lbdown = new System.Windows.Forms.Label();
            this.welcomeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefresh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numClient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewClients)).BeginInit();
            this.contextMenuStripMin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSettings)).BeginInit();
            this.contextMenuStripHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxRefresh
            // 
            this.pictureBoxRefresh.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxRefresh.ErrorImage = global::FVH.Properties.Resources.refresh1;
            this.pictureBoxRefresh.InitialImage = global::FVH.Properties.Resources.refresh1;
            this.pictureBoxRefresh.Location = new System.Drawing.Point(441, 183);
            this.pictureBoxRefresh.Name = "pictureBoxRefresh";
            this.pictureBoxRefresh.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxRefresh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxRefresh.TabIndex = 12;
            this.pictureBoxRefresh.TabStop = false;
           
            // 
            // numClient
            // 
            this.numClient.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.numClient.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numClient.Location = new System.Drawing.Point(120, 217);
            this.numClient.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numClient.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numClient.Name = "numClient";
            this.numClient.Size = new System.Drawing.Size(55, 22);
            this.numClient.TabIndex = 6;
            this.numClient.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lbWifiStatus
            // 
            this.lbWifiStatus.AutoSize = true;
            this.lbWifiStatus.BackColor = System.Drawing.Color.Transparent;
            this.lbWifiStatus.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lbWifiStatus.ForeColor = System.Drawing.Color.Red;
            this.lbWifiStatus.Location = new System.Drawing.Point(406, 219);
            this.lbWifiStatus.Name = "lbWifiStatus";
            this.lbWifiStatus.Size = new System.Drawing.Size(28, 13);
            this.lbWifiStatus.TabIndex = 10;
            this.lbWifiStatus.Text = "OFF";
            this.lbWifiStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelHotspot
            // 
            this.labelHotspot.AutoSize = true;
            this.labelHotspot.BackColor = System.Drawing.Color.Transparent;
            this.labelHotspot.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelHotspot.ForeColor = System.Drawing.Color.White;
            this.labelHotspot.Location = new System.Drawing.Point(345, 219);
            this.labelHotspot.Name = "labelHotspot";
            this.labelHotspot.Size = new System.Drawing.Size(52, 13);
            this.labelHotspot.TabIndex = 8;
            this.labelHotspot.Text = "Hotspot:";
            // 
            // labelMaxClients
            // 
            this.labelMaxClients.AutoSize = true;
            this.labelMaxClients.BackColor = System.Drawing.Color.Transparent;
            this.labelMaxClients.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelMaxClients.ForeColor = System.Drawing.Color.White;
            this.labelMaxClients.Location = new System.Drawing.Point(48, 219);
            this.labelMaxClients.Name = "labelMaxClients";
            this.labelMaxClients.Size = new System.Drawing.Size(69, 13);
            this.labelMaxClients.TabIndex = 9;
            this.labelMaxClients.Text = "Max Clients:";
            // 
            // btnStopToggleHostedNetwork
            // 
            this.btnStopToggleHostedNetwork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(147)))));
            this.btnStopToggleHostedNetwork.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStopToggleHostedNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopToggleHostedNetwork.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnStopToggleHostedNetwork.ForeColor = System.Drawing.Color.White;
            this.btnStopToggleHostedNetwork.Location = new System.Drawing.Point(289, 260);
            this.btnStopToggleHostedNetwork.Name = "btnStopToggleHostedNetwork";
            this.btnStopToggleHostedNetwork.Size = new System.Drawing.Size(144, 31);
            this.btnStopToggleHostedNetwork.TabIndex = 8;
            this.btnStopToggleHostedNetwork.Text = "Stop Hotspot";
            this.btnStopToggleHostedNetwork.UseVisualStyleBackColor = false;
            // 
            // btnStartToggleHostedNetwork
            // 
            this.btnStartToggleHostedNetwork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(106)))), ((int)(((byte)(47)))));
            this.btnStartToggleHostedNetwork.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStartToggleHostedNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStartToggleHostedNetwork.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnStartToggleHostedNetwork.ForeColor = System.Drawing.Color.White;
            this.btnStartToggleHostedNetwork.Location = new System.Drawing.Point(120, 260);
            this.btnStartToggleHostedNetwork.Name = "btnStartToggleHostedNetwork";
            this.btnStartToggleHostedNetwork.Size = new System.Drawing.Size(144, 31);
            this.btnStartToggleHostedNetwork.TabIndex = 7;
            this.btnStartToggleHostedNetwork.Text = "Start Hotpot";
            this.btnStartToggleHostedNetwork.UseVisualStyleBackColor = false;
            // 
            // cbSharedConnection
            // 
            this.cbSharedConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSharedConnection.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cbSharedConnection.Location = new System.Drawing.Point(120, 184);
            this.cbSharedConnection.Name = "cbSharedConnection";
            this.cbSharedConnection.Size = new System.Drawing.Size(313, 21);
            this.cbSharedConnection.TabIndex = 5;
            // 
            // LinkLabelClearFields
            // 
            this.LinkLabelClearFields.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.LinkLabelClearFields.AutoSize = true;
            this.LinkLabelClearFields.BackColor = System.Drawing.Color.Transparent;
            this.LinkLabelClearFields.Cursor = System.Windows.Forms.Cursors.Hand;
            this.LinkLabelClearFields.ForeColor = System.Drawing.Color.White;
            this.LinkLabelClearFields.LinkColor = System.Drawing.Color.White;
            this.LinkLabelClearFields.Location = new System.Drawing.Point(371, 163);
            this.LinkLabelClearFields.Name = "LinkLabelClearFields";
            this.LinkLabelClearFields.Size = new System.Drawing.Size(66, 13);
            this.LinkLabelClearFields.TabIndex = 4;
            this.LinkLabelClearFields.TabStop = true;
            this.LinkLabelClearFields.Text = "Clear Fields";
            this.LinkLabelClearFields.VisitedLinkColor = System.Drawing.Color.White;
            // 
            // LinkLabelShowPassword
            // 
            this.LinkLabelShowPassword.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.LinkLabelShowPassword.AutoSize = true;
            this.LinkLabelShowPassword.BackColor = System.Drawing.Color.Transparent;
            this.LinkLabelShowPassword.Cursor = System.Windows.Forms.Cursors.Hand;
            this.LinkLabelShowPassword.ForeColor = System.Drawing.Color.White;
            this.LinkLabelShowPassword.LinkColor = System.Drawing.Color.White;
            this.LinkLabelShowPassword.Location = new System.Drawing.Point(117, 163);
            this.LinkLabelShowPassword.Name = "LinkLabelShowPassword";
            this.LinkLabelShowPassword.Size = new System.Drawing.Size(88, 13);
            this.LinkLabelShowPassword.TabIndex = 3;
            this.LinkLabelShowPassword.TabStop = true;
            this.LinkLabelShowPassword.Text = "Show Password";
            this.LinkLabelShowPassword.VisitedLinkColor = System.Drawing.Color.White;
            // 
            // txtPassword
            // 
            this.txtPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtPassword.Location = new System.Drawing.Point(120, 136);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(313, 22);
            this.txtPassword.TabIndex = 2;
            // 
            // txtSSID
            // 
            this.txtSSID.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtSSID.Location = new System.Drawing.Point(120, 106);
            this.txtSSID.Name = "txtSSID";
            this.txtSSID.Size = new System.Drawing.Size(313, 22);
            this.txtSSID.TabIndex = 1;
            // 
            // labelInternetSource
            // 
            this.labelInternetSource.AutoSize = true;
            this.labelInternetSource.BackColor = System.Drawing.Color.Transparent;
            this.labelInternetSource.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelInternetSource.ForeColor = System.Drawing.Color.White;
            this.labelInternetSource.Location = new System.Drawing.Point(27, 187);
            this.labelInternetSource.Name = "labelInternetSource";
            this.labelInternetSource.Size = new System.Drawing.Size(89, 13);
            this.labelInternetSource.TabIndex = 0;
            this.labelInternetSource.Text = "Internet Source:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelPassword.ForeColor = System.Drawing.Color.White;
            this.labelPassword.Location = new System.Drawing.Point(57, 136);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(59, 13);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            // 
            // labelHotspotName
            // 
            this.labelHotspotName.AutoSize = true;
            this.labelHotspotName.BackColor = System.Drawing.Color.Transparent;
            this.labelHotspotName.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelHotspotName.ForeColor = System.Drawing.Color.White;
            this.labelHotspotName.Location = new System.Drawing.Point(35, 109);
            this.labelHotspotName.Name = "labelHotspotName";
            this.labelHotspotName.Size = new System.Drawing.Size(84, 13);
            this.labelHotspotName.TabIndex = 0;
            this.labelHotspotName.Text = "Hotspot Name:";
            // 
            // LinkLabelRefreshClient
            // 
            this.LinkLabelRefreshClient.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.LinkLabelRefreshClient.AutoSize = true;
            this.LinkLabelRefreshClient.BackColor = System.Drawing.Color.Transparent;
            this.LinkLabelRefreshClient.Cursor = System.Windows.Forms.Cursors.Hand;
            this.LinkLabelRefreshClient.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LinkLabelRefreshClient.ForeColor = System.Drawing.Color.White;
            this.LinkLabelRefreshClient.LinkColor = System.Drawing.Color.White;
            this.LinkLabelRefreshClient.Location = new System.Drawing.Point(384, 317);
            this.LinkLabelRefreshClient.Name = "LinkLabelRefreshClient";
            this.LinkLabelRefreshClient.Size = new System.Drawing.Size(84, 13);
            this.LinkLabelRefreshClient.TabIndex = 9;
            this.LinkLabelRefreshClient.TabStop = true;
            this.LinkLabelRefreshClient.Text = "Refresh Clients";
            this.LinkLabelRefreshClient.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.LinkLabelRefreshClient.VisitedLinkColor = System.Drawing.Color.White;
            // 
            // dataGridViewClients
            // 
            this.dataGridViewClients.AllowUserToAddRows = false;
            this.dataGridViewClients.AllowUserToDeleteRows = false;
            this.dataGridViewClients.AllowUserToOrderColumns = true;
            this.dataGridViewClients.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewClients.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewClients.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewClients.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewClients.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.name,
            this.ip,
            this.Mac});
            this.dataGridViewClients.Location = new System.Drawing.Point(37, 339);
            this.dataGridViewClients.Name = "dataGridViewClients";
            this.dataGridViewClients.ReadOnly = true;
            this.dataGridViewClients.RowHeadersVisible = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dataGridViewClients.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewClients.RowTemplate.Height = 23;
            this.dataGridViewClients.Size = new System.Drawing.Size(426, 130);
            this.dataGridViewClients.TabIndex = 10;
            // 
            // name
            // 
            this.name.HeaderText = "Name";
            this.name.Name = "name";
            this.name.ReadOnly = true;
            // 
            // ip
            // 
            this.ip.HeaderText = "IP Adress";
            this.ip.Name = "ip";
            this.ip.ReadOnly = true;
            // 
            // Mac
            // 
            this.Mac.HeaderText = "MAC Adress";
            this.Mac.Name = "Mac";
            this.Mac.ReadOnly = true;
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon.ContextMenuStrip = this.contextMenuStripMin;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Free WiFi Hotspot";
            this.notifyIcon.Visible = true;
            // 
            // contextMenuStripMin
            // 
            this.contextMenuStripMin.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemMiniOpenApp,
            this.ToolStripMenuItemMini,
            this.toolStripMenuItemLine1,
            this.ToolStripMenuItemExit});
            this.contextMenuStripMin.Name = "contextMenuStripMin";
            this.contextMenuStripMin.Size = new System.Drawing.Size(190, 76);
            // 
            // ToolStripMenuItemMiniOpenApp
            // 
            this.ToolStripMenuItemMiniOpenApp.Name = "ToolStripMenuItemMiniOpenApp";
            this.ToolStripMenuItemMiniOpenApp.Size = new System.Drawing.Size(189, 22);
            this.ToolStripMenuItemMiniOpenApp.Text = "Open Free WiFi Hotspot";
            // 
            // ToolStripMenuItemMini
            // 
            this.ToolStripMenuItemMini.Name = "ToolStripMenuItemMini";
            this.ToolStripMenuItemMini.Size = new System.Drawing.Size(189, 22);
            this.ToolStripMenuItemMini.Text = "Minimize to Tray";
            // 
            // toolStripMenuItemLine1
            // 
            this.toolStripMenuItemLine1.Name = "toolStripMenuItemLine1";
            this.toolStripMenuItemLine1.Size = new System.Drawing.Size(186, 6);
            // 
            // ToolStripMenuItemExit
            // 
            this.ToolStripMenuItemExit.Name = "ToolStripMenuItemExit";
            this.ToolStripMenuItemExit.Size = new System.Drawing.Size(189, 22);
            this.ToolStripMenuItemExit.Text = "Exit";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // pictureBoxSettings
            // 
            this.pictureBoxSettings.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxSettings.ErrorImage = global::FVH.Properties.Resources.settings1;
            this.pictureBoxSettings.InitialImage = global::FVH.Properties.Resources.settings1;
            this.pictureBoxSettings.Location = new System.Drawing.Point(461, 15);
            this.pictureBoxSettings.Name = "pictureBoxSettings";
            this.pictureBoxSettings.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxSettings.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxSettings.TabIndex = 13;
            this.pictureBoxSettings.TabStop = false;
            // 
            // contextMenuStripHelp
            // 
            this.contextMenuStripHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.minimizeToTrayToolStripMenuItem,
            this.toolStripMenuItemLine4,
            this.toolStripMenuItemHelp,
            this.toolStripMenuItemPage,
            this.toolStripMenuItemLine2,
            this.welcomeToolStripMenuItem,
            this.ToolStripMenuItemTroubleshooter,
            this.ToolStripMenuItemSettings,
            this.toolStripMenuItemLine3,
            this.ToolStripMenuItemAbout});
            this.contextMenuStripHelp.Name = "contextMenuStripHelp";
            this.contextMenuStripHelp.Size = new System.Drawing.Size(183, 198);
            // 
            // minimizeToTrayToolStripMenuItem
            // 
            this.minimizeToTrayToolStripMenuItem.Name = "minimizeToTrayToolStripMenuItem";
            this.minimizeToTrayToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.minimizeToTrayToolStripMenuItem.Text = "Minimize to Tray";
            // 
            // toolStripMenuItemLine4
            // 
            this.toolStripMenuItemLine4.Name = "toolStripMenuItemLine4";
            this.toolStripMenuItemLine4.Size = new System.Drawing.Size(179, 6);
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.toolStripMenuItemHelp.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItemHelp.Text = "Help Contents";
            // 
            // toolStripMenuItemPage
            // 
            this.toolStripMenuItemPage.Name = "toolStripMenuItemPage";
            this.toolStripMenuItemPage.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItemPage.Text = "View the Product Page";
            // 
            // toolStripMenuItemLine2
            // 
            this.toolStripMenuItemLine2.Name = "toolStripMenuItemLine2";
            this.toolStripMenuItemLine2.Size = new System.Drawing.Size(179, 6);
            // 
            // ToolStripMenuItemTroubleshooter
            // 
            this.ToolStripMenuItemTroubleshooter.Name = "ToolStripMenuItemTroubleshooter";
            this.ToolStripMenuItemTroubleshooter.Size = new System.Drawing.Size(182, 22);
            this.ToolStripMenuItemTroubleshooter.Text = "Troubleshooter...";
            // 
            // ToolStripMenuItemSettings
            // 
            this.ToolStripMenuItemSettings.Name = "ToolStripMenuItemSettings";
            this.ToolStripMenuItemSettings.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.ToolStripMenuItemSettings.Size = new System.Drawing.Size(182, 22);
            this.ToolStripMenuItemSettings.Text = "Settings...";
            // 
            // toolStripMenuItemLine3
            // 
            this.toolStripMenuItemLine3.Name = "toolStripMenuItemLine3";
            this.toolStripMenuItemLine3.Size = new System.Drawing.Size(179, 6);
            // 
            // ToolStripMenuItemAbout
            // 
            this.ToolStripMenuItemAbout.Name = "ToolStripMenuItemAbout";
            this.ToolStripMenuItemAbout.Size = new System.Drawing.Size(182, 22);
            this.ToolStripMenuItemAbout.Text = "About...";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(37, 317);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Clients connected:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(299, 486);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Data Sent (MB):";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(173, 317);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(151, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Total Data Transmitted (MB):";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(277, 509);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Data Received (MB):";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(51, 509);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(117, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Upload Speed (Kbps):";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(37, 486);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(133, 13);
            this.label6.TabIndex = 19;
            this.label6.Text = "Download Speed (Kbps):";
            // 
            // lblinkclients
            // 
            this.lblinkclients.AutoSize = true;
            this.lblinkclients.BackColor = System.Drawing.Color.Transparent;
            this.lblinkclients.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblinkclients.ForeColor = System.Drawing.Color.White;
            this.lblinkclients.Location = new System.Drawing.Point(135, 317);
            this.lblinkclients.Name = "lblinkclients";
            this.lblinkclients.Size = new System.Drawing.Size(13, 13);
            this.lblinkclients.TabIndex = 20;
            this.lblinkclients.Text = "0";
            // 
            // lbsenddata
            // 
            this.lbsenddata.AutoSize = true;
            this.lbsenddata.BackColor = System.Drawing.Color.Transparent;
            this.lbsenddata.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lbsenddata.ForeColor = System.Drawing.Color.White;
            this.lbsenddata.Location = new System.Drawing.Point(384, 486);
            this.lbsenddata.Name = "lbsenddata";
            this.lbsenddata.Size = new System.Drawing.Size(13, 13);
            this.lbsenddata.TabIndex = 21;
            this.lbsenddata.Text = "0";
            // 
            // lbgetdata
            // 
            this.lbgetdata.AutoSize = true;
            this.lbgetdata.BackColor = System.Drawing.Color.Transparent;
            this.lbgetdata.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lbgetdata.ForeColor = System.Drawing.Color.White;
            this.lbgetdata.Location = new System.Drawing.Point(384, 509);
            this.lbgetdata.Name = "lbgetdata";
            this.lbgetdata.Size = new System.Drawing.Size(13, 13);
            this.lbgetdata.TabIndex = 22;
            this.lbgetdata.Text = "0";
            // 
            // lbsum
            // 
            this.lbsum.AutoSize = true;
            this.lbsum.BackColor = System.Drawing.Color.Transparent;
            this.lbsum.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lbsum.ForeColor = System.Drawing.Color.White;
            this.lbsum.Location = new System.Drawing.Point(323, 317);
            this.lbsum.Name = "lbsum";
            this.lbsum.Size = new System.Drawing.Size(13, 13);
            this.lbsum.TabIndex = 23;
            this.lbsum.Text = "0";
            // 
            // lbup
            // 
            this.lbup.AutoSize = true;
            this.lbup.BackColor = System.Drawing.Color.Transparent;
            this.lbup.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lbup.ForeColor = System.Drawing.Color.White;
            this.lbup.Location = new System.Drawing.Point(164, 509);
            this.lbup.Name = "lbup";
            this.lbup.Size = new System.Drawing.Size(13, 13);
            this.lbup.TabIndex = 24;
            this.lbup.Text = "0";
            // 
            // lbdown
            // 
            this.lbdown.AutoSize = true;
            this.lbdown.BackColor = System.Drawing.Color.Transparent;
            this.lbdown.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lbdown.ForeColor = System.Drawing.Color.White;
            this.lbdown.Location = new System.Drawing.Point(164, 486);
            this.lbdown.Name = "lbdown";
            this.lbdown.Size = new System.Drawing.Size(13, 13);
            this.lbdown.TabIndex = 25;
            this.lbdown.Text = "0";
            // 
            // welcomeToolStripMenuItem
            // 
            this.welcomeToolStripMenuItem.Name = "welcomeToolStripMenuItem";
            this.welcomeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.welcomeToolStripMenuItem.Text = "Welcome...";
            // 
            // WindowMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::FVH.Properties.Resources.MainUI;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(498, 538);
            this.Controls.Add(this.lbdown);
            this.Controls.Add(this.lbup);
            this.Controls.Add(this.lbsum);
            this.Controls.Add(this.lbgetdata);
            this.Controls.Add(this.lbsenddata);
            this.Controls.Add(this.lblinkclients);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridViewClients);
            this.Controls.Add(this.pictureBoxRefresh);
            this.Controls.Add(this.lbWifiStatus);
            this.Controls.Add(this.numClient);
            this.Controls.Add(this.LinkLabelRefreshClient);
            this.Controls.Add(this.labelHotspot);
            this.Controls.Add(this.labelMaxClients);
            this.Controls.Add(this.btnStopToggleHostedNetwork);
            this.Controls.Add(this.btnStartToggleHostedNetwork);
            this.Controls.Add(this.pictureBoxSettings);
            this.Controls.Add(this.cbSharedConnection);
            this.Controls.Add(this.LinkLabelClearFields);
            this.Controls.Add(this.LinkLabelShowPassword);
            this.Controls.Add(this.labelHotspotName);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.txtSSID);
            this.Controls.Add(this.labelInternetSource);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WindowMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Free WiFi Hotspot";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefresh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numClient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewClients)).EndInit();
            this.contextMenuStripMin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSettings)).EndInit();
            this.contextMenuStripHelp.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Must run before Shown, because InitParams calls RefreshConnection, which dereferences
        /// icsManager created here.
        /// </summary>
        private void WindowMain_Load(object sender, EventArgs e)
        {
            wlanManager = new VirtualHotspot.WlanManager();
            icsManager = new IcsManager();
            wlanManager.HostedNetworkAvailable += wlanManager_HostedNetworkAvailable;
            wlanManager.StationJoin += wlanManager_StationJoin;
           
            // Puts the form in its stopped state: inputs and Start enabled, Stop disabled, status
            // "OFF".
            SetButtonEnabled(true);
            // Builds the adapter list once. GetMonitoredAdapters later filters it on every
            // successful start.
            EnumerateNetworkAdapters();

            // Started last, once wlanManager exists, because UpdateDisplay reads
            // wlanManager.Stations on the first tick.
            threadUpdateUI = new Thread(UpdateUIThread);
            threadUpdateUI.Start();
        }

        private void wlanManager_StationJoin(object sender, EventArgs e)
        {
        }

        private void wlanManager_HostedNetworkAvailable(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Closing is never cancelled here. If Stop throws and returns false, nothing is saved and
        /// the thread is left running.
        /// </summary>
        private void WindowMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Stop())
            {
                // Settings are written only when both the name and the password are non-empty, so
                // clearing the fields keeps the previously saved values.
                if (!string.IsNullOrEmpty(txtSSID.Text) && !string.IsNullOrEmpty(txtPassword.Text))
                {
                    // save to ini file config files
                    INIFiles iniFiles =new INIFiles();
                    ///// 保存参数
                    iniFiles.SetValueByKey("SystemConfig", "SSID", txtSSID.Text);
                    iniFiles.SetValueByKey("SystemConfig", "Password", txtPassword.Text);
                    iniFiles.SetValueByKey("SystemConfig", "Connection", cbSharedConnection.Text);
                    // A negative position is stored as "0", and the constructor centres the window
                    // on that axis when it reads a value of 0 or less.
                    iniFiles.SetValueByKey("SystemConfig", "OTopP", this.Top > 0 ? this.Top.ToString() : "0");
                    iniFiles.SetValueByKey("SystemConfig", "OLeftP", this.Left > 0 ? this.Left.ToString() : "0");
                }
                // IsAlive guards against calling Abort on a thread that has already ended.
                if (threadUpdateUI.IsAlive)
                    threadUpdateUI.Abort();
            }
        }

        /// <summary>
        /// The wait cursor shows while OnStartWifi runs synchronously on the UI thread, since the
        /// netsh call and the manager calls block.
        /// </summary>
        private void btnStartToggleHostedNetwork_Click(object sender, EventArgs e)
        {
            this.btnStartToggleHostedNetwork.Cursor = Cursors.WaitCursor;
            OnStartWifi();
            this.btnStartToggleHostedNetwork.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// The flow is: validate, then stop any running hotspot, then re-allow hosted mode, then
        /// start. If Stop fails, nothing further happens and no message is shown.
        /// </summary>
        private void OnStartWifi()
        {
            if (!ValidateFields())
            {
                return;
            }

            if (Stop())
            {
                // Stop has just set the mode to disallow, so hosted mode has to be allowed again
                // before Start.
                Execute("netsh wlan set hostednetwork mode=allow");
                System.Threading.Thread.Sleep(10);
                // With an empty connection list, SelectedItem is null. Start then throws on
                // connection.Guid inside its try and returns false, so the troubleshooter opens.
                // numClient is limited to 1–10, so the parse gets an integer string such as "10".
                if (Start(txtSSID.Text, txtPassword.Text, (IcsConnection)cbSharedConnection.SelectedItem, int.Parse(numClient.Value.ToString())))
                {
                    this.notifyIcon.ShowBalloonTip(5000,
                    System.Windows.Forms.Application.ProductName, "Hotspot Started Successfully", ToolTipIcon.Info);
                    SetButtonEnabled(false);
                    // Reached only after a successful Start, which guarantees that a connection is
                    // selected for GetMonitoredAdapters to read.
                    GetMonitoredAdapters();
                }
                else
                {
                    // On failure the troubleshooter opens modally in place of an error message.
                    frmTroubleshooter frm = new frmTroubleshooter();
                    if (frm != null)
                    { frm.ShowDialog(); }
                }

            }
        }

        /// <summary>
        /// Only the Start button's cursor is changed here. On success the form returns to its
        /// stopped state.
        /// </summary>
        private void btnStopToggleHostedNetwork_Click(object sender, EventArgs e)
        {
            this.btnStartToggleHostedNetwork.Cursor = Cursors.WaitCursor;

            if (Stop())
            {
                notifyIcon.ShowBalloonTip(5000, Application.ProductName, "Hotspot stopped.", ToolTipIcon.Info);
                SetButtonEnabled(true);
            }
            else
            {
                MessageBox.Show("Cannot stop hotspot.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.btnStartToggleHostedNetwork.Cursor = Cursors.Hand;
        }

        private void btnRefreshSharableConnections_Click(object sender, EventArgs e)
        {
            RefreshConnection();
        }

        /// <summary>
        /// The PasswordChar value '\0' turns masking off. The link text always names the action the
        /// next click will take.
        /// </summary>
        private void shpassword_Click(object sender, EventArgs e)
        {
            if (this.txtPassword.PasswordChar == '*')
            {
                this.LinkLabelShowPassword.Text = "Hide Password";
                this.txtPassword.PasswordChar = '\0';
            }
            else
            {
                this.LinkLabelShowPassword.Text = "Show Password";
                this.txtPassword.PasswordChar = '*';
            }
        }

        /// <summary>
        /// Only the name and password are reset. The connection choice and the client limit keep
        /// their values.
        /// </summary>
        private void clear_Click(object sender, EventArgs e)
        {
            this.txtSSID.Text = string.Empty;
            this.txtPassword.Text = string.Empty;
        }

        /// <summary>
        /// Rebuilds the client grid from the current stations. The counter i advances only when a
        /// row is added, so row indices stay packed. For example, if station A has no IP entry and
        /// station B has one, B fills row 0.
        /// </summary>
        private void linkClient_Click(object sender, EventArgs e)
        {
            int i = 0;
            Dictionary<string, WlanStation> _stations = wlanManager.Stations;
            this.dataGridViewClients.Rows.Clear();
            if (_stations != null && _stations.Count > 0)
            {
                foreach (var item in _stations.Keys)
                {
                    string macKey = _stations[item].MacAddress;
                    // Station MACs use colons and are rewritten with hyphens before lookup.
                    // GetIPInfo also ignores case, so "AA:bb:.." matches "aa-BB-..".
                    VirtualRouterClient.IPInfo ipInfo = GetIPInfo(macKey.Replace(':', '-'));
                    // Stations with no matching IP entry get no row at all.
                    if (ipInfo != null)
                    {

                        this.dataGridViewClients.Rows.Add();
                        string _ip = ipInfo.IPAddress;
                        string _MAC = ipInfo.MacAddress;
                        this.dataGridViewClients.Rows[i].Cells["ip"].Value = _ip;
                        this.dataGridViewClients.Rows[i].Cells["Mac"].Value = _MAC;
                        
                        // "Client" stays as the name when reading HostName throws.
                        string _name = "Client"; // default name
                        try
                        {
                            // Get remote host name
                            _name = ipInfo.HostName;
                        }
                        catch {; }
                        this.dataGridViewClients.Rows[i].Cells["name"].Value = _name;
                        i++;
                    }

                }
            }
        }

        /// <summary>
        /// The layout comes from InitializeComponent. After that, the constructor restores the
        /// position and attaches every handler, because the designer code wires no events.
        /// </summary>
        public WindowMain()
        {
            // 
            // WindowMain
            // 
            InitializeComponent();

            // 关于 居中
            INIFiles iniFiles = new INIFiles();
            // The working area of the screen holding the form is used, which excludes the taskbar.
            Rectangle rect = Screen.GetWorkingArea(this);
            int screenWidth = rect.Width;
            int screenHeight = rect.Height;
            // Each axis falls back to centring on its own when its saved value is missing or at
            // most 0. For example, with a work area 1920 wide and a form Width of 514, left =
            // (1920 - 514) / 2 = 703.
            int left = Convert.ToInt32(iniFiles.GetValueByKey("SystemConfig", "OLeftP", "0"));
            int top = Convert.ToInt32(iniFiles.GetValueByKey("SystemConfig", "OTopP", "0"));
            // 居中显示
            if (left <= 0)
            {
                left = (screenWidth - this.Width) / 2;
            }

            if (top <= 0)
            {
                top = (screenHeight - this.Height) / 2;
            }
            this.Left = left;
            this.Top = top;

            // These handlers are attached here rather than in InitializeComponent, so a designer
            // regeneration leaves them in place.
            this.Load += new System.EventHandler(this.WindowMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.WindowMain_FormClosing);
            this.btnStartToggleHostedNetwork.Click += new System.EventHandler(this.btnStartToggleHostedNetwork_Click);
            this.btnStopToggleHostedNetwork.Click += new System.EventHandler(this.btnStopToggleHostedNetwork_Click);
            this.LinkLabelShowPassword.Click += new System.EventHandler(this.shpassword_Click);
            this.LinkLabelClearFields.Click += new System.EventHandler(this.clear_Click);
            this.Shown += new EventHandler(WindowMain_Shown);

            ///// tray
            ToolStripMenuItemMiniOpenApp.Click += new EventHandler(ToolStripMenuItemMiniOpenApp_Click);
            ToolStripMenuItemMini.Click += new EventHandler(ToolStripMenuItemMini_Click);
            ToolStripMenuItemExit.Click += new EventHandler(ToolStripMenuItemExit_Click);

            ////// help
            minimizeToTrayToolStripMenuItem.Click += new EventHandler(ToolStripMenuItemMini_Click);
            toolStripMenuItemHelp.Click += new EventHandler(toolStripMenuItemHelp_Click);
            toolStripMenuItemPage.Click += new EventHandler(toolStripMenuItemPage_Click);
            ToolStripMenuItemTroubleshooter.Click += new EventHandler(ToolStripMenuItemTroubleshooter_Click);
            welcomeToolStripMenuItem.Click += new EventHandler(welcomeToolStripMenuItem_Click);
            ToolStripMenuItemSettings.Click += new EventHandler(ToolStripMenuItemSettings_Click);
            ToolStripMenuItemAbout.Click += new EventHandler(ToolStripMenuItemAbout_Click);
            // 
            // System tray.
            //
            notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            LinkLabelRefreshClient.Click += new EventHandler(linkClient_Click);

            // Both icons start on their normal image. The mouse handlers below switch between the
            // normal, hover and pressed images.
            pictureBoxRefresh.Image = global::FVH.Properties.Resources.refresh1;
            pictureBoxRefresh.Click += new EventHandler(pictureBoxRefresh_Click);
            pictureBoxRefresh.MouseEnter += new EventHandler(pictureBoxRefresh_MouseEnter);
            pictureBoxRefresh.MouseUp += new MouseEventHandler(pictureBoxRefresh_MouseUp);
            pictureBoxRefresh.MouseDown += new MouseEventHandler(pictureBoxRefresh_MouseDown);
            pictureBoxRefresh.MouseLeave += new EventHandler(pictureBoxRefresh_MouseLeave);


            pictureBoxSettings.Image = global::FVH.Properties.Resources.settings1;
            pictureBoxSettings.Click += new EventHandler(pictureBoxSettings_Click);
            pictureBoxSettings.MouseEnter += new EventHandler(pictureBoxSettings_MouseEnter);
            pictureBoxSettings.MouseUp += new MouseEventHandler(pictureBoxSettings_MouseUp);
            pictureBoxSettings.MouseDown += new MouseEventHandler(pictureBoxSettings_MouseDown);
            pictureBoxSettings.MouseLeave += new EventHandler(pictureBoxSettings_MouseLeave);

            // The process is started without waiting and is not tracked afterwards. It runs each
            // time the form is constructed.
            Process.Start("goup.exe");
        }
        /// <summary>
        /// refresh1 is the resting image.
        /// </summary>
        private void pictureBoxRefresh_MouseLeave(object sender, EventArgs e)
        {
            pictureBoxRefresh.Image = global::FVH.Properties.Resources.refresh1;
        }

        /// <summary>
        /// refresh2 is the hover image.
        /// </summary>
        private void pictureBoxRefresh_MouseEnter(object sender, EventArgs e)
        {
            pictureBoxRefresh.Image = global::FVH.Properties.Resources.refresh2;
        }

        /// <summary>
        /// After release the hover image returns, since the pointer is still over the icon.
        /// </summary>
        private void pictureBoxRefresh_MouseUp(object sender, MouseEventArgs e)
        {
            pictureBoxRefresh.Image = global::FVH.Properties.Resources.refresh2;
        }

        /// <summary>
        /// refresh3 is the pressed image.
        /// </summary>
        private void pictureBoxRefresh_MouseDown(object sender, MouseEventArgs e)
        {
            pictureBoxRefresh.Image = global::FVH.Properties.Resources.refresh3;
        }

        /// <summary>
        /// Reloads the connection list. SetButtonEnabled disables this icon while the hotspot runs.
        /// </summary>
        private void pictureBoxRefresh_Click(object sender, EventArgs e)
        {
            RefreshConnection();
        }

        private void pictureBoxSettings_MouseLeave(object sender, EventArgs e)
        {
            pictureBoxSettings.Image = global::FVH.Properties.Resources.settings1;
        }

        private void pictureBoxSettings_MouseEnter(object sender, EventArgs e)
        {
            pictureBoxSettings.Image = global::FVH.Properties.Resources.settings2;
        }

        /// <summary>
        /// After release this icon goes back to its resting image, unlike the refresh icon.
        /// </summary>
        private void pictureBoxSettings_MouseUp(object sender, MouseEventArgs e)
        {
            pictureBoxSettings.Image = global::FVH.Properties.Resources.settings1;
        }

        private void pictureBoxSettings_MouseDown(object sender, MouseEventArgs e)
        {
            pictureBoxSettings.Image = global::FVH.Properties.Resources.settings3;
        }

        /// <summary>
        /// The help menu opens just below the icon. Its client point is (461, 15 + 22) = (461, 37),
        /// and PointToScreen converts that to screen coordinates.
        /// </summary>
        private void pictureBoxSettings_Click(object sender, EventArgs e)
        {
            Point ps = this.PointToScreen(new Point(pictureBoxSettings.Left, pictureBoxSettings.Top + pictureBoxSettings.Height));
            contextMenuStripHelp.Show(ps.X, ps.Y);
        }

        /// <summary>
        /// Has the same effect as MinimizeForm(false).
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            this.Activate();
            this.ShowInTaskbar = true;
            notifyIcon.Visible = true;
        }

        /// <summary>
        /// Runs from Shown, after Load has created the managers. Each option is on only when its
        /// stored value is exactly "1". The welcome dialog needs both ONotice and OIShow.
        /// </summary>
        private void InitParams()
        {
            /////// Init params
            INIFiles iniFiles = new INIFiles();
            ///// SSID and Password
            this.txtSSID.Text = iniFiles.GetValueByKey("SystemConfig", "SSID", "FreeWiFiHotspot");
            // These are the values filled in when the INI file has no name or password stored.
            this.txtPassword.Text = iniFiles.GetValueByKey("SystemConfig", "Password", "12345678");
            ///// refresh Wifi adapter
            RefreshConnection();
            // Processes pending messages so the window paints before a modal dialog or an
            // automatic start blocks the UI thread.
            Application.DoEvents();

            // open app, show welcome windows
            if (iniFiles.GetValueByKey("SystemConfig", "ONotice", "0") == "1"
                && iniFiles.GetValueByKey("SystemConfig", "OIShow", "0") == "1")
            {
                frmNotice frm = new frmNotice();
                if (frm != null)
                {
                    frm.TopMost = true;
                    frm.ShowDialog();
                }
            }
            Application.DoEvents();
            if (iniFiles.GetValueByKey("SystemConfig", "OMin", "0") == "1")
            {
                MinimizeForm(true);
            }

            // An automatic start goes through OnStartWifi, with the same validation and the same
            // troubleshooter on failure as the Start button.
            if (iniFiles.GetValueByKey("SystemConfig", "OWifi", "0") == "1")
            {
                OnStartWifi();
            }

            // OTop is applied on every launch, so the window is set to not-topmost whenever the
            // stored value is not "1".
            if (iniFiles.GetValueByKey("SystemConfig", "OTop", "0") == "1")
            {
                this.TopMost = true;
            }
            else
            {
                this.TopMost = false;
            }
        }

        /// <summary>
        /// The tray icon stays visible in both states. Minimizing also removes the window from the
        /// taskbar and shows a five-second balloon.
        /// </summary>
        private void MinimizeForm(bool minimize)
        {
            if (minimize)
            {
                this.WindowState = FormWindowState.Minimized;
                this.ShowInTaskbar = false;
                notifyIcon.Visible = true;
                notifyIcon.ShowBalloonTip(5000, System.Windows.Forms.Application.ProductName,
            System.Windows.Forms.Application.ProductName+" Minimized", ToolTipIcon.Info);
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
                this.Activate();
                this.ShowInTaskbar = true;
                notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// Shown fires after Load, which is why InitParams runs here and not in the constructor.
        /// </summary>
        void WindowMain_Shown(object sender, EventArgs e)
        {
            InitParams();

        }

        void ToolStripMenuItemMiniOpenApp_Click(object sender, EventArgs e)
        {
            MinimizeForm(false);
        }

        void ToolStripMenuItemMini_Click(object sender, EventArgs e)
        {
            MinimizeForm(true);
        }

        /// <summary>
        /// Application.Exit raises FormClosing, so exiting from the tray still stops the hotspot
        /// and saves settings.
        /// </summary>
        void ToolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        void toolStripMenuItemHelp_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.product-site.example/help.html");
        }

        void toolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.product-site.example/");
        }

        /// <summary>
        /// Each menu dialog is created new and shown modally, blocking the main window until it
        /// closes.
        /// </summary>
        void ToolStripMenuItemTroubleshooter_Click(object sender, EventArgs e)
        {
            frmTroubleshooter frm = new frmTroubleshooter();
            if (frm != null)
            { frm.ShowDialog(); }
        }

        void welcomeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmNotice frm = new frmNotice();
            if (frm != null)
            { frm.ShowDialog(); }
        }

        void ToolStripMenuItemSettings_Click(object sender, EventArgs e)
        {
            frmSettings frm = new frmSettings();
          
            if (frm != null)
            { frm.ShowDialog(); }
        }



         private void ToolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            frmAbout frm = new frmAbout();
            if (frm != null)
            { frm.ShowDialog(); }
        }

        /// <summary>
        /// Only connections that are both connected and supported are listed, shown by their Name.
        /// The first is selected. With none, nothing is selected, and a later Start fails.
        /// </summary>
        private void RefreshConnection()
        {
            this.cbSharedConnection.Items.Clear();
            this.cbSharedConnection.DisplayMember = "Name";
            foreach (IcsConnection connection in icsManager.Connections)
            {
                if (connection.IsConnected && connection.IsSupported) this.cbSharedConnection.Items.Add(connection);
            }
            if (cbSharedConnection.Items.Count > 0) cbSharedConnection.SelectedIndex = 0;
        }

        /// <summary>
        /// Execute swallows its own errors, so a false result comes only from the ICS or WLAN calls
        /// throwing. If DisableIcsOnAll throws, the hosted network is not stopped.
        /// </summary>
        private bool Stop()
        {
            try
            {
                this.Execute("netsh wlan set hostednetwork mode=disallow");

                // DisableIcsOnAll is called only when sharing is installed.
                if (icsManager.SharingInstalled)
                    icsManager.DisableIcsOnAll();

                wlanManager.StopHostedNetwork();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// true means "stopped": inputs and Start are on, Stop is off. UpdateDisplay treats a
        /// disabled Stop button as "not running" and zeroes the counters.
        /// </summary>
        private void SetButtonEnabled(bool isEnabled)
        {
            this.btnStartToggleHostedNetwork.Enabled = isEnabled;
            this.btnStopToggleHostedNetwork.Enabled = !isEnabled;
            this.txtSSID.Enabled = isEnabled;
            this.txtPassword.Enabled = isEnabled;
            this.cbSharedConnection.Enabled = isEnabled;
            if (isEnabled) this.lbWifiStatus.Text = "OFF";
            else this.lbWifiStatus.Text = "ON";
            this.numClient.Enabled = isEnabled;
            this.LinkLabelClearFields.Enabled = isEnabled;
            this.pictureBoxRefresh.Enabled = isEnabled;
        }

        /// <summary>
        /// Accepted lengths are 1–32 characters for the name and 8–64 for the password. The first
        /// failing field gets the error and the check stops there; marks from an earlier check are
        /// cleared first.
        /// </summary>
        private bool ValidateFields()
        {
            errorProvider.Clear();
            // A length of 0 counts as empty. The name check runs first, so a bad password is
            // reported only once the name passes.
            if (txtSSID.Text.Length <= 0)
            {
                errorProvider.SetError(txtSSID, "Hotspot name is required");
                return false;
            }
            else if (txtSSID.Text.Length > 32)
            {
                errorProvider.SetError(txtSSID, "Hotspot name should be less than 32 characters");
                return false;
            }

            if (txtPassword.Text.Length < 8)
            {
                errorProvider.SetError(txtPassword, "Password must be a minimum of 8 characters");
                return false;
            }
            else if (txtPassword.Text.Length > 64)
            {
                errorProvider.SetError(txtPassword, "Hotspot password should be less than 64 characters");
                return false;
            }

            return true;
        }


        /// <summary>
        /// The order matters: name and limit first, then the key, then start.
        /// HostedNetworkInterfaceGuid is read only after StartHostedNetwork, and ICS then links the
        /// chosen connection to that interface. Any throw in these steps returns false.
        /// </summary>
        private bool Start(string ssid, string password, IcsConnection connection, int maxClients)
        {
            try
            {
                // Set Host Name and Max clients allowed
                wlanManager.SetConnectionSettings(ssid, maxClients);
                // Set up  passwords 
                wlanManager.SetSecondaryKey(password);
                // Control hot spot
                wlanManager.StartHostedNetwork();
                // Get the current connection ID
                Guid guid = wlanManager.HostedNetworkInterfaceGuid;
                // Set public web and hot spot connection
                icsManager.EnableIcs(connection.Guid, guid);
                // Success
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region monitor and update UI

        private void UpdateUIThread()
        {
            try
            {
                // The loop has no exit condition. It ends only through an exception reaching the
                // outer catch: the rethrow once the form is disposed, or the abort from
                // FormClosing.
                while (true)
                {
                    Application.DoEvents();
                    // Invoke runs UpdateDisplay on the UI thread every 2 seconds, since the labels
                    // cannot be touched from this thread. An exception from UpdateDisplay skips
                    // that round only; once the form is gone, the loop ends silently.
                    try
                    {
                        this.Invoke(new Action(UpdateDisplay));
                    }
                    catch
                    {
                        if (this.IsDisposed) throw;
                    }
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(2000);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets every statistic label to "0". UpdateDisplay calls it on each tick while the
        /// hotspot is stopped.
        /// </summary>
        private void clearTxt()
        {
            lblinkclients.Text = "0";
            lbsenddata.Text = "0";
            lbgetdata.Text = "0";
            lbsum.Text = "0";
            lbup.Text = "0";
            lbdown.Text = "0";
        }

        /// <summary>
        /// adapters is filled once in Load. monitoredAdapters stays null until the first successful
        /// start, which UpdateDisplay checks for.
        /// </summary>
        ArrayList adapters;
        ArrayList monitoredAdapters;

        /// <summary>
        /// One entry is built per "Network Interface" counter instance, skipping the loopback
        /// instance by name. Each entry gets a received-bytes and a sent-bytes per-second counter
        /// for that instance.
        /// </summary>
        private void EnumerateNetworkAdapters()
        {
            adapters = new System.Collections.ArrayList();
            PerformanceCounterCategory category = new PerformanceCounterCategory("Network Interface");
            foreach (string instance in category.GetInstanceNames())
            {
                if (instance.Equals("MS TCP Loopback interface")) continue;
                Echevil.NetworkAdapter adapter = new Echevil.NetworkAdapter(instance);
                adapter.dlCounter = new PerformanceCounter("Network Interface", "Bytes Received/sec", instance);
                adapter.ulCounter = new PerformanceCounter("Network Interface", "Bytes Sent/sec", instance);
                adapters.Add(adapter);
            }
        }

        /// <summary>
        /// Rebuilt on each successful start. It keeps the adapters whose counter instance name
        /// compares to the selected connection's DeviceName with a rate of at least 0.9, and calls
        /// init on each one kept.
        /// </summary>
        private void GetMonitoredAdapters()
        {
            monitoredAdapters = new ArrayList();

            if (adapters.Count > 0)
            {
                foreach (Echevil.NetworkAdapter adp in adapters)
                {
                    // don't allow duplicate adapters in the monitoring list.
                    if (monitoredAdapters.Contains(adp)) continue;
                    StringCompute stringCompute = new StringCompute();
                    stringCompute.SpeedyCompute(adp.Name, ((IcsConnection)cbSharedConnection.SelectedItem).DeviceName);
                    if (stringCompute.ComputeResult.Rate >= 0.9m)
                    {
                        monitoredAdapters.Add(adp);
                        adp.init();
                    }
                   
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. When several wireless interfaces or monitored
        /// adapters exist, the last one in the loop sets the labels. All values are overwritten
        /// with "0" at the end whenever the hotspot is stopped.
        /// </summary>
        private void UpdateDisplay()
        {
            this.lblinkclients.Text = wlanManager.Stations.Count.ToString();
            // MB; data transmitted
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    // These are cumulative IPv4 byte counts converted to MB. For example,
                    // 5,242,880 bytes / 1024 / 1024 = 5.00.
                    double getData = (double)(adapter.GetIPv4Statistics().BytesReceived) / 1024 / 1024;
                    string dlsd = getData.ToString("0.00");
                    this.lbgetdata.Text = dlsd;

                    double sendData = (double)(adapter.GetIPv4Statistics().BytesSent) / 1024 / 1024;
                    string ulsd = sendData.ToString("0.00");
                    this.lbsenddata.Text = ulsd;

                    // The total adds the already-rounded strings. For example, 1.004 and 2.004
                    // give "1.00" + "2.00" = 3.00. The format and the parse both use the current
                    // culture, so the round trip holds.
                    this.lbsum.Text = (double.Parse(dlsd) + double.Parse(ulsd)).ToString("0.00");
                }
            }
            // kbps = bits per second
            if (monitoredAdapters != null)
                foreach (Echevil.NetworkAdapter adapter in monitoredAdapters)
                {
                    // The adapter must refresh before its speed properties are read.
                    adapter.refresh();
                    this.lbup.Text = adapter.UploadSpeedKbps.ToString("0.00");
                    this.lbdown.Text = adapter.DownloadSpeedKbps.ToString("0.00");
                }
            // clear
            if (!btnStopToggleHostedNetwork.Enabled)
            {
                clearTxt();
            }
        }

        /// <summary>
        /// Gets IP info by matching the MAC address.
        /// </summary>
        /// <param name="macAddress"></param>
        public VirtualRouterClient.IPInfo GetIPInfo(string macAddress)
        {
            // The MAC comparison ignores case. The result is null when no entry matches, and
            // linkClient_Click skips the station in that case.
            return IPInfo.GetIPInfo()
                .Where(ip => ip.MacAddress.ToLowerInvariant() == macAddress.ToLowerInvariant())
                .FirstOrDefault();

        }

        /// <summary>
        /// Waits at most 5 seconds for the command.
        /// </summary>
        public string Execute(string dosCommand)
        {
            return Execute(dosCommand, 5);
        }

        /// <summary>
        /// The command runs through "cmd.exe /C" with no window and with standard output captured.
        /// A null or empty command returns "" without starting anything. A seconds value of 0 waits
        /// without limit. Any exception is swallowed and yields "".
        /// </summary>
        public static string Execute(string command, int seconds)
        {
            string output = "";
            if (command != null && !command.Equals(""))
            {
                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "cmd.exe";
                startInfo.Arguments = "/C " + command;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;
                process.StartInfo = startInfo;
                try
                {
                    if (process.Start())
                    {
                        if (seconds == 0)
                            process.WaitForExit();
                        else
                            process.WaitForExit(seconds * 1000);
                        // ReadToEnd reads until the output stream closes, so this call can outlast
                        // the wait above.
                        output = process.StandardOutput.ReadToEnd();
                    }
                }
                catch
                {
                }
                finally
                {
                    // Close runs even after a failed start or an exception, releasing the process
                    // handle.
                    if (process != null)
                        process.Close();
                }
            }
            return output;
        }

        #endregion
    }
}
