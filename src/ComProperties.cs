/*
 * Holds the settings for a TCP/IP listener port and for launching a terminal emulator, as
 * attributed properties for a property grid. Each property is a plain get/set over a private field
 * with no validation. Each field's initializer matches its DefaultValue attribute, so an untouched
 * value shows as the default.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace EmuLaunch
{
	class ComProperties
	{
		public ComProperties()
		{}

		/// <summary>
		/// The DefaultValue below casts 20000 to ushort because the attribute compares values with
		/// Equals, and a boxed int never equals a boxed ushort. Without the cast the grid would
		/// treat 20000 as a changed value.
		/// </summary>
		ushort thePort = 20000;
        [Category("COM/TTY")]
        [DefaultValue((object)(ushort)20000)]
        [Description("The TCP/IP port used to listen for a terminal emulator")]
        [DisplayName("Port")]
        public ushort Port
        {
            get { return (thePort); }
            set { thePort = value; }
        }

	bool theLaunch = true;
        [Category("Terminal Emulator")]
        [DefaultValue(true)]
        [Description("The flag indicates whether to launch terminal emulator authomatically")]
        [DisplayName("Launch")]
        public bool Launch
        {
            get { return (theLaunch); }
            set { theLaunch = value; }
        }

	/// <summary>
	/// Starts as an empty string rather than null, so it equals DefaultValue("") from the start.
	/// Any path string is stored unchecked.
	/// </summary>
	String theExecutable = "";

        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [FileNameEditor.Filter("Executable|*.exe|All Files|*.*")]
        [FileNameEditor.Title("Select a terminal emulator")]
        [DefaultValue("")]
        [Description("The terminal emulator process to start; for instance, PUTTY")]
        [DisplayName("Executable")]
        [Category("Terminal Emulator")]
        public String Executable
        {
            get
            {
                return (theExecutable);
            }
            set
            {
                theExecutable = value;
            }
        }

	String theArguments = "";
        [DefaultValue("")]
        [Description("Arguments passed to the terminal emulator process.")]
        [DisplayName("Arguments")]
        [Category("Terminal Emulator")]
        public String Arguments
        {
            get
            {
                return (theArguments);
            }
            set
            {
                theArguments = value;
            }
        }

	bool theShowLogo = true;
        [Category("Terminal Emulator")]
        [Description("Indicates whether the virtual machine prints logo on the serial line when the temrinal emulator is connected")]
        [DefaultValue(true)]
        public bool ShowLogo
        {
            get
            {
                return (theShowLogo);
            }
            set
            {
                theShowLogo = value;
            }
        }
	}
}
