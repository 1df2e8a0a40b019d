using System;
using System.Collections.Generic;

namespace EmuLaunch
{
    partial class MainForm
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.theConfigTree = new System.Windows.Forms.TreeView();
            this.theImageList = new System.Windows.Forms.ImageList(this.components);
            this.theStatusStrip = new System.Windows.Forms.StatusStrip();
            this.theStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.theMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.theEmulationMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.theStartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.theStopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeDiskImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.theVMViewConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.theVMLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineDocumentationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.theSplitContainer = new System.Windows.Forms.SplitContainer();
            this.thePropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.theOpenConfigDialog = new System.Windows.Forms.OpenFileDialog();
            this.theSaveConfigDialog = new System.Windows.Forms.SaveFileDialog();
            this.theToolsStrip = new System.Windows.Forms.ToolStrip();
            this.theToolNewConfig = new System.Windows.Forms.ToolStripButton();
            this.theToolOpenConfig = new System.Windows.Forms.ToolStripButton();
            this.theToolSaveConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.theToolStart = new System.Windows.Forms.ToolStripButton();
            this.theToolStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.theToolHelp = new System.Windows.Forms.ToolStripButton();
            this.theStatusStrip.SuspendLayout();
            this.theMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.theSplitContainer)).BeginInit();
            this.theSplitContainer.Panel1.SuspendLayout();
            this.theSplitContainer.Panel2.SuspendLayout();
            this.theSplitContainer.SuspendLayout();
            this.theToolsStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // theConfigTree
            // 
            this.theConfigTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.theConfigTree.ImageIndex = 0;
            this.theConfigTree.ImageList = this.theImageList;
            this.theConfigTree.Location = new System.Drawing.Point(0, 4);
            this.theConfigTree.Margin = new System.Windows.Forms.Padding(4);
            this.theConfigTree.Name = "theConfigTree";
            this.theConfigTree.SelectedImageIndex = 0;
            this.theConfigTree.ShowNodeToolTips = true;
            this.theConfigTree.Size = new System.Drawing.Size(199, 451);
            this.theConfigTree.TabIndex = 0;
            this.theConfigTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.theConfigTree_AfterSelect);
            // 
            // theImageList
            // 
            this.theImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("theImageList.ImageStream")));
            this.theImageList.TransparentColor = System.Drawing.Color.Magenta;
            this.theImageList.Images.SetKeyName(0, "cd.bmp");
            this.theImageList.Images.SetKeyName(1, "drive.bmp");
            this.theImageList.Images.SetKeyName(2, "Control_Timer.bmp");
            this.theImageList.Images.SetKeyName(3, "database_read-only.bmp");
            this.theImageList.Images.SetKeyName(4, "gear_1.bmp");
            this.theImageList.Images.SetKeyName(5, "gear_2.bmp");
            this.theImageList.Images.SetKeyName(6, "gear_3.bmp");
            this.theImageList.Images.SetKeyName(7, "motherboard.png");
            this.theImageList.Images.SetKeyName(8, "monitor.png");
            this.theImageList.Images.SetKeyName(9, "server.png");
            this.theImageList.Images.SetKeyName(10, "flash_disk.png");
            this.theImageList.Images.SetKeyName(11, "hard_disk.png");
            this.theImageList.Images.SetKeyName(12, "mouse.png");
            this.theImageList.Images.SetKeyName(13, "print.png");
            this.theImageList.Images.SetKeyName(14, "web_camera.png");
            this.theImageList.Images.SetKeyName(15, "Hard Disk_16x16.png");
            this.theImageList.Images.SetKeyName(16, "Compact Disk_16x16.png");
            this.theImageList.Images.SetKeyName(17, "Settings_16x16.png");
            this.theImageList.Images.SetKeyName(18, "ethernet_card_16.png");
            this.theImageList.Images.SetKeyName(19, "serial.ico");
            this.theImageList.Images.SetKeyName(20, "putty.ico");
            // 
            // theStatusStrip
            // 
            this.theStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.theStatusLabel});
            this.theStatusStrip.Location = new System.Drawing.Point(0, 528);
            this.theStatusStrip.Name = "theStatusStrip";
            this.theStatusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.theStatusStrip.Size = new System.Drawing.Size(781, 22);
            this.theStatusStrip.TabIndex = 1;
            this.theStatusStrip.Text = "Status Strip";
            // 
            // theStatusLabel
            // 
            this.theStatusLabel.Name = "theStatusLabel";
            this.theStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // theMenu
            // 
            this.theMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.theEmulationMenu,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.theMenu.Location = new System.Drawing.Point(0, 0);
            this.theMenu.Name = "theMenu";
            this.theMenu.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.theMenu.Size = new System.Drawing.Size(781, 28);
            this.theMenu.TabIndex = 2;
            this.theMenu.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 24);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.newToolStripMenuItem.Text = "New configuration";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.openToolStripMenuItem.Text = "Open configuration";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.saveToolStripMenuItem.Text = "Save configuration";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.saveAsToolStripMenuItem.Text = "Save configuration as ...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // theEmulationMenu
            // 
            this.theEmulationMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.theStartMenuItem,
            this.theStopMenuItem});
            this.theEmulationMenu.Name = "theEmulationMenu";
            this.theEmulationMenu.Size = new System.Drawing.Size(88, 24);
            this.theEmulationMenu.Text = "Emulation";
            // 
            // theStartMenuItem
            // 
            this.theStartMenuItem.Name = "theStartMenuItem";
            this.theStartMenuItem.Size = new System.Drawing.Size(109, 24);
            this.theStartMenuItem.Text = "Start";
            this.theStartMenuItem.Click += new System.EventHandler(this.theStartMenuItem_Click);
            // 
            // theStopMenuItem
            // 
            this.theStopMenuItem.Name = "theStopMenuItem";
            this.theStopMenuItem.Size = new System.Drawing.Size(109, 24);
            this.theStopMenuItem.Text = "Stop";
            this.theStopMenuItem.Click += new System.EventHandler(this.theStopMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.makeDiskImageToolStripMenuItem,
            this.theVMViewConfigMenuItem,
            this.theVMLogMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(57, 24);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // makeDiskImageToolStripMenuItem
            // 
            this.makeDiskImageToolStripMenuItem.Name = "makeDiskImageToolStripMenuItem";
            this.makeDiskImageToolStripMenuItem.Size = new System.Drawing.Size(250, 24);
            this.makeDiskImageToolStripMenuItem.Text = "Make disk image ...";
            this.makeDiskImageToolStripMenuItem.Click += new System.EventHandler(this.makeDiskImageToolStripMenuItem_Click);
            // 
            // theVMViewConfigMenuItem
            // 
            this.theVMViewConfigMenuItem.Name = "theVMViewConfigMenuItem";
            this.theVMViewConfigMenuItem.Size = new System.Drawing.Size(250, 24);
            this.theVMViewConfigMenuItem.Text = "View configuration as text";
            this.theVMViewConfigMenuItem.Click += new System.EventHandler(this.theVMViewConfigMenuItem_Click);
            // 
            // theVMLogMenuItem
            // 
            this.theVMLogMenuItem.Name = "theVMLogMenuItem";
            this.theVMLogMenuItem.Size = new System.Drawing.Size(250, 24);
            this.theVMLogMenuItem.Text = "VM Log";
            this.theVMLogMenuItem.Click += new System.EventHandler(this.theVMLogMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.licenseToolStripMenuItem,
            this.onlineDocumentationToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(228, 24);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new System.Drawing.Size(228, 24);
            this.licenseToolStripMenuItem.Text = "License";
            this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // onlineDocumentationToolStripMenuItem
            // 
            this.onlineDocumentationToolStripMenuItem.Name = "onlineDocumentationToolStripMenuItem";
            this.onlineDocumentationToolStripMenuItem.Size = new System.Drawing.Size(228, 24);
            this.onlineDocumentationToolStripMenuItem.Text = "Online Documentation";
            this.onlineDocumentationToolStripMenuItem.Click += new System.EventHandler(this.onlineDocumentationToolStripMenuItem_Click);
            // 
            // theSplitContainer
            // 
            this.theSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.theSplitContainer.Location = new System.Drawing.Point(0, 64);
            this.theSplitContainer.Margin = new System.Windows.Forms.Padding(4);
            this.theSplitContainer.Name = "theSplitContainer";
            // 
            // theSplitContainer.Panel1
            // 
            this.theSplitContainer.Panel1.Controls.Add(this.theConfigTree);
            // 
            // theSplitContainer.Panel2
            // 
            this.theSplitContainer.Panel2.Controls.Add(this.thePropertyGrid);
            this.theSplitContainer.Size = new System.Drawing.Size(781, 455);
            this.theSplitContainer.SplitterDistance = 205;
            this.theSplitContainer.TabIndex = 4;
            // 
            // thePropertyGrid
            // 
            this.thePropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.thePropertyGrid.Location = new System.Drawing.Point(5, 4);
            this.thePropertyGrid.Margin = new System.Windows.Forms.Padding(4);
            this.thePropertyGrid.Name = "thePropertyGrid";
            this.thePropertyGrid.Size = new System.Drawing.Size(563, 451);
            this.thePropertyGrid.TabIndex = 0;
            // 
            // theOpenConfigDialog
            // 
            this.theOpenConfigDialog.DefaultExt = "emu";
            this.theOpenConfigDialog.Filter = "Emulator configuration files|*.emu|All files|*.*";
            // 
            // theSaveConfigDialog
            // 
            this.theSaveConfigDialog.DefaultExt = "emu";
            this.theSaveConfigDialog.Filter = "Emulator configuration files|*.emu|All files|*.*";
            // 
            // theToolsStrip
            // 
            this.theToolsStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.theToolsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.theToolNewConfig,
            this.theToolOpenConfig,
            this.theToolSaveConfig,
            this.toolStripSeparator1,
            this.theToolStart,
            this.theToolStop,
            this.toolStripSeparator2,
            this.theToolHelp});
            this.theToolsStrip.Location = new System.Drawing.Point(0, 28);
            this.theToolsStrip.Name = "theToolsStrip";
            this.theToolsStrip.Size = new System.Drawing.Size(781, 25);
            this.theToolsStrip.TabIndex = 5;
            this.theToolsStrip.Text = "toolStrip1";
            // 
            // theToolNewConfig
            // 
            this.theToolNewConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.theToolNewConfig.Image = ((System.Drawing.Image)(resources.GetObject("theToolNewConfig.Image")));
            this.theToolNewConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.theToolNewConfig.Name = "theToolNewConfig";
            this.theToolNewConfig.Size = new System.Drawing.Size(23, 22);
            this.theToolNewConfig.Text = "&New Configuration";
            this.theToolNewConfig.Click += new System.EventHandler(this.theToolNewConfig_Click);
            // 
            // theToolOpenConfig
            // 
            this.theToolOpenConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.theToolOpenConfig.Image = ((System.Drawing.Image)(resources.GetObject("theToolOpenConfig.Image")));
            this.theToolOpenConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.theToolOpenConfig.Name = "theToolOpenConfig";
            this.theToolOpenConfig.Size = new System.Drawing.Size(23, 22);
            this.theToolOpenConfig.Text = "&Open Configuration";
            this.theToolOpenConfig.Click += new System.EventHandler(this.theToolOpenConfig_Click);
            // 
            // theToolSaveConfig
            // 
            this.theToolSaveConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.theToolSaveConfig.Image = ((System.Drawing.Image)(resources.GetObject("theToolSaveConfig.Image")));
            this.theToolSaveConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.theToolSaveConfig.Name = "theToolSaveConfig";
            this.theToolSaveConfig.Size = new System.Drawing.Size(23, 22);
            this.theToolSaveConfig.Text = "&Save Configuration";
            this.theToolSaveConfig.Click += new System.EventHandler(this.theToolSaveConfig_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // theToolStart
            // 
            this.theToolStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.theToolStart.Image = ((System.Drawing.Image)(resources.GetObject("theToolStart.Image")));
            this.theToolStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.theToolStart.Name = "theToolStart";
            this.theToolStart.Size = new System.Drawing.Size(23, 22);
            this.theToolStart.Text = "Start emulation";
            this.theToolStart.Click += new System.EventHandler(this.theToolStart_Click);
            // 
            // theToolStop
            // 
            this.theToolStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.theToolStop.Image = ((System.Drawing.Image)(resources.GetObject("theToolStop.Image")));
            this.theToolStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.theToolStop.Name = "theToolStop";
            this.theToolStop.Size = new System.Drawing.Size(23, 22);
            this.theToolStop.Text = "Stop emulation";
            this.theToolStop.Click += new System.EventHandler(this.theToolStop_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // theToolHelp
            // 
            this.theToolHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.theToolHelp.Image = ((System.Drawing.Image)(resources.GetObject("theToolHelp.Image")));
            this.theToolHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.theToolHelp.Name = "theToolHelp";
            this.theToolHelp.Size = new System.Drawing.Size(23, 22);
            this.theToolHelp.Text = "He&lp";
            this.theToolHelp.Click += new System.EventHandler(this.theToolHelp_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(781, 550);
            this.Controls.Add(this.theToolsStrip);
            this.Controls.Add(this.theSplitContainer);
            this.Controls.Add(this.theStatusStrip);
            this.Controls.Add(this.theMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.theMenu;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(414, 476);
            this.Name = "MainForm";
            this.Text = "AlphaVM Launcher";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.theStatusStrip.ResumeLayout(false);
            this.theStatusStrip.PerformLayout();
            this.theMenu.ResumeLayout(false);
            this.theMenu.PerformLayout();
            this.theSplitContainer.Panel1.ResumeLayout(false);
            this.theSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.theSplitContainer)).EndInit();
            this.theSplitContainer.ResumeLayout(false);
            this.theToolsStrip.ResumeLayout(false);
            this.theToolsStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView theConfigTree;
        private System.Windows.Forms.StatusStrip theStatusStrip;
        private System.Windows.Forms.MenuStrip theMenu;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem theEmulationMenu;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.SplitContainer theSplitContainer;
        private System.Windows.Forms.PropertyGrid thePropertyGrid;
        private System.Windows.Forms.OpenFileDialog theOpenConfigDialog;
        private System.Windows.Forms.SaveFileDialog theSaveConfigDialog;
        private System.Windows.Forms.ToolStripStatusLabel theStatusLabel;
        private System.Windows.Forms.ToolStrip theToolsStrip;
        private System.Windows.Forms.ToolStripButton theToolNewConfig;
        private System.Windows.Forms.ToolStripButton theToolOpenConfig;
        private System.Windows.Forms.ToolStripButton theToolSaveConfig;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton theToolHelp;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton theToolStart;
        private System.Windows.Forms.ToolStripButton theToolStop;
        private System.Windows.Forms.ToolStripMenuItem theStartMenuItem;
        private System.Windows.Forms.ToolStripMenuItem theStopMenuItem;
        private System.Windows.Forms.ImageList theImageList;
        private System.Windows.Forms.ToolStripMenuItem makeDiskImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem licenseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onlineDocumentationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem theVMViewConfigMenuItem;
        private System.Windows.Forms.ToolStripMenuItem theVMLogMenuItem;
    }
}
