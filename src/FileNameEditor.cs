/*
 * Lets a property grid edit a string property through a common file dialog. GetEditStyle asks the
 * grid for a modal button, and EditValue reads the nested attributes off the edited property's
 * descriptor. It builds a SaveFileDialog only when ModeAttribute says SaveFile and an
 * OpenFileDialog otherwise, copies any title, filter and overwrite flag onto it, and preloads the
 * current value as the file name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace EmuLaunch
{
    /// <summary>
    /// Grid editor that picks a file name in an open or save file dialog; the dialog's title,
    /// filter, mode and overwrite prompt come from the attributes of the edited property.
    /// </summary>
    class FileNameEditor : UITypeEditor
    {
        /// <summary>
        /// Mode matters only on a property that carries ModeAttribute; without the attribute
        /// EditValue opens files.
        /// </summary>
        public enum Mode { OpenFile, SaveFile }

        [AttributeUsage(AttributeTargets.Property)]
        public class TitleAttribute : Attribute
        {
            public string Title;
            public TitleAttribute(string title) { Title = title; }
        }

        [AttributeUsage(AttributeTargets.Property)]
        public class FilterAttribute : Attribute
        {
            public string Filter;
            public FilterAttribute(string filter) { Filter = filter; }
        }

        [AttributeUsage(AttributeTargets.Property)]
        public class ModeAttribute : Attribute
        {
            public Mode Mode;
            public ModeAttribute(Mode mode) { Mode = mode; }
        }

        [AttributeUsage(AttributeTargets.Property)]
        public class OverwritePromptAttribute : Attribute
        {
            public bool Prompt;
            public OverwritePromptAttribute(bool prompt) { Prompt = prompt; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns the chosen file name, or the old value when the dialog is cancelled.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The attributes come from the context, so EditValue needs a context whose
            // PropertyDescriptor is set.
            AttributeCollection attributes = context.PropertyDescriptor.Attributes;
            ModeAttribute mode = (ModeAttribute)attributes[typeof(ModeAttribute)];
            FileDialog dialog;
            if (mode != null && mode.Mode == Mode.SaveFile)
            {
                SaveFileDialog save = new SaveFileDialog();
                OverwritePromptAttribute prompt = (OverwritePromptAttribute)attributes[typeof(OverwritePromptAttribute)];
                // Without the attribute the dialog keeps its own default for OverwritePrompt.
                if (prompt != null)
                    save.OverwritePrompt = prompt.Prompt;
                dialog = save;
            }
            else
            {
                dialog = new OpenFileDialog();
            }

            TitleAttribute title = (TitleAttribute)attributes[typeof(TitleAttribute)];
            if (title != null)
                dialog.Title = title.Title;
            FilterAttribute filter = (FilterAttribute)attributes[typeof(FilterAttribute)];
            if (filter != null)
                dialog.Filter = filter.Filter;
            // The as cast gives null rather than an exception when the value is not a string.
            dialog.FileName = value as string;

            // Disposes whichever dialog kind was built once ShowDialog returns.
            using (dialog)
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    return dialog.FileName;
            }
            // On Cancel the old value is handed back, so the property keeps what it had.
            return value;
        }
    }
}
