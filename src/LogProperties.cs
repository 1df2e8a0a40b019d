/*
 * Holds the virtual machine's log file path and append flag, with component-model attributes that
 * group, describe and edit them when shown in a property editor.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace EmuLaunch
{
	internal class LogProperties
	{
		/// <summary>
		/// Shared by the field's initial value and the DefaultValue attribute so both agree.
		/// </summary>
		private const string DefaultLogFile = "vm.log";
	    private string theFile = DefaultLogFile;
	    
	    private bool theAppendMode = false;

	    /// <summary>
	    /// The last four attributes hand editing to FileNameEditor with a dialog title, a file
	    /// filter and save mode.
	    /// </summary>
	    [Category("Logging")]
	    [DisplayName("File")]
	    [DefaultValue(DefaultLogFile)]
	    [Description("Virtual machine log file.")]
	    [FileNameEditor.TitleAttribute("Select the log file")]
			[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
			[FileNameEditor.FilterAttribute("Log File|*.log|All Files|*.*")]
			[FileNameEditor.ModeAttribute(FileNameEditor.Mode.SaveFile)]
	    public string File
	    {
	      get
	      {
	        return theFile;
	      }
	      set
	      {
	        theFile = value;
	      }
	    }
	    
	    [Category("Logging")]
	    [DefaultValue(false)]
	    [Description("Indicates whether to append log file on the next VM start.")]
	    public bool Append
	    {
	    	get
	    	{
	    		return theAppendMode;
	    	}
	    	set
	    	{
	    		theAppendMode = value;
	    	}
	    }

	}
}
