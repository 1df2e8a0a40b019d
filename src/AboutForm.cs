/*
 * Builds a fixed-size dialog whose only control is a label filling it, centred, with the product
 * name and version read from the application's assembly information.
 */
using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Small window with the application's name and version.
    /// </summary>
    class AboutForm : Form
    {
        public AboutForm()
        {
            Label label = new Label();
            label.Text = Application.ProductName + "\nVersion " + Application.ProductVersion;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.Dock = DockStyle.Fill;
            Controls.Add(label);
            // ClientSize excludes the border and caption, so the label gets the whole 260 by 100
            // area.
            ClientSize = new System.Drawing.Size(260, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            Text = "About " + Application.ProductName;
        }
    }
}
