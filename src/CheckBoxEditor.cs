using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Paints a bool value as a check box in the grid.
    /// </summary>
    class CheckBoxEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            ButtonState state = (e.Value is bool && (bool)e.Value) ? ButtonState.Checked : ButtonState.Normal;
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, state | ButtonState.Flat);
        }
    }
}
