/*
 * Describes how to launch a virtual machine executable and reports facts about that executable by
 * running it. The editable launch and working-set settings are plain fields. The read-only VM
 * Information and Licensing properties all go through GetVMParam, which runs the executable with
 * --print-parameters, caches its name/value lines in a dictionary and serves later reads from that
 * cache. Setting Executable clears the validity flag, so the next lookup runs the newly chosen
 * file; until then no process is started.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace EmuLaunch
{
	internal class LaunchProperties
	{
		public LaunchProperties()
		{}

	private const String DefaultExecutable = "alphavm.exe";

        /// <summary>
        /// Starts as the constant so it equals the DefaultValue attribute on Executable.
        /// File.Exists resolves a relative name against the process's current directory.
        /// </summary>
        String theExecutable = LaunchProperties.DefaultExecutable;
        String theWorkingDirectory = "";

        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
	[FileNameEditor.Filter("Executable|*.exe|All Files|*.*")]
        [FileNameEditor.Title("Select a virtual machine")]
        [Category("Launch")]
        [DefaultValue(LaunchProperties.DefaultExecutable)]
        [DisplayName("Executable")]
        [Description("Virtual machine executable file, which will be used to emulate hardware. You can change this parameter to use an alternative version of the virtual machine.")]
        public String Executable
        {
            get
            {
                return (theExecutable);
            }
            set
            {
                theExecutable = value;
		// Marks the cache stale without reloading it. The chosen file is run only when GetVMParam
		// is next called, for example by a VM Information getter.
		theVMParametersValid = false;
            }
        }

        [Editor(typeof(DirNameEditor), typeof(UITypeEditor))]
        [Category("Launch")]
        [DefaultValue("")]
        [Description("Virtual machine working directory. This directory will be used as a default directory when no directory is specified." +"You can set this directory to some place where you want to store all files relevant to the current configuration." +"If this field is empty, the directory of the configuration file will be used as working directory.")]
        public String WorkingDirectory
        {
            get
            {
                return (theWorkingDirectory);
            }
            set
            {
                theWorkingDirectory = value;
            }
        }

        /// <summary>
        /// Stored as given; this class does not compare it with MaxWorkingSet or apply it to any
        /// process.
        /// </summary>
        uint theMinWorkingSet = 0; // default

        [Category("Working Set")]
        [DefaultValue((object)0u)]
        [Description("Minimal VM process working set size. This is an advanced setting. Do not change it unless you are sure what you are doing. This can affect the whole system pefromance. The default value is zero, which means that the system determines the working set size automatically." +
	"Working set properties can be changed to tune the VM performance in case the system defaults do not work well. " +
	"Working set is the amount of physical memory used by the process, in our case the VM." +
	"Too low working set limits can cause page faults on the VM emulated memory accesses, which can disturb timing of the CPU." +
	"Too high working set limits can create lack of resources for the host system, which can degrade overall performance.")]
        public uint MinWorkingSet
        {
            get
            {
                return theMinWorkingSet;
            }
            set
            {
                theMinWorkingSet = value;
            }
        }

	uint theMaxWorkingSet = 0; // default

        [Category("Working Set")]
        [DefaultValue((object)0u)]
        [Description("Maximal VM process working set size. This is an advanced setting. Do not change it unless you are sure what you are doing. This can affect the whole system pefromance. The default value is zero, which means that the system determines the working set size automatically." +
	"Working set properties can be changed to tune the VM performance in case the system defaults do not work well. " +
	"Working set is the amount of physical memory used by the process, in our case the VM." +
	"Too low working set limits can cause page faults on the VM emulated memory accesses, which can disturb timing of the CPU." +
	"Too high working set limits can create lack of resources for the host system, which can degrade overall performance.")]
        public uint MaxWorkingSet
	{
            get
            {
                return theMaxWorkingSet;
            }
            set
            {
                theMaxWorkingSet = value;
            }
        }

        /// <summary>
        /// Cache of the executable's printed parameters, filled by LoadVMParameters and guarded by
        /// theVMParametersValid.
        /// </summary>
        Dictionary<String, String> theVMParameters = new Dictionary<string, string>();
        bool theVMParametersValid = false;

	/// <summary>
	/// Empties the cache first, so a missing file or a failed run leaves no values from a previous
	/// executable. Any exception is traced and swallowed, and lines read before the failure stay in
	/// the cache.
	/// </summary>
	void LoadVMParameters()
	{
		theVMParameters.Clear();

		// A missing file returns with an empty cache. GetVMParam still marks it valid, so every
		// lookup yields "" until Executable is set again.
		if(!File.Exists(theExecutable))
		{
			return;
		}

		try
		{
			/* run the executable to get its parameters, as a list of pairs <name> <value> */
			Process p = new Process();
			p.StartInfo.FileName = Executable;
			p.StartInfo.Arguments = "--print-parameters ";
			// RedirectStandardOutput requires UseShellExecute to be false. CreateNoWindow keeps a
			// console window from appearing.
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.CreateNoWindow = true;
			p.Start();
                
			StreamReader r = p.StandardOutput;
			// Reads until ReadLine returns null, which happens once the process closes its output.
			while (true)
			{
				String s = r.ReadLine();
				if(s== null) 
				{
					break;
				}

				// Splits at the first space only, so "version 2.1 beta" gives the name "version"
				// and the value "2.1 beta". A line with no space becomes a name with an empty
				// value, and a repeated name overwrites the earlier value.
				int i = s.IndexOf(' ');
				String name;
				String value;
				if(i == -1)
				{
					name = s;
					value = "";
				}
				else
				{
					name = s.Substring(0, i);
					value = s.Substring(i+1);
				}
					
				theVMParameters[name] = value;
				Trace.WriteLine(String.Format("read parameter {0}: {1}", name, value));
			}
			p.Close();
		}
		catch(Exception x)
		{
			Trace.WriteLine(String.Format("failed to read parameters: {0}", x));
		}
	}


	/// <summary>
	/// Loads at most once per Executable value, because the flag is set even when loading found
	/// nothing, so a failed run is not retried on each read. Unknown names return an empty string,
	/// never null.
	/// </summary>
	public String GetVMParam(String name)
	{
		if(!theVMParametersValid)
		{
			LoadVMParameters();
			theVMParametersValid = true;
		}

		if(theVMParameters.ContainsKey(name))
		{
			return theVMParameters[name];
		}
		else
		{
			return "";
		}
	}

        [ReadOnly(true)]
        [Category("VM Information")]
        [Description("Virtual machine product specification.")]
        public String Product
        {
            get {
		    return GetVMParam("product");
	    }
        }

        [ReadOnly(true)]
        [Category("VM Information")]
        [Description("Virtual machine version.")]
        public String Version
        {
            get { 
		    return GetVMParam("version");
	    }
        }

        [ReadOnly(true)]
        [Category("VM Information")]
	[DisplayName("Build Date")]
        [Description("Virtual machine build date and time.")]
        public String BuildDate
        {
            get { 
		    return GetVMParam("build-date");
	    }
        }
        [ReadOnly(true)]
        [Category("VM Information")]
        [Description("Virtual machine build date and time.")]
        [DisplayName("Build Time")]
        public String BuildTime
        {
            get {
		    return GetVMParam("build-time");
	    }
        }

        [ReadOnly(true)]
        [Category("VM Information")]
	[Description("Architecture for which the executable is built.")]
        [DisplayName("Build Target")]
        public String BuildTarget
        {
            get {
		    return GetVMParam("build-target");
	    }
        }


        [DisplayName(" Max CPUs")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Category("Licensing")]
        [Description("Maximal number of CPUs")]
        public uint MaxCPUs
        {
            // Falls back to 1 when the parameter is absent or not a valid unsigned number: "" or
            // "four" gives 1, while "4" gives 4.
            get {
		    String s = GetVMParam("max_cpus");
		    uint n;
		    if(uint.TryParse(s, out n))
		    	return n;
		    return 1;
	    }
        }


        [ReadOnly(true)]
        [Browsable(false)]
        [Category("Licensing")]
        [Description("Maximal memory , Megabytes")]
        [DisplayName(" Max Memory")]
        public uint MaxMemory
        {
            // Parses the same way as MaxCPUs but falls back to 512, so a VM that prints no
            // max_memory line reports 512.
            get {
		    String s = GetVMParam("max_memory");
		    uint n;
		    if(uint.TryParse(s, out n))
		    	return n;
		    return 512;
	    }
        }
	}
}
