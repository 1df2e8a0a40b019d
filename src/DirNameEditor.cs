using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Grid editor that picks a folder; returns the chosen folder, or the old value when the
    /// dialog is cancelled.
    /// </summary>
    class DirNameEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = value as string;
                if (dialog.ShowDialog() == DialogResult.OK)
                    return dialog.SelectedPath;
            }
            return value;
        }
    }
}
