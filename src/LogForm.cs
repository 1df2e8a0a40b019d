using System;
using System.IO;
using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Shows the text of the emulator log file; NotifyAboutRefresh may be called from any thread
    /// and rereads the file on the UI thread.
    /// </summary>
    class LogForm : Form
    {
        TextBox theTextBox = new TextBox();
        string theLogFile = "";

        public LogForm()
        {
            theTextBox.Multiline = true;
            theTextBox.ReadOnly = true;
            theTextBox.ScrollBars = ScrollBars.Both;
            theTextBox.Dock = DockStyle.Fill;
            Controls.Add(theTextBox);
            ClientSize = new System.Drawing.Size(600, 400);
            Text = "VM Log";
        }

        public string LogFile
        {
            get { return theLogFile; }
            set
            {
                theLogFile = value;
                NotifyAboutRefresh();
            }
        }

        public void NotifyAboutRefresh()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshText));
                return;
            }
            RefreshText();
        }

        void RefreshText()
        {
            try
            {
                // The emulator still writes the file, so it is opened with shared access.
                using (FileStream stream = new FileStream(theLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(stream))
                {
                    theTextBox.Text = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                theTextBox.Text = "";
            }
        }
    }
}
