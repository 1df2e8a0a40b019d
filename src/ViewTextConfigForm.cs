using System;
using System.IO;
using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Shows a configuration file's text read-only; an empty name or an unreadable file shows an
    /// empty text.
    /// </summary>
    class ViewTextConfigForm : Form
    {
        TextBox theTextBox = new TextBox();

        public ViewTextConfigForm(string file)
        {
            theTextBox.Multiline = true;
            theTextBox.ReadOnly = true;
            theTextBox.ScrollBars = ScrollBars.Both;
            theTextBox.Dock = DockStyle.Fill;
            try
            {
                theTextBox.Text = File.ReadAllText(file);
            }
            catch (Exception)
            {
                theTextBox.Text = "";
            }
            Controls.Add(theTextBox);
            ClientSize = new System.Drawing.Size(600, 500);
            Text = "Configuration " + file;
        }
    }
}
