using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Shows the licence properties in a property grid, after asking the licence server for them.
    /// </summary>
    class LicenseForm : Form
    {
        PropertyGrid thePropertyGrid = new PropertyGrid();

        public LicenseForm()
        {
            LicenseProperties prop = new LicenseProperties(new SystemInfo());
            prop.Update();
            thePropertyGrid.SelectedObject = prop;
            thePropertyGrid.Dock = DockStyle.Fill;
            Controls.Add(thePropertyGrid);
            ClientSize = new System.Drawing.Size(400, 500);
            Text = "License";
        }
    }
}
