using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ResourcesGlobal;

namespace FormDeviceSelector
{
	partial class FormDeviceSelector
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		/// <summary>
		/// Kept hidden; the Search For Devices menu item uses the same handler.
		/// </summary>
		private System.Windows.Forms.Button btnRescan;
		/// <summary>
		/// Load shows it only in debug mode; updateControllerList enables it only while a device is
		/// listed.
		/// </summary>
		private System.Windows.Forms.Button btnFirmwareTool;
		private System.Windows.Forms.ListView listView_ControllerList;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnSerialNumber;
		private System.Windows.Forms.ColumnHeader columnPortName;
		private System.Windows.Forms.ToolTip toolTipSelector;
		/// <summary>
		/// Polls at the default interval for the flag that WndProc sets.
		/// </summary>
		private System.Windows.Forms.Timer timerRescanControllers;
        private System.Windows.Forms.ColumnHeader columnStatus;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripMenuItem searchForDevicesToolStripMenuItem;
        private ToolStripMenuItem closeThisWindowToolStripMenuItem;
        private ToolStripMenuItem closeAllWindowsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem userManualToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem1;
		/// <summary>
		/// Shown only in debug mode.
		/// </summary>
		private Button btnVirt;
	

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnRescan = new System.Windows.Forms.Button();
			this.btnFirmwareTool = new System.Windows.Forms.Button();
			this.listView_ControllerList = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnSerialNumber = new System.Windows.Forms.ColumnHeader();
			this.columnPortName = new System.Windows.Forms.ColumnHeader();
			this.columnStatus = new System.Windows.Forms.ColumnHeader();
			this.toolTipSelector = new System.Windows.Forms.ToolTip(this.components);
			this.timerRescanControllers = new System.Windows.Forms.Timer(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.searchForDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeThisWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeAllWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.userManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnVirt = new System.Windows.Forms.Button();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRescan
			// 
			this.btnRescan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRescan.Location = new System.Drawing.Point(155, 0);
			this.btnRescan.Name = "btnRescan";
			this.btnRescan.Size = new System.Drawing.Size(53, 24);
			this.btnRescan.TabIndex = 74;
			this.btnRescan.Text = "Search for devices";
			this.toolTipSelector.SetToolTip(this.btnRescan, "Rescan computer ports for devices attached.");
			this.btnRescan.UseVisualStyleBackColor = true;
			this.btnRescan.Visible = false;
			this.btnRescan.Click += new System.EventHandler(this.btnRescan_Click);
			// 
			// btnFirmwareTool
			// 
			this.btnFirmwareTool.Location = new System.Drawing.Point(214, 0);
			this.btnFirmwareTool.Name = "btnFirmwareTool";
			this.btnFirmwareTool.Size = new System.Drawing.Size(89, 24);
			this.btnFirmwareTool.TabIndex = 76;
			this.btnFirmwareTool.Text = "Firmware Tools";
			this.btnFirmwareTool.UseVisualStyleBackColor = true;
			this.btnFirmwareTool.Visible = false;
			this.btnFirmwareTool.Click += new System.EventHandler(this.btnFirmwareTool_Click);
			// 
			// listView_ControllerList
			// 
			this.listView_ControllerList.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listView_ControllerList.AutoArrange = false;
			this.listView_ControllerList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnSerialNumber,
            this.columnPortName,
            this.columnStatus});
			this.listView_ControllerList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView_ControllerList.FullRowSelect = true;
			this.listView_ControllerList.GridLines = true;
			this.listView_ControllerList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView_ControllerList.HideSelection = false;
			this.listView_ControllerList.LabelWrap = false;
			this.listView_ControllerList.Location = new System.Drawing.Point(0, 24);
			this.listView_ControllerList.MultiSelect = false;
			this.listView_ControllerList.Name = "listView_ControllerList";
			this.listView_ControllerList.ShowGroups = false;
			this.listView_ControllerList.Size = new System.Drawing.Size(304, 98);
			this.listView_ControllerList.TabIndex = 82;
			this.toolTipSelector.SetToolTip(this.listView_ControllerList, "Shows all devices connected to PC.\r\nDouble click to connect.\r\nCheck USB cable and" +
        " power supply if this list is empty.");
			this.listView_ControllerList.UseCompatibleStateImageBehavior = false;
			this.listView_ControllerList.View = System.Windows.Forms.View.Details;
			this.listView_ControllerList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView_ControllerList_MouseDoubleClick);
			// 
			// columnName
			// 
			this.columnName.Text = "Name";
			this.columnName.Width = 75;
			// 
			// columnSerialNumber
			// 
			this.columnSerialNumber.Text = "Serial Number";
			this.columnSerialNumber.Width = 90;
			// 
			// columnPortName
			// 
			this.columnPortName.Text = "COM port";
			this.columnPortName.Width = 61;
			// 
			// columnStatus
			// 
			this.columnStatus.Text = "Status";
			this.columnStatus.Width = 74;
			// 
			// toolTipSelector
			// 
			this.toolTipSelector.AutoPopDelay = 30000;
			this.toolTipSelector.InitialDelay = 300;
			this.toolTipSelector.ReshowDelay = 100;
			// 
			// timerRescanControllers
			// 
			this.timerRescanControllers.Enabled = true;
			this.timerRescanControllers.Tick += new System.EventHandler(this.timerRescanControllers_Tick);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(304, 24);
			this.menuStrip1.TabIndex = 83;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.searchForDevicesToolStripMenuItem,
            this.closeThisWindowToolStripMenuItem,
            this.closeAllWindowsToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// connectToolStripMenuItem
			// 
			this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
			this.connectToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
			this.connectToolStripMenuItem.Text = "Connect";
			this.connectToolStripMenuItem.ToolTipText = "Open main window for selected device in the list.";
			this.connectToolStripMenuItem.Click += new System.EventHandler(this.Connect);
			// 
			// searchForDevicesToolStripMenuItem
			// 
			this.searchForDevicesToolStripMenuItem.Name = "searchForDevicesToolStripMenuItem";
			this.searchForDevicesToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
			this.searchForDevicesToolStripMenuItem.Text = "Search For Devices";
			this.searchForDevicesToolStripMenuItem.ToolTipText = "Search for valid devices on computer USB ports.";
			this.searchForDevicesToolStripMenuItem.Click += new System.EventHandler(this.btnRescan_Click);
			// 
			// closeThisWindowToolStripMenuItem
			// 
			this.closeThisWindowToolStripMenuItem.Name = "closeThisWindowToolStripMenuItem";
			this.closeThisWindowToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
			this.closeThisWindowToolStripMenuItem.Text = "Close This Window";
			this.closeThisWindowToolStripMenuItem.ToolTipText = "Close this window but keep all other windows opened.";
			this.closeThisWindowToolStripMenuItem.Click += new System.EventHandler(this.closeThisWindowToolStripMenuItem_Click);
			// 
			// closeAllWindowsToolStripMenuItem
			// 
			this.closeAllWindowsToolStripMenuItem.Name = "closeAllWindowsToolStripMenuItem";
			this.closeAllWindowsToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
			this.closeAllWindowsToolStripMenuItem.Text = "Exit";
			this.closeAllWindowsToolStripMenuItem.ToolTipText = "Close this window and all other windows too.";
			this.closeAllWindowsToolStripMenuItem.Click += new System.EventHandler(this.closeAllWindowsToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userManualToolStripMenuItem,
            this.aboutToolStripMenuItem1});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// userManualToolStripMenuItem
			// 
			this.userManualToolStripMenuItem.Name = "userManualToolStripMenuItem";
			this.userManualToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.userManualToolStripMenuItem.Text = "User Manual";
			this.userManualToolStripMenuItem.ToolTipText = "Show user manual.";
			this.userManualToolStripMenuItem.Click += new System.EventHandler(this.userManualToolStripMenuItem_Click);
			// 
			// aboutToolStripMenuItem1
			// 
			this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
			this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(140, 22);
			this.aboutToolStripMenuItem1.Text = "About...";
			this.aboutToolStripMenuItem1.ToolTipText = "Show software version.";
			this.aboutToolStripMenuItem1.Click += new System.EventHandler(this.aboutToolStripMenuItem1_Click);
			// 
			// btnVirt
			// 
			this.btnVirt.Location = new System.Drawing.Point(96, 0);
			this.btnVirt.Name = "btnVirt";
			this.btnVirt.Size = new System.Drawing.Size(53, 23);
			this.btnVirt.TabIndex = 84;
			this.btnVirt.Text = "Virtual";
			this.btnVirt.UseVisualStyleBackColor = true;
			this.btnVirt.Visible = false;
			this.btnVirt.Click += new System.EventHandler(this.btnVirt_Click);
			// 
			// FormDeviceSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(304, 122);
			this.Controls.Add(this.btnVirt);
			this.Controls.Add(this.btnFirmwareTool);
			this.Controls.Add(this.btnRescan);
			this.Controls.Add(this.listView_ControllerList);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(320, 620);
			this.MinimumSize = new System.Drawing.Size(320, 120);
			this.Name = "FormDeviceSelector";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDeviceSelector_FormClosing);
			this.Load += new System.EventHandler(this.FormDeviceSelector_Load);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
