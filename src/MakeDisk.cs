/*
 * Lets the user pick a disk model, file name and sparse option in a property grid, then writes a
 * zero-filled image of that model's byte size on a worker thread. A click on Create checks for
 * overwrite, sets the progress range to the model's block count and starts Worker, which calls
 * CreateImage. CreateImage sends progress, status and the re-enabling of Create back to the UI
 * thread through Invoke, and deletes the file if the write fails or is aborted. Close aborts a
 * running worker and waits for it before the form closes. The nested Properties class holds the
 * model table that the grid reads from.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace EmuLaunch
{
    public class MakeDisk : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar theProgressBar;
        private System.Windows.Forms.Button theOkButton;
        private System.Windows.Forms.Button theCancelButton;
        private System.Windows.Forms.PropertyGrid thePropertyGrid;
        private System.Windows.Forms.StatusStrip theStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel theStatusLabel;
        /// <summary>
        /// Worker thread of the current or last creation; it is null when none has been started.
        /// </summary>
        private Thread theThread;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MakeDisk));
            this.theProgressBar = new System.Windows.Forms.ProgressBar();
            this.theOkButton = new System.Windows.Forms.Button();
            this.theCancelButton = new System.Windows.Forms.Button();
            this.thePropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.theStatusStrip = new System.Windows.Forms.StatusStrip();
            this.theStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.theStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // theProgressBar
            // 
            this.theProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.theProgressBar.Location = new System.Drawing.Point(12, 317);
            this.theProgressBar.Name = "theProgressBar";
            this.theProgressBar.Size = new System.Drawing.Size(260, 16);
            this.theProgressBar.TabIndex = 0;
            // 
            // theOkButton
            // 
            this.theOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.theOkButton.Location = new System.Drawing.Point(12, 339);
            this.theOkButton.Name = "theOkButton";
            this.theOkButton.Size = new System.Drawing.Size(75, 23);
            this.theOkButton.TabIndex = 2;
            this.theOkButton.Text = "Create";
            this.theOkButton.UseVisualStyleBackColor = true;
            this.theOkButton.Click += new System.EventHandler(this.theOkButton_Click);
            // 
            // theCancelButton
            // 
            this.theCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.theCancelButton.Location = new System.Drawing.Point(197, 339);
            this.theCancelButton.Name = "theCancelButton";
            this.theCancelButton.Size = new System.Drawing.Size(75, 23);
            this.theCancelButton.TabIndex = 3;
            this.theCancelButton.Text = "Close";
            this.theCancelButton.UseVisualStyleBackColor = true;
            this.theCancelButton.Click += new System.EventHandler(this.theCancelButton_Click);
            // 
            // thePropertyGrid
            // 
            this.thePropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.thePropertyGrid.Location = new System.Drawing.Point(12, 11);
            this.thePropertyGrid.Name = "thePropertyGrid";
            this.thePropertyGrid.Size = new System.Drawing.Size(260, 288);
            this.thePropertyGrid.TabIndex = 7;
            this.thePropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.thePropertyGrid_PropertyValueChanged);
            // 
            // theStatusStrip
            // 
            this.theStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.theStatusLabel});
            this.theStatusStrip.Location = new System.Drawing.Point(0, 376);
            this.theStatusStrip.Name = "theStatusStrip";
            this.theStatusStrip.Size = new System.Drawing.Size(284, 22);
            this.theStatusStrip.TabIndex = 8;
            this.theStatusStrip.Text = "theStatusStrip";
            // 
            // theStatusLabel
            // 
            this.theStatusLabel.Name = "theStatusLabel";
            this.theStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // MakeDisk
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 398);
            this.Controls.Add(this.theStatusStrip);
            this.Controls.Add(this.thePropertyGrid);
            this.Controls.Add(this.theCancelButton);
            this.Controls.Add(this.theOkButton);
            this.Controls.Add(this.theProgressBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MakeDisk";
            this.Text = "MakeDisk";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MakeDisk_FormClosing);
            this.theStatusStrip.ResumeLayout(false);
            this.theStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Object shown in the property grid; CreateImage reads the chosen file, model and sparse
        /// flag from it.
        /// </summary>
        private Properties theProperties = new Properties();

        public MakeDisk()
        {
            InitializeComponent();
            thePropertyGrid.SelectedObject = theProperties;
        }

        private void theOkButton_Click(object sender, EventArgs e)
        {
            theProgressBar.Value = 0;
            if (File.Exists(theProperties.Image))
            {
                DialogResult res = MessageBox.Show("Disk image already exists. Do you want to overwrite it?", "Create disk image", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.No)
                {
                    SetStatusText("Creation cancelled");
                    return;
                }
            }

            theOkButton.Enabled = false;
            theProgressBar.Step = 1;
            theProgressBar.Minimum = 0;
            // The range 0..NumBlocks-1 matches the block numbers CreateImage reports; the largest
            // model, 17755614 blocks, still fits in an int.
            theProgressBar.Maximum = (int)theProperties.NumBlocks - 1;
            SetStatusText("Creating image");

            // Create stays disabled while a worker runs, so a previous thread has reached its end
            // here, and Join only waits for it to exit.
            if (theThread != null)
            {
                theThread.Join();
                theThread = null;
            }

            theThread = new Thread(Worker);
            theThread.Start();
        }

        private void theCancelButton_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only while an image is being written; otherwise the form just
            // closes.
            if (theThread != null && theThread.IsAlive)
            {
                DialogResult res = MessageBox.Show("The disk is being created. Are you sure you want to quit.", "Cancel disk creation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (res == DialogResult.No)
                    return;

                SetStatusText("Canceled");
            }

            Close();
        }

        /// <summary>
        /// Every close, by Close or the title bar, aborts a running worker and waits for it.
        /// </summary>
        private void MakeDisk_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (theThread != null && theThread.IsAlive)
            {
                // Abort raises ThreadAbortException inside CreateImage, whose handler closes and
                // deletes the partial file; Join waits for that cleanup before the form closes.
                theThread.Abort();
                theThread.Join();
            }
        }

        private void Worker()
        {
            CreateImage();
        }

        private void DeleteImage(string file)
        {
            File.Delete(file);
        }

        /// <summary>
        /// SetProgress, SetStatusText and EnableCreateButton touch controls, so the worker reaches
        /// them only through Invoke and the matching delegates below.
        /// </summary>
        private void SetProgress(ulong block)
        {
            theProgressBar.Value = (int)block;
        }

        private void SetStatusText(string text)
        {
            theStatusLabel.Text = text;
        }

        private void EnableCreateButton()
        {
            theOkButton.Enabled = true;
        }

        delegate void SetProgressDelegate(ulong block);
        delegate void SetStatusTextDelegate(string text);
        delegate void VoidDelegate();

        /// <summary>
        /// Runs on the worker thread, so each control update goes through Invoke onto the UI
        /// thread.
        /// </summary>
        private void CreateImage()
        {
            SetProgressDelegate d = new SetProgressDelegate(SetProgress);
            FileStream stream = null;
            try
            {
                // FileMode.Create truncates an existing file; the user has already agreed to
                // overwrite it in theOkButton_Click.
                stream = new FileStream(theProperties.Image, FileMode.Create, FileAccess.Write);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Failed to create the disk image file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Invoke(new VoidDelegate(EnableCreateButton));
                return;
            }

            try
            {
                ulong size = theProperties.BlockSize * theProperties.NumBlocks;
                if (theProperties.Sparse)
                {
                    // Seeking to the last byte and writing one zero sets the file length to the
                    // full size without writing the bytes before it; progress then jumps straight
                    // to the maximum.
                    stream.Seek((long)size - 1, SeekOrigin.Begin);
                    stream.WriteByte(0);
                    theProgressBar.Invoke(d, new object[] { theProperties.NumBlocks - 1 });
                }
                else
                {
                    // The buffer holds 1 MB of zeros and is reused for every write.
                    byte [] buffer = new byte[1024 * 1024];
                    ulong rem = theProperties.Size;
                    ulong block = 0;
                    while (rem != 0)
                    {
                        // Example for rz22: Size is 102432 * 512 = 52,445,184 bytes, which gives
                        // 50 full 1 MB writes and a last write of 16,384 bytes.
                        ulong n = Math.Min(rem, 1024 * 1024);
                        stream.Write(buffer, 0, (int)n);
                        theProgressBar.Invoke(d, new object[] { block });
                        rem -= n;
                        // One MB is 2048 blocks of 512 bytes, so block counts in blocks; for rz22
                        // the reported values run 0, 2048, ..., 102400, all within the bar's
                        // maximum of 102431.
                        block += 2048;
                    }
                }
                stream.Close();
                this.Invoke(new SetStatusTextDelegate(SetStatusText), new object[] {"Created"});
            }
            catch (ThreadAbortException)
            {
                stream.Close();
                DeleteImage(stream.Name);
            }
            catch (Exception ex)
            {
                stream.Close();
                this.Invoke(new SetStatusTextDelegate(SetStatusText), new object[] { "Failed" });
                MessageBox.Show(ex.ToString(), "Failed to create disk image", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DeleteImage(stream.Name);
            }
            this.Invoke(new VoidDelegate(EnableCreateButton));
        }

        /// <summary>
        /// Clears a finished bar so it doesn't show progress for the old settings.
        /// </summary>
        private void thePropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            theProgressBar.Value = 0;
        }

        /// <summary>
        /// Its attributes drive how the property grid shows it: category, label, help text,
        /// read-only state and editor.
        /// </summary>
        public class Properties
        {
            [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [FileNameEditor.OverwritePrompt(false)]
            [Category("Image")]
            [DisplayName("Disk image file")]
            [Description("Filename of the disk image to create")]
            [DefaultValue("disk.dd")]
            [FileNameEditor.Title("Select the disk image to create")]
            [FileNameEditor.Filter("Disk Image File|*.dd|All Files|*.*")]
            [FileNameEditor.Mode(FileNameEditor.Mode.SaveFile)]
            public string Image
            {
                get { return theImage; }
                set { theImage = value; }
            }

            [Category("Image")]
            [DisplayName("Sparse")]
            [Description("Indicates whether the image will created as a sparse file. Sparse files are fatser to create and they may initially take less disk space. However, sparse files can cause unexpected delays and disk full conditions while emulator is running.")]
            [DefaultValue(false)]
            public bool Sparse
            {
                get { return theSparse; }
                set { theSparse = value; }
            }

            [Category("Disk")]
            [DisplayName("Name")]
            [Description("Descriptive disk type name")]
            [TypeConverter(typeof(DiskNameConverter))]
            public string Name
            {
                get { return theName; }
                set { theName = value; }
            }

            [Category("Disk")]
            [DisplayName("Id")]
            [Description("Identifier that identifies disk type")]
            [ReadOnly(true)]
            public string Id
            {
                get { return theDiskNameToInfoMap[Name].Id; }
                // An unknown id is ignored and leaves Name unchanged.
                set { if (theDiskIdToInfoMap.ContainsKey(value)) Name = theDiskIdToInfoMap[value].Name; }
            }

            [Category("Geometry")]
            [DisplayName("Blocks")]
            [Description("Number of disk blocks")]
            [ReadOnly(true)]
            public ulong NumBlocks
            {
                get { return theDiskNameToInfoMap[Name].NumBlocks; }
            }

            [Category("Geometry")]
            [DisplayName("Block size")]
            [Description("Disk block size")]
            [ReadOnly(true)]
            [DefaultValue((object)512ul)]
            public ulong BlockSize
            {
                get { return theDiskNameToInfoMap[Name].BlockSize; }
            }

            [Category("Geometry")]
            [DisplayName("Disk Size MB")]
            [Description("Disk size in Megabytes")]
            [ReadOnly(true)]
            public ulong SizeMB
            {
                // Integer division rounds down; rz22's 52,445,184 bytes show as 50.
                get { return Size / (1024 * 1024); }
            }

            [Category("Geometry")]
            [DisplayName("Disk Size")]
            [Description("Disk size in bytes")]
            [ReadOnly(true)]
            public ulong Size
            {
                get { return BlockSize * NumBlocks; }
            }

            class DiskNameConverter : TypeConverter
            {
                public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
                {
                    return true;
                }

                /// <summary>
                /// Returning true limits the grid to a drop-down list of the known names, so Name
                /// never takes a value the lookups can't find.
                /// </summary>
                public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
                {
                    return true;
                }

                public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
                {
                    // context.Instance is the object the grid edits, so the list is that
                    // instance's own model names, in the order they were added.
                    List<string> diskNames = (context.Instance as Properties).theDiskNames;
                    StandardValuesCollection res = new StandardValuesCollection(diskNames);
                    return res;
                }
            }

            class DiskInfo
            {
                public string Id;
                public string Name;
                public ulong BlockSize;
                public ulong NumBlocks;
            }

            /// <summary>
            /// Both maps point to the same DiskInfo objects, keyed by id and by descriptive name.
            /// </summary>
            Dictionary<string, DiskInfo> theDiskIdToInfoMap = new Dictionary<string, DiskInfo>();
            Dictionary<string, DiskInfo> theDiskNameToInfoMap = new Dictionary<string, DiskInfo>();
            List<string> theDiskNames = new List<string>();
            bool theSparse = false;
            string theImage = "disk.dd";
            /// <summary>
            /// This starts as an id, not a name, so lookups by Name fail until the constructor
            /// assigns Id.
            /// </summary>
            string theName = "rz29b";

            public Properties()
            {
                AddDiskInfo("rz22", "DEC RZ22, Conner CP3500 51 Mb", 512, 102432);
                AddDiskInfo("rz23", "DEC RZ23, Conner CP3500-1 102 Mb", 512, 204864);
                AddDiskInfo("rz23l", "DEC RZ23L, 118M", 512, 104864);
                AddDiskInfo("rz24", "DEC RZ24, Conner CO3200, 3500RPM, 205 Mb", 512, 104864);
                AddDiskInfo("rz24l", "DEC RZ24L, Quantum LPS 240S, 240 Mb", 512, 104864);
                AddDiskInfo("rz25", "DEC RZ25, 400 Mb", 512, 823608);
                AddDiskInfo("rz25b", "DEC RZ25b, 416 Mb", 512, 832436);
                AddDiskInfo("rz26", "DEC RZ26, 1 Gb", 512, 2050860);
                AddDiskInfo("rz26l", "DEC RZ26l, 1 Gb", 512, 2050860);
                AddDiskInfo("rz28d", "DEC RZ28d, 2 Gb", 512, 4110480);
                AddDiskInfo("rz74", "DEC RZ74, 3.5 Gb", 512, 6976375);
                AddDiskInfo("rz29b", "DEC RZ29b, 4 Gb", 512, 8380080);
                AddDiskInfo("rz59", "DEC RZ59, 8.5Gb", 512, 17755614);
                // Must run after the table is filled: the Id setter swaps the id for its
                // descriptive name, giving Name a valid key.
                Id = "rz29b";
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException on a repeated id or name, so every entry
            /// needs a unique id and a unique name.
            /// </summary>
            private void AddDiskInfo(string id, string name, ulong blockSize, ulong numBlocks)
            {
                DiskInfo info = new DiskInfo();
                info.Id = id;
                info.Name = name;
                info.BlockSize = blockSize;
                info.NumBlocks = numBlocks;
                theDiskIdToInfoMap.Add(id, info);
                theDiskNameToInfoMap.Add(name, info);
                theDiskNames.Add(name);
            }
        }
    }
}
