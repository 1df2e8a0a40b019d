/*
 * Shows a VM error: the caller sets ErrorText, ConfigFile and LogFile, then displays the form. On
 * the Shown event the form reads both files whole into read-only boxes, so the paths must be set
 * before it is displayed. InitializeComponent builds the layout and wires the Shown and Close
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EmuLaunch {
    public class ErrorForm : Form {
        private IContainer components = null;
        private PictureBox theErrorImage;
        private TextBox theConfigFileBox;
        private TextBox theLogFileBox;
        private Label theConfigFileLabel;
        private Label theLogFileLabel;
        private Button theCloseButton;
        private TextBox theErrorTextBox;

        public ErrorForm() {
            InitializeComponent();
            theErrorImage.Image = SystemIcons.Error.ToBitmap();
        }

        public string ErrorText {
            get { return theErrorTextBox.Text; }
            set { theErrorTextBox.Text = value; }
        }

        public string ConfigFile;
        public string LogFile;

        /// <summary>
        /// Any exception, such as a null path or a missing file, yields empty text, so the dialog
        /// still opens.
        /// </summary>
        private string GetFileText(string file) {
            try {
                using (StreamReader sr = new StreamReader(file)) {
                    string r = sr.ReadToEnd();
                    return r;
                }
            } catch (Exception) {
                return "";
            }
        }
        /// <summary>
        /// Shown fires on the first display, so path changes made after that are not reloaded.
        /// </summary>
        private void ErrorForm_Shown(object sender, EventArgs e) {
            theConfigFileBox.Text = GetFileText(ConfigFile);
            theLogFileBox.Text = GetFileText(LogFile);
        }

        private void theCloseButton_Click(object sender, EventArgs e) {
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ErrorForm));
            this.theErrorImage = new PictureBox();
            this.theConfigFileBox = new TextBox();
            this.theLogFileBox = new TextBox();
            this.theConfigFileLabel = new Label();
            this.theLogFileLabel = new Label();
            this.theCloseButton = new Button();
            this.theErrorTextBox = new TextBox();
            ((ISupportInitialize)(this.theErrorImage)).BeginInit();
            this.SuspendLayout();
            //
            // theErrorImage
            //
            this.theErrorImage.Location = new Point(26, 32);
            this.theErrorImage.Name = "theErrorImage";
            this.theErrorImage.Size = new Size(32, 32);
            this.theErrorImage.TabIndex = 0;
            this.theErrorImage.TabStop = false;
            //
            // theConfigFileBox
            //
            this.theConfigFileBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.theConfigFileBox.Location = new Point(2, 122);
            this.theConfigFileBox.Multiline = true;
            this.theConfigFileBox.Name = "theConfigFileBox";
            this.theConfigFileBox.ReadOnly = true;
            this.theConfigFileBox.ScrollBars = ScrollBars.Vertical;
            this.theConfigFileBox.Size = new Size(433, 100);
            this.theConfigFileBox.TabIndex = 4;
            //
            // theLogFileBox
            //
            this.theLogFileBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.theLogFileBox.Location = new Point(2, 270);
            this.theLogFileBox.Multiline = true;
            this.theLogFileBox.Name = "theLogFileBox";
            this.theLogFileBox.ReadOnly = true;
            this.theLogFileBox.ScrollBars = ScrollBars.Vertical;
            this.theLogFileBox.Size = new Size(433, 77);
            this.theLogFileBox.TabIndex = 5;
            //
            // theConfigFileLabel
            //
            this.theConfigFileLabel.AutoSize = true;
            this.theConfigFileLabel.Location = new Point(12, 89);
            this.theConfigFileLabel.Name = "theConfigFileLabel";
            this.theConfigFileLabel.Size = new Size(136, 17);
            this.theConfigFileLabel.TabIndex = 6;
            this.theConfigFileLabel.Text = "VM configuration file";
            //
            // theLogFileLabel
            //
            this.theLogFileLabel.AutoSize = true;
            this.theLogFileLabel.Location = new Point(12, 239);
            this.theLogFileLabel.Name = "theLogFileLabel";
            this.theLogFileLabel.Size = new Size(73, 17);
            this.theLogFileLabel.TabIndex = 7;
            this.theLogFileLabel.Text = "VM log file";
            //
            // theCloseButton
            //
            this.theCloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.theCloseButton.Location = new Point(180, 357);
            this.theCloseButton.Name = "theCloseButton";
            this.theCloseButton.Size = new Size(75, 35);
            this.theCloseButton.TabIndex = 8;
            this.theCloseButton.Text = "Close";
            this.theCloseButton.UseVisualStyleBackColor = true;
            this.theCloseButton.Click += new EventHandler(this.theCloseButton_Click);
            //
            // theErrorTextBox
            //
            this.theErrorTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.theErrorTextBox.Location = new Point(85, 22);
            this.theErrorTextBox.Multiline = true;
            this.theErrorTextBox.Name = "theErrorTextBox";
            this.theErrorTextBox.ReadOnly = true;
            this.theErrorTextBox.Size = new Size(340, 48);
            this.theErrorTextBox.TabIndex = 9;
            //
            // ErrorForm
            //
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(437, 400);
            this.Controls.Add(this.theErrorTextBox);
            this.Controls.Add(this.theCloseButton);
            this.Controls.Add(this.theLogFileLabel);
            this.Controls.Add(this.theConfigFileLabel);
            this.Controls.Add(this.theLogFileBox);
            this.Controls.Add(this.theConfigFileBox);
            this.Controls.Add(this.theErrorImage);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ErrorForm";
            this.Text = "VM Error";
            this.Shown += new EventHandler(this.ErrorForm_Shown);
            ((ISupportInitialize)(this.theErrorImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
   }
}
