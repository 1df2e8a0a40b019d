/*
 * Keeps an editable emulator configuration as a tree of nodes whose Tag objects are shown in a
 * property grid, and converts between those Tag objects and a ConfigObject hierarchy that
 * ConfigReader and ConfigWriter load from and save to a file. Loading always rebuilds the tree
 * with defaults first and then overlays whatever the file supplies. Saving always builds a fresh
 * ConfigObject from the tags. Starting the emulator validates the launch settings, opens the log,
 * saves the configuration and runs the executable with that file as its argument. Its stdout and
 * stderr are copied into the log, and one terminal program is opened per serial port that asks for
 * it. An Exited handler returns control to the UI thread to restore the Start and Stop controls.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using System.Threading;


namespace EmuLaunch
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// One Process object is reused for every run; its redirection and event wiring are set
        /// once in the constructor, and each start only changes file name, working directory and
        /// arguments.
        /// </summary>
        Process theEmulator = new Process();
        SerialConfig theSerialConfig = new SerialConfig();
        /// <summary>
        /// Set just before each start and cleared only when Start throws, so after the first
        /// successful launch it stays true and tells HandleStop and FormClosing that querying
        /// HasExited on theEmulator is meaningful. Volatile because it is also read from threads
        /// other than the UI thread.
        /// </summary>
        volatile bool theEmulatorStarted = false;

        /// <summary>
        /// Backing field for ConfigFile; an empty string means no file is attached to the current
        /// settings.
        /// </summary>
        string theConfigFile = "";
        /// <summary>
        /// Last parsed or built configuration hierarchy; rebuilt by UpdateConfigObject before every
        /// save and replaced by LoadConfig, and null after a new configuration until the next save.
        /// </summary>
        ConfigObject theConfigObject;
        /// <summary>
        /// Stream and writer for the emulator log; both are created by OpenLog and released
        /// together by CloseLog, and a null writer means output is not being logged.
        /// </summary>
        FileStream theLogStream;
        StreamWriter theLogWriter;

        /// <summary>
        /// Log window that is told about a new log file and new output; every use checks it for
        /// null first.
        /// </summary>
        LogForm theLogForm;

        /// <summary>
        /// Parameterless delegate used to marshal HandleEmulatorExit onto the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void Fun();

        /// <summary>
        /// Builds the default tree, selects the system node in the grid, prepares the emulator
        /// process, then reopens the last used configuration file if it still exists.
        /// </summary>
        public MainForm()
        {
            // Must run first, because it creates theConfigTree and the other controls the
            // following calls use.
            InitializeComponent();
            PopulateConfigTree();

            TreeNode system = theConfigTree.Nodes["system"];
            this.thePropertyGrid.SelectedObject = system.Tag;

            // No emulator is running yet, so only Start is offered.
            theStartMenuItem.Enabled = true;
            theToolStart.Enabled = true;
            theStopMenuItem.Enabled = false;
            theToolStop.Enabled = false;

            // Redirection must be set before Process.Start; stdout and stderr both go to
            // EmulatorOutputHandler, so their lines are mixed into one log in arrival order.
            theEmulator.StartInfo.RedirectStandardInput = true;
            theEmulator.StartInfo.RedirectStandardError = true;
            theEmulator.ErrorDataReceived += new DataReceivedEventHandler(EmulatorOutputHandler);
            theEmulator.StartInfo.RedirectStandardOutput = true;
            theEmulator.OutputDataReceived += new DataReceivedEventHandler(EmulatorOutputHandler);
            theEmulator.StartInfo.CreateNoWindow = true;
            // Without EnableRaisingEvents the Exited event is never raised and the Start and Stop
            // controls would not be restored when the emulator ends on its own.
            theEmulator.EnableRaisingEvents = true;
            theEmulator.Exited += new EventHandler(EmulatorExitedEventHandler);

            // Reads the stored path into the field directly so nothing is written back to settings
            // unless the file turns out to be missing, in which case the setter clears the stored
            // path.
            theConfigFile = Properties.Settings.Default.LastConfigFile;
            if (ConfigFile != "")
            {
                if (File.Exists(ConfigFile))
                {
                    LoadConfig();
                }
                else
                {
                    ConfigFile = "";
                }
            }
        }

        /// <summary>
        /// Current configuration path; setting it also stores the value in user settings and saves
        /// them at once, which is how the constructor finds the same file on the next launch.
        /// </summary>
        public string ConfigFile
        {
            get { return theConfigFile; }
            set {
                theConfigFile = value;
                Properties.Settings.Default.LastConfigFile = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Releases the writer and then its underlying stream, and nulls both so
        /// EmulatorOutputHandler stops writing; calling it when no log is open does nothing.
        /// </summary>
        void CloseLog()
        {
            if (theLogWriter != null)
            {
                theLogWriter.Close();
                theLogWriter.Dispose();
                theLogWriter = null;

                // Only reached when the writer was non-null, because OpenLog always creates the
                // stream and writer as a pair.
                theLogStream.Close();
                theLogStream.Dispose();
                theLogStream = null;
            }
        }

        /// <summary>
        /// Opens a fresh log for a run, replacing any earlier one, and returns false after tracing
        /// the exception when the file cannot be opened, which makes HandleStart abort.
        /// </summary>
        bool OpenLog()
        {
            try
            {
                // Close previous log, if any.
                CloseLog();

                // Pick up a single log in the GUI.
                FileMode mode = LogAppendMode ? FileMode.Append : FileMode.Create;
                // FileShare.ReadWrite lets other readers, such as the log window or a text editor,
                // open the file while the emulator output is still being written.
                theLogStream = new FileStream(LogFile, mode, FileAccess.Write, FileShare.ReadWrite);
                theLogWriter = new StreamWriter(theLogStream);

                // Notify the VM log window, if open.
                if (theLogForm != null)
                {
                    theLogForm.LogFile = LogFile;
                }

                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Failed to open log file {0}: {1}", LogFile, e));
            }
            return false;
        }

        /// <summary>
        /// Adds one disk node under the system node with default DiskProperties and the given SCSI
        /// id; the node name is the key that later lookups such as Nodes["disk0"] rely on.
        /// </summary>
        void AddDiskConfig(string name, uint scsi_id)
        {
            TreeNode system = theConfigTree.Nodes["system"];

            TreeNode disk = new TreeNode();
            disk.Name = name;
            disk.Text = name;
            disk.ToolTipText = "Emulated disk configuration";
            // Index 3 in theImageList; the same index is used for the normal and selected icon so
            // the icon does not change on selection.
            disk.ImageIndex = disk.SelectedImageIndex = 3;

            DiskProperties prop = new DiskProperties();
            prop.ScsiId = scsi_id;
            disk.Tag = prop;

            system.Nodes.Add(disk);
        }

        /// <summary>
        /// Adds the optical drive node with its SCSI id and a default image path.
        /// </summary>
        void AddCdromConfig(string name, uint scsi_id)
        {
            TreeNode system = theConfigTree.Nodes["system"];

            TreeNode cdrom = new TreeNode();
            cdrom.Name = name;
            cdrom.Text = name;
            cdrom.ToolTipText = "Emulated CD/DVD/BR-ROM configuration";
            cdrom.ImageIndex = cdrom.SelectedImageIndex = 0;

            CdromProperties prop = new CdromProperties();
            prop.ScsiId = scsi_id;
            // Defaults the image to the Windows device path of the host's first optical drive, so
            // a new configuration has a non-empty image and the cdrom object is written on save.
            prop.Image = @"\\.\Cdrom0";
            cdrom.Tag = prop;

            system.Nodes.Add(cdrom);
        }

        /// <summary>
        /// Adds a serial port node whose display text may differ from its name; name is the lookup
        /// key, text is what the tree shows.
        /// </summary>
        void AddSerialConfig(string name, string text, ushort port, string putty_session)
        {
            TreeNode system = theConfigTree.Nodes["system"];

            TreeNode com = new TreeNode();
            com.Name = name;
            com.Text = text;
            com.ToolTipText = "Emulated serial port configuration";
            com.ImageIndex = com.SelectedImageIndex = 20;

            ComProperties prop = new ComProperties();
            prop.Port = port;
            // Defaults the terminal program to an executable expected beside this application's
            // own executable.
            prop.Executable = Path.GetDirectoryName(Application.ExecutablePath) + @"\putty.exe";
            // Default arguments load a saved terminal session by name, for example a session
            // string s gives "-load s".
            prop.Arguments = "-load " + putty_session;

            com.Tag = prop;

            system.Nodes.Add(com);
        }

        /// <summary>
        /// Adds the Ethernet controller node with the given hardware address as its default.
        /// </summary>
        void AddEtherConfig(string name, ulong address)
        {
            TreeNode system = theConfigTree.Nodes["system"];

            TreeNode ether = new TreeNode();
            ether.Name = name;
            ether.Text = name;
            ether.ToolTipText = "Emulated Ethernet controller configuration";
            EtherProperties prop = new EtherProperties();
            prop.Address = address;
            ether.Tag = prop;
            ether.ImageIndex = ether.SelectedImageIndex = 18;

            system.Nodes.Add(ether);
        }

        /// <summary>
        /// Creates the system root node, which must exist before the device adders run because each
        /// of them looks it up by the key "system".
        /// </summary>
        void AddSystemConfig()
        {
            TreeNode system = new TreeNode();
            system.Name = "system";
            system.Text = "System";
            system.ToolTipText = "Emulated system configuration";
            system.ImageIndex = system.SelectedImageIndex = 7;
            SystemProperties prop = new SystemProperties();
            system.Tag = prop;
            theConfigTree.Nodes.Add(system);

            // Disks get SCSI ids 0 to 3 and the optical drive id 4, so the default devices never
            // share an id.
            AddDiskConfig("disk0", 0);
            AddDiskConfig("disk1", 1);
            AddDiskConfig("disk2", 2);
            AddDiskConfig("disk3", 3);

            AddCdromConfig("cdrom", 4);

            // Each serial port listens on its own TCP port, 20000 for com1 and 20001 for com2;
            // StartTerminal waits on these ports before launching a terminal.
            AddSerialConfig("com1", "com1/tty0", 20000, "belnotra_com1");
            AddSerialConfig("com2", "com2/tty1", 20001, "belnotra_com2");

            AddEtherConfig("eth0", 0xAA0000000002);
        }

        /// <summary>
        /// Adds the logging node whose LogProperties supply LogFile and LogAppendMode.
        /// </summary>
        void AddLogConfig()
        {
            TreeNode node = new TreeNode();
            node.Name = "logger";
            node.Text = "Logging";
            node.ToolTipText = "Logging Configuration";
            node.ImageIndex = node.SelectedImageIndex = 4;
            LogProperties prop = new LogProperties();
            node.Tag = prop;
            theConfigTree.Nodes.Add(node);
        }

        /// <summary>
        /// Adds the launch node, defaulting the executable to a file in the application's startup
        /// folder and leaving the working directory empty.
        /// </summary>
        void AddLaunchConfig()
        {
            TreeNode node = new TreeNode();
            node.Name = "launch";
            node.Text = "Launch";
            node.ToolTipText = "Virtual machine configuration";
            node.ImageIndex = node.SelectedImageIndex = 5;
            LaunchProperties prop = new LaunchProperties();
            prop.Executable = Application.StartupPath + @"\alphavm.exe";
            prop.WorkingDirectory = "";
            node.Tag = prop;
            theConfigTree.Nodes.Add(node);

            // Crosslink configuration to Launch to system configuration.
            SystemProperties system = (SystemProperties)theConfigTree.Nodes["system"].Tag;
            // The SystemProperties object now holds a reference to the same LaunchProperties
            // instance that the launch node shows, so edits in either place reach one shared
            // object.
            system.LaunchInfo = prop;
        }

        /// <summary>
        /// Discards every node and rebuilds the defaults; the order system, logger, launch matters
        /// because AddLaunchConfig reads the system node.
        /// </summary>
        void PopulateConfigTree()
        {
            // Clearing first means every call starts from defaults, which is what UpdateConfigTree
            // relies on before overlaying loaded values.
            theConfigTree.Nodes.Clear();
            theConfigTree.ImageIndex = 5;
            theConfigTree.SelectedImageIndex = 5;

            AddSystemConfig();
            AddLogConfig();
            AddLaunchConfig();

            theConfigTree.ExpandAll();

            // Initial selection.
            theConfigTree.SelectedNode = theConfigTree.Nodes["system"];
        }

        /// <summary>
        /// Rebuilds theConfigObject from the tree and writes it to ConfigFile; an exception is
        /// shown in a dialog, and the writer is closed and the title updated whether or not the
        /// write succeeded.
        /// </summary>
        void SaveConfig()
        {
            // The tree is the source of truth, so the object is regenerated here rather than
            // reusing what was loaded.
            UpdateConfigObject();

            ConfigWriter writer = new ConfigWriter();
            try
            {
                writer.Open(ConfigFile);
                writer.WriteFileContent(theConfigObject);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Failed to save configuration",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            writer.Close();

            theStatusLabel.Text = "Configuration saved";
            Text = "AlphaVM Launcher - " + Path.GetFileName(ConfigFile);
        }

        /// <summary>
        /// Parses ConfigFile into a new root object and then pushes its values into a freshly
        /// rebuilt tree; on a parse failure the message shows file name and line, and the tree
        /// keeps its current contents.
        /// </summary>
        void LoadConfig()
        {
            ConfigReader reader = new ConfigReader();
            try
            {
                reader.Open(ConfigFile);
                // A new root is created before reading, so values from an earlier file never mix
                // with the new one.
                theConfigObject = new ConfigObject("", "root");
                reader.ReadFileContent(theConfigObject);
            }
            catch (Exception e)
            {
                // Produces text such as "name.emu:12:<exception>", using the reader's position at
                // the time of the failure.
                string text = string.Format("{0}:{1}:{2}", reader.FileName, reader.Line, e.ToString());
                MessageBox.Show(text, "Failed to load configuration",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                reader.Close();
                return;
            }
            reader.Close();

            // Only reached after a successful read; the tree is reset to defaults first, so
            // settings missing from the file keep their defaults.
            UpdateConfigTree();

            theStatusLabel.Text = "Configuration loaded";
            Text = string.Format("AlphaVM Launcher - {0}", Path.GetFileName(ConfigFile));
        }

        /// <summary>
        /// Copies one disk's settings from the loaded object into the disk node's tag; a disk
        /// absent from the file keeps its defaults, and each missing property leaves the matching
        /// field unchanged.
        /// </summary>
        void UpdateDiskConfigTree(string name)
        {
            ConfigObject system = theConfigObject.GetObject("system");
            TreeNode sysnode = theConfigTree.Nodes["system"];
            // The system object is assumed present; UpdateSystemConfigTree calls this only after
            // checking it.
            ConfigObject objdisk = system.GetObject(name);

            if (objdisk != null)
            {
                TreeNode diskNode = sysnode.Nodes[name];

                ConfigProperty prop;

                prop = objdisk.GetProperty("file");
                if (prop != null)
                    ((DiskProperties)diskNode.Tag).Image = (string)prop.Value;

                prop = objdisk.GetProperty("scsi_id");
                // Numbers must be stored as boxed ulong values; the unboxing throws
                // InvalidCastException for any other boxed type, and the narrowing to uint keeps
                // the low 32 bits in an unchecked context.
                if (prop != null)
                    ((DiskProperties)diskNode.Tag).ScsiId = (uint)(ulong)prop.Value;

                prop = objdisk.GetProperty("read_only");
                if (prop != null)
                {
                    // Flags are read case-insensitively: "yes", "on" and "true" give true,
                    // anything else, such as "No" or "1", gives false; the same rule is used for
                    // every flag below.
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((DiskProperties)diskNode.Tag).ReadOnly = true;
                    else
                        ((DiskProperties)diskNode.Tag).ReadOnly = false;
                }

                prop = objdisk.GetProperty("shared");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((DiskProperties)diskNode.Tag).Shared = true;
                    else
                        ((DiskProperties)diskNode.Tag).Shared = false;
                }

                prop = objdisk.GetProperty("caching");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((DiskProperties)diskNode.Tag).Caching = true;
                    else
                        ((DiskProperties)diskNode.Tag).Caching = false;
                }

                prop = objdisk.GetProperty("write_through");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((DiskProperties)diskNode.Tag).WriteThrough = true;
                    else
                        ((DiskProperties)diskNode.Tag).WriteThrough = false;
                }
            }
        }

        /// <summary>
        /// Same overlay as the disk version, for the optical drive, which has no read-only or
        /// write-through flags.
        /// </summary>
        void UpdateCdromConfigTree(string name)
        {
            ConfigObject system = theConfigObject.GetObject("system");
            TreeNode sysnode = theConfigTree.Nodes["system"];
            ConfigObject objcdrom = system.GetObject(name);

            if (objcdrom != null)
            {
                TreeNode cdrom = sysnode.Nodes[name];

                ConfigProperty prop;

                prop = objcdrom.GetProperty("file");
                if (prop != null)
                    ((CdromProperties)cdrom.Tag).Image = (string)prop.Value;

                prop = objcdrom.GetProperty("scsi_id");
                if (prop != null)
                    ((CdromProperties)cdrom.Tag).ScsiId = (uint)(ulong)prop.Value;

                prop = objcdrom.GetProperty("shared");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((CdromProperties)cdrom.Tag).Shared = true;
                    else
                        ((CdromProperties)cdrom.Tag).Shared = false;
                }

                prop = objcdrom.GetProperty("caching");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((CdromProperties)cdrom.Tag).Caching = true;
                    else
                        ((CdromProperties)cdrom.Tag).Caching = false;
                }
            }
        }

        /// <summary>
        /// Overlays the hardware address and the host device choice for the Ethernet node, leaving
        /// defaults when the object is absent.
        /// </summary>
        void UpdateEtherConfigTree(string name)
        {
            ConfigObject system = theConfigObject.GetObject("system");
            TreeNode sysnode = theConfigTree.Nodes["system"];
            ConfigObject objeth = system.GetObject(name);

            if (objeth != null)
            {
                TreeNode ethnode = sysnode.Nodes[name];

                ConfigProperty prop;

                prop = objeth.GetProperty("mac_address");
                if (prop != null)
                    ((EtherProperties)ethnode.Tag).Address = (ulong)prop.Value;

                // The server kind decides the device: "dummy" maps to the text "No device" and
                // "pcap" with an interface maps to that interface string, the reverse of
                // UpdateEtherConfigObject; any other server, or pcap without an interface, leaves
                // Device unchanged.
                prop = objeth.GetProperty("server");
                ConfigProperty iprop = objeth.GetProperty("interface");
                ((EtherProperties)ethnode.Tag).Interface = "No interface";
                if (prop != null)
                {
                    if ((string)prop.Value == "dummy")
                        ((EtherProperties)ethnode.Tag).Device = "No device";
                    else if ((string)prop.Value == "pcap" && iprop != null)
                        ((EtherProperties)ethnode.Tag).Device = (string)iprop.Value;
                }
            }
        }

        /// <summary>
        /// Overlays one serial port's TCP port, launch flag, terminal command and logo flag onto
        /// its node.
        /// </summary>
        void UpdateSerialConfigTree(string name)
        {
            ConfigObject system = theConfigObject.GetObject("system");
            TreeNode sysnode = theConfigTree.Nodes["system"];
            ConfigObject objcom = system.GetObject(name);

            if (objcom != null)
            {
                TreeNode comnode = sysnode.Nodes[name];

                ConfigProperty prop;

                prop = objcom.GetProperty("port");
                // The narrowing to ushort keeps the low 16 bits in an unchecked context, so 20000
                // stays 20000 while 65536 would become 0.
                if (prop != null)
                    ((ComProperties)comnode.Tag).Port = (ushort)(ulong)prop.Value;

                prop = objcom.GetProperty("launch");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((ComProperties)comnode.Tag).Launch = true;
                    else
                        ((ComProperties)comnode.Tag).Launch = false;
                }

                prop = objcom.GetProperty("executable");
                if (prop != null)
                    ((ComProperties)comnode.Tag).Executable = (string)prop.Value;

                prop = objcom.GetProperty("arguments");
                if (prop != null)
                    ((ComProperties)comnode.Tag).Arguments = (string)prop.Value;

                prop = objcom.GetProperty("logo");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((ComProperties)comnode.Tag).ShowLogo = true;
                    else
                        ((ComProperties)comnode.Tag).ShowLogo = false;
                }
            }
        }

        /// <summary>
        /// Entry point for the system part of a load; everything is skipped when the file has no
        /// system object, which also protects the device helpers that assume it exists.
        /// </summary>
        void UpdateSystemConfigTree()
        {
            ConfigObject system = theConfigObject.GetObject("system");

            if (system != null)
            {
                TreeNode sysnode = theConfigTree.Nodes["system"];

                ConfigObject objmemory = system.GetObject("memory");
                if (objmemory != null)
                {
                    ConfigProperty prop;
                    // Memory size lives in a nested memory object rather than directly on system,
                    // mirroring how UpdateSystemConfigObject writes it.
                    prop = objmemory.GetProperty("size");
                    if (prop != null)
                        ((SystemProperties)sysnode.Tag).MemorySize = (uint)(ulong)prop.Value;
                }

                ConfigProperty prop2;
                prop2 = system.GetProperty("num_cpus");
                if (prop2 != null)
                    ((SystemProperties)sysnode.Tag).NumCPUs = (uint)(ulong)prop2.Value;
                prop2 = system.GetProperty("type");
                if (prop2 != null)
                    ((SystemProperties)sysnode.Tag).SystemTypeId = (string)prop2.Value;
                prop2 = system.GetProperty("interval_clock_freq");
                if (prop2 != null)
                    ((SystemProperties)sysnode.Tag).IntervalClockFreq = (uint)(ulong)prop2.Value;

                // Only these fixed device names are read, so any other device objects in the file
                // are ignored and dropped on the next save.
                UpdateSerialConfigTree("com1");
                UpdateSerialConfigTree("com2");

                UpdateDiskConfigTree("disk0");
                UpdateDiskConfigTree("disk1");
                UpdateDiskConfigTree("disk2");
                UpdateDiskConfigTree("disk3");
                UpdateCdromConfigTree("cdrom");

                UpdateEtherConfigTree("eth0");
            }
        }

        /// <summary>
        /// Overlays the log file path and append flag; the flag uses the same yes/on/true rule as
        /// the device flags.
        /// </summary>
        void UpdateLogConfigTree()
        {
            ConfigObject obj = theConfigObject.GetObject("logger");

            if (obj != null)
            {
                TreeNode node = theConfigTree.Nodes["logger"];

                ConfigProperty prop;

                prop = obj.GetProperty("file");
                if (prop != null)
                    ((LogProperties)node.Tag).File = (string)prop.Value;

                prop = obj.GetProperty("append");
                if (prop != null)
                {
                    string v = ((string)prop.Value).ToLower();
                    if (v == "yes" || v == "on" || v == "true")
                        ((LogProperties)node.Tag).Append = true;
                    else
                        ((LogProperties)node.Tag).Append = false;
                }
            }
        }

        /// <summary>
        /// Overlays the launch executable, working directory and working set limits.
        /// </summary>
        void UpdateLaunchConfigTree()
        {
            ConfigObject obj = theConfigObject.GetObject("launch");

            if (obj != null)
            {
                TreeNode node = theConfigTree.Nodes["launch"];

                ConfigProperty prop;

                prop = obj.GetProperty("executable");
                if (prop != null)
                    ((LaunchProperties)node.Tag).Executable = (string)prop.Value;

                prop = obj.GetProperty("directory");
                if (prop != null)
                    ((LaunchProperties)node.Tag).WorkingDirectory = (string)prop.Value;

                prop = obj.GetProperty("min_working_set");
                if (prop != null)
                    ((LaunchProperties)node.Tag).MinWorkingSet = (uint)(ulong)prop.Value;

                prop = obj.GetProperty("max_working_set");
                if (prop != null)
                    ((LaunchProperties)node.Tag).MaxWorkingSet = (uint)(ulong)prop.Value;
            }
        }

        /// <summary>
        /// Rebuilds the tree to defaults and then applies the loaded object section by section,
        /// inside BeginUpdate and EndUpdate so the tree repaints once.
        /// </summary>
        void UpdateConfigTree()
        {
            theConfigTree.BeginUpdate();

            // Replaces every node and tag, so tag objects the grid showed before the load are no
            // longer part of the tree.
            PopulateConfigTree();

            UpdateSystemConfigTree();
            UpdateLogConfigTree();
            UpdateLaunchConfigTree();

            theConfigTree.EndUpdate();

            // Initial selection.
            TreeNode system = theConfigTree.Nodes["system"];
            // Selects the new system tag in the grid; without this the grid would keep editing a
            // tag from the discarded tree.
            this.thePropertyGrid.SelectedObject = system.Tag;
        }

        /// <summary>
        /// Writes one disk into the system object only when it has an image, so a disk whose image
        /// is null or "" is left out of the freshly built root.
        /// </summary>
        void UpdateDiskConfigObject(string name)
        {
            TreeNode system = theConfigTree.Nodes["system"];
            // Requires UpdateSystemConfigObject to have stored the system object first.
            ConfigObject objsystem = theConfigObject.Objects["system"];

            DiskProperties prop = (DiskProperties)system.Nodes[name].Tag;

            // Delete empty objects.
            if (prop.Image != null && prop.Image != "")
            {
                // The first argument carries the object kind written for it, here "scsi_disk", and
                // the second is the device name that loading looks up.
                ConfigObject obj = new ConfigObject("scsi_disk", name);
                objsystem.Objects[name] = obj;

                obj.Properties["file"] = new ConfigProperty("", "file", prop.Image, ConfigProperty.Kind.SString);
                // The SCSI id is written as decimal and each flag with the YesNo kind, which
                // round-trips through the yes/on/true rule used when loading.
                obj.Properties["scsi_id"] = new ConfigProperty("", "scsi_id", prop.ScsiId, ConfigProperty.Kind.Dec);
                obj.Properties["read_only"] = new ConfigProperty("", "read_only", prop.ReadOnly, ConfigProperty.Kind.YesNo);
                obj.Properties["shared"] = new ConfigProperty("", "shared", prop.Shared, ConfigProperty.Kind.YesNo);
                obj.Properties["caching"] = new ConfigProperty("", "caching", prop.Caching, ConfigProperty.Kind.YesNo);
                obj.Properties["write_through"] = new ConfigProperty("", "write_through", prop.WriteThrough, ConfigProperty.Kind.YesNo);
            }
        }

        void UpdateCdromConfigObject(string name)
        {
            TreeNode system = theConfigTree.Nodes["system"];
            ConfigObject objsystem = theConfigObject.Objects["system"];

            CdromProperties prop = (CdromProperties)system.Nodes[name].Tag;

            // Delete empty objects.
            if (prop.Image != null && prop.Image != "")
            {
                ConfigObject obj = new ConfigObject("scsi_cdrom", name);
                objsystem.Objects[name] = obj;

                obj.Properties["file"] = new ConfigProperty("", "file", prop.Image, ConfigProperty.Kind.SString);
                obj.Properties["scsi_id"] = new ConfigProperty("", "scsi_id", prop.ScsiId, ConfigProperty.Kind.Dec);
                obj.Properties["shared"] = new ConfigProperty("", "shared", prop.Shared, ConfigProperty.Kind.YesNo);
                obj.Properties["caching"] = new ConfigProperty("", "caching", prop.Caching, ConfigProperty.Kind.YesNo);
            }
        }

        void UpdateEtherConfigObject(string name)
        {
            TreeNode system = theConfigTree.Nodes["system"];
            ConfigObject objsystem = theConfigObject.Objects["system"];

            EtherProperties prop = (EtherProperties)system.Nodes[name].Tag;

            ConfigObject obj = new ConfigObject("ether", name);
            objsystem.Objects[name] = obj;

            obj.Properties["mac_address"] = new ConfigProperty("", "mac_address", prop.Address, ConfigProperty.Kind.Hex);
            // The device text "No device" is saved as a dummy server with no interface; any other
            // text is saved as a pcap server using that text as the interface, the reverse of
            // UpdateEtherConfigTree.
            if (prop.Device == "No device")
            {
                obj.Properties["server"] = new ConfigProperty("", "server", "dummy", ConfigProperty.Kind.Id);
            }
            else
            {
                obj.Properties["server"] = new ConfigProperty("", "server", "pcap", ConfigProperty.Kind.Id);
                obj.Properties["interface"] = new ConfigProperty("", "interface", prop.Device, ConfigProperty.Kind.SString);
            }
        }

        /// <summary>
        /// Always writes both serial ports, including when Launch is false, with the server kind
        /// fixed to "socket".
        /// </summary>
        void UpdateSerialConfigObject(string name)
        {
            TreeNode system = theConfigTree.Nodes["system"];
            ConfigObject objsystem = theConfigObject.Objects["system"];

            ComProperties prop = (ComProperties)system.Nodes[name].Tag;

            ConfigObject obj = new ConfigObject("serial", name);
            objsystem.Objects[name] = obj;

            // Every serial object uses a TCP socket server, which is what lets WaitForPort probe
            // the port on the local machine.
            obj.Properties["server"] = new ConfigProperty("", "server", "socket", ConfigProperty.Kind.Id);
            obj.Properties["port"] = new ConfigProperty("", "port", prop.Port, ConfigProperty.Kind.Dec);
            obj.Properties["launch"] = new ConfigProperty("", "launch", prop.Launch, ConfigProperty.Kind.YesNo);
            obj.Properties["executable"] = new ConfigProperty("", "executable", prop.Executable, ConfigProperty.Kind.SString);
            obj.Properties["arguments"] = new ConfigProperty("", "arguments", prop.Arguments, ConfigProperty.Kind.SString);
            obj.Properties["logo"] = new ConfigProperty("", "logo", prop.ShowLogo, ConfigProperty.Kind.YesNo);
        }

        /// <summary>
        /// Creates the system object, then memory and the fixed device set, in the same order the
        /// loading side reads them.
        /// </summary>
        void UpdateSystemConfigObject()
        {
            TreeNode node = theConfigTree.Nodes["system"];
            SystemProperties prop = (SystemProperties)node.Tag;

            // Stored under theConfigObject before the device helpers run, because they fetch it
            // back through Objects["system"].
            ConfigObject system = new ConfigObject("", "system");
            theConfigObject.Objects["system"] = system;
            system.AddProperty(new ConfigProperty("", "num_cpus", (ulong)prop.NumCPUs, ConfigProperty.Kind.Dec));
            system.AddProperty(new ConfigProperty("", "type", prop.SystemTypeId, ConfigProperty.Kind.Id));
            system.AddProperty(new ConfigProperty("", "interval_clock_freq", (ulong)prop.IntervalClockFreq, ConfigProperty.Kind.Dec));

            ConfigObject memory = new ConfigObject("", "memory");
            system.Objects["memory"] = memory;
            memory.AddProperty(new ConfigProperty("", "size", (ulong)prop.MemorySize, ConfigProperty.Kind.Dec));

            // Must run after the system object above is in place.
            UpdateSerialConfigObject("com1");
            UpdateSerialConfigObject("com2");

            UpdateDiskConfigObject("disk0");
            UpdateDiskConfigObject("disk1");
            UpdateDiskConfigObject("disk2");
            UpdateDiskConfigObject("disk3");
            UpdateCdromConfigObject("cdrom");

            UpdateEtherConfigObject("eth0");
        }

        /// <summary>
        /// Writes the log file path as a string and the append flag as YesNo.
        /// </summary>
        void UpdateLogConfigObject()
        {
            TreeNode node = theConfigTree.Nodes["logger"];

            ConfigObject obj = new ConfigObject("", "logger");
            theConfigObject.Objects["logger"] = obj;
            obj.AddProperty(new ConfigProperty("", "file", ((LogProperties)node.Tag).File, ConfigProperty.Kind.SString));
            obj.AddProperty(new ConfigProperty("", "append", ((LogProperties)node.Tag).Append, ConfigProperty.Kind.YesNo));
        }

        /// <summary>
        /// Writes the launch section; the working set limits are written as decimal numbers.
        /// </summary>
        void UpdateLaunchConfigObject()
        {
            TreeNode node = theConfigTree.Nodes["launch"];

            ConfigObject launch = new ConfigObject("", "launch");
            theConfigObject.Objects["launch"] = launch;
            launch.AddProperty(new ConfigProperty("", "executable", ((LaunchProperties)node.Tag).Executable, ConfigProperty.Kind.SString));
            launch.AddProperty(new ConfigProperty("", "directory", ((LaunchProperties)node.Tag).WorkingDirectory, ConfigProperty.Kind.SString));
            launch.AddProperty(new ConfigProperty("", "min_working_set", ((LaunchProperties)node.Tag).MinWorkingSet, ConfigProperty.Kind.Dec));
            launch.AddProperty(new ConfigProperty("", "max_working_set", ((LaunchProperties)node.Tag).MaxWorkingSet, ConfigProperty.Kind.Dec));
        }

        /// <summary>
        /// Starts from an empty root every time, so the output contains only what the tree holds
        /// now, in the order system, logger, launch.
        /// </summary>
        void UpdateConfigObject()
        {
            theConfigObject = new ConfigObject("", "root");
            UpdateSystemConfigObject();
            UpdateLogConfigObject();
            UpdateLaunchConfigObject();
        }


        /****************************************************************************
         * 
         * Event handlers.
         * 
         ****************************************************************************/

        void HandleNewConfig()
        {
            // Detaches from any file, clearing the remembered path in settings as well, and resets
            // the tree to defaults with the system node selected in the grid.
            ConfigFile = "";
            Text = "AlphaVM Launcher";
            theConfigObject = null;

            theConfigTree.BeginUpdate();
            PopulateConfigTree();
            theConfigTree.EndUpdate();

            // Initial selection.
            TreeNode system = theConfigTree.Nodes["system"];
            this.thePropertyGrid.SelectedObject = system.Tag;
        }

        /// <summary>
        /// Preselects the current file in the dialog, then loads the chosen file; ConfigFile is set
        /// before LoadConfig because LoadConfig reads from it.
        /// </summary>
        void HandleOpenConfig()
        {
            if (ConfigFile != "")
            {
                // Only seeded when a file is attached, so a new configuration opens the dialog
                // with its previous state.
                theOpenConfigDialog.FileName = ConfigFile;
            }
            if (theOpenConfigDialog.ShowDialog() == DialogResult.OK)
            {
                ConfigFile = theOpenConfigDialog.FileName;
                LoadConfig();
            }
        }

        /// <summary>
        /// Saves to the attached file, or asks for a path first when none is attached; cancelling
        /// the dialog saves nothing and leaves ConfigFile empty.
        /// </summary>
        void HandleSaveConfig()
        {
            if (ConfigFile == "")
            {
                if (theSaveConfigDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                ConfigFile = theSaveConfigDialog.FileName;
            }
            SaveConfig();
        }

        /// <summary>
        /// Always asks for a path, starting from the current one, and only switches ConfigFile and
        /// saves when the user confirms.
        /// </summary>
        void HandleSaveConfigAs()
        {
            if (ConfigFile != "")
            {
                theSaveConfigDialog.FileName = ConfigFile;
            }
            if (theSaveConfigDialog.ShowDialog() == DialogResult.OK)
            {
                ConfigFile = theSaveConfigDialog.FileName;
                SaveConfig();
            }
        }

        /// <summary>
        /// Returns true once a TCP connect to the local port succeeds, false when the emulator has
        /// exited or ten attempts all fail.
        /// </summary>
        bool WaitForPort(ushort port)
        {
            for (uint retry = 0; retry < 10; retry++)
            {
                if (theEmulator.HasExited == true)
                    return false;

                try
                {
                    // The probe connection is opened and closed straight away; it only proves that
                    // something is listening on the port.
                    using (TcpClient client = new TcpClient())
                    {
                        client.NoDelay = true;
                        client.ExclusiveAddressUse = true;
                        client.LingerState.Enabled = true;
                        client.LingerState.LingerTime = 0;
                        client.Connect("127.0.0.1", port);
                        client.Close();
                        return true;
                    }
                }
                catch (SocketException)
                {
                    // Each failed attempt sleeps 100 ms, so ten attempts span about one second of
                    // waiting plus the connect attempts themselves, all on the calling thread.
                    Thread.Sleep(100);
                }
            }
            return false;
        }

        /// <summary>
        /// Launches the configured terminal for one serial port, only when its Launch flag is set
        /// and its TCP port becomes reachable in time.
        /// </summary>
        void StartTerminal(ComProperties prop)
        {
            if (prop.Launch == false)
                return;

            ushort port = prop.Port;

            // Gives the emulator time to open its listening socket, so the terminal does not try
            // to connect before the port exists.
            if (WaitForPort(port) == false)
                return;

            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = prop.Executable;
            psi.Arguments = prop.Arguments;
            // The executable path is used as given rather than through the shell, and a start
            // failure is only reported in a dialog.
            psi.UseShellExecute = false;

            try
            {
                Process.Start(psi);
            }
            catch (Exception e)
            {
                string text = string.Format("Failed to start the terminal: {0}", e);
                MessageBox.Show(text, "Start Emulation", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the checks in order and returns at the first failure: executable set and present,
        /// working directory present if given, log opened, no process of the same name running;
        /// then saves and starts.
        /// </summary>
        void HandleStart()
        {
            if (LaunchExecutable == "")
            {
                MessageBox.Show("Virtual machine executable is not specified",
                                "Failed to start",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!File.Exists(LaunchExecutable))
            {
                MessageBox.Show("The specified virtual machine executable does not exist",
                                "Failed to start",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An empty working directory is allowed and means it is derived from the configuration
            // file below.
            if (LaunchWorkingDirectory != "" && !Directory.Exists(LaunchWorkingDirectory))
            {
                MessageBox.Show("The working directory is specified but does not exist.",
                                "Failed to start",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // OpenLog has already traced the reason when it fails, so no dialog is shown here.
            if (!OpenLog())
            {
                return;
            }

            // Check for already running host VM.
            string process_name = Path.GetFileNameWithoutExtension(LaunchExecutable);
            // Matches by file name without extension, so for an executable path ending in vm.exe
            // any process named vm blocks the start, whether or not this form launched it.
            if (Process.GetProcessesByName(process_name).Length != 0)
            {
                MessageBox.Show("Virtual machine is already running.",
                                "Start Emulation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Save current configuration.
            HandleSaveConfig();

            theStatusLabel.Text = "Starting";
            
            theEmulator.StartInfo.FileName = LaunchExecutable;
            // Reset first so a directory from an earlier run does not carry over.
            theEmulator.StartInfo.WorkingDirectory = "";
            if (LaunchWorkingDirectory != "")
            {
                theEmulator.StartInfo.WorkingDirectory = LaunchWorkingDirectory;
            }
            else
            {                
                try
                {
                    // Use the configuration file directory, if not overwritten.
                    string path = Path.GetDirectoryName(ConfigFile);
                    // Path.GetDirectoryName throws ArgumentException for an empty path, which is
                    // the case when no configuration file is attached.
                    theEmulator.StartInfo.WorkingDirectory = path;
                }
                catch (ArgumentException)
                {
                    // Nothing set, the workding directory will be the GUI's.
                }
            }
            // Quotes the path so one with spaces reaches the emulator as a single argument; with
            // no file the emulator gets no arguments.
            theEmulator.StartInfo.Arguments = ConfigFile != "" ? "\"" + ConfigFile + "\"" : "";
            theEmulator.StartInfo.UseShellExecute = false;

            try
            {
                // Set before Start, so the flag is already true if Start succeeds, and reset when
                // Start throws.
                theEmulatorStarted = true;
                theEmulator.Start();
            }
            catch (Exception e)
            {
                theEmulatorStarted = false;
                string text = string.Format("Failed to start the emulator: {0}", e);
                MessageBox.Show(text, "Start Emulation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Asynchronous reading may begin only after Start, and it is what makes
            // OutputDataReceived and ErrorDataReceived fire for each line.
            theEmulator.BeginOutputReadLine();
            theEmulator.BeginErrorReadLine();

            theStartMenuItem.Enabled = theToolStart.Enabled = false;
            theStopMenuItem.Enabled = theToolStop.Enabled = true;
            theStatusLabel.Text = "Started";

            // Launch terminal(s).
            ComProperties com1prop = (ComProperties)theConfigTree.Nodes["system"].Nodes["com1"].Tag;
            // Terminals start in the order com1 then com2; each one may wait up to about a second
            // for its port.
            ComProperties com2prop = (ComProperties)theConfigTree.Nodes["system"].Nodes["com2"].Tag;
            StartTerminal(com1prop);
            StartTerminal(com2prop);
        }

        /// <summary>
        /// Receives each stdout and stderr line on a worker thread and appends it to the log; lines
        /// are dropped when no log writer is open.
        /// </summary>
        private void EmulatorOutputHandler(Object sender, DataReceivedEventArgs e)
        {
            // Ignore output if not logging.
            if (theLogWriter == null)
                return;

            string line = e.Data;
            // A null line is also delivered when a stream ends, and blank lines are skipped too,
            // so empty lines never appear in the log.
            if (String.IsNullOrEmpty(line))
                return;

            // Flushing after every line makes new output visible right away to readers that opened
            // the file through the shared access set in OpenLog.
            theLogWriter.WriteLine(line);
            theLogWriter.Flush();
            Trace.WriteLine(line);

            // Notify the VM log window, if open.
            if (theLogForm != null)
            {
                theLogForm.NotifyAboutRefresh();
            }
        }

        /// <summary>
        /// Exited is raised off the UI thread; Invoke runs HandleEmulatorExit on the UI thread and
        /// waits for it to finish.
        /// </summary>
        void EmulatorExitedEventHandler(Object sender, EventArgs e)
        {
            Invoke(new Fun(HandleEmulatorExit));
        }

        /// <summary>
        /// Restores the Start and Stop controls and stops the asynchronous reads; any exception
        /// during this turns the status into "Stopped with error".
        /// </summary>
        void HandleEmulatorExit()
        {
            try
            {
                theStatusLabel.Text = "Stopped";

                theStartMenuItem.Enabled = theToolStart.Enabled = true;
                theStopMenuItem.Enabled = theToolStop.Enabled = false;

                theLogWriter.Flush();
                // Cancelling the asynchronous reads lets a later HandleStart call
                // BeginOutputReadLine and BeginErrorReadLine again on the same Process object.
                theEmulator.CancelOutputRead();
                theEmulator.CancelErrorRead();

                // Get the emulator's exit code.
                int code = theEmulator.ExitCode;
                // A zero exit code keeps "Stopped"; any other code is shown in hexadecimal, for
                // example 255 shows "Stopped [ff]" and -1 shows "Stopped [ffffffff]".
                if (code != 0)
                {
                    theStatusLabel.Text = String.Format("Stopped [{0:x}]", code);
                }
            }
            catch (Exception)
            {
                theStatusLabel.Text = "Stopped with error";
            }
        }

        /// <summary>
        /// Handles the three cases of never started, already exited and still running; only the
        /// running case asks for confirmation before killing the emulator.
        /// </summary>
        void HandleStop()
        {
            if (theEmulatorStarted == false)
            {
                theStartMenuItem.Enabled = theToolStart.Enabled = true;
                theStopMenuItem.Enabled = theToolStop.Enabled = false;
                theStatusLabel.Text = "Not started";
                return;
            }

            try
            {
                // HasExited throws InvalidOperationException when no process is associated with
                // theEmulator.
                if (theEmulator.HasExited == true)
                {
                    theStartMenuItem.Enabled = theToolStart.Enabled = true;
                    theStopMenuItem.Enabled = theToolStop.Enabled = false;
                    theStatusLabel.Text = "Not running";
                    return;
                }
            }
            catch (InvalidOperationException)
            {
                theStartMenuItem.Enabled = theToolStart.Enabled = true;
                theStopMenuItem.Enabled = theToolStop.Enabled = false;
                theStatusLabel.Text = "Not started";
            }

            // Killing skips the guest's own shutdown, so the user has to confirm; answering No
            // leaves the emulator running.
            DialogResult result = MessageBox.Show("Normally, you should shutdown the emulated hardware from the console prompt or from the operating system. Are you sure you want to force the emulator to exit?",
                            "Stop Emulation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == DialogResult.No)
                return;

            StopEmulator();
        }

        /// <summary>
        /// Forces the emulator process to end; the Exited event then restores the controls through
        /// HandleEmulatorExit, and a failure is only shown in a dialog.
        /// </summary>
        void StopEmulator()
        {
            try
            {
                theEmulator.Kill();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Stop failed",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Log file path from the logger node's tag; returns "" and writes a trace line when the
        /// node is missing or holds another type.
        /// </summary>
        public string LogFile
        {
            get
            {
                try
                {
                    LogProperties prop = (LogProperties)theConfigTree.Nodes["logger"].Tag;
                    return prop.File;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format("LogFile property error {0}", e));
                }
                return "";
            }
        }

        /// <summary>
        /// Append flag from the logger node's tag, giving false when the node cannot be read, which
        /// makes OpenLog truncate the file.
        /// </summary>
        public bool LogAppendMode
        {
            get
            {
                try
                {
                    LogProperties prop = (LogProperties)theConfigTree.Nodes["logger"].Tag;
                    return prop.Append;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format("LogAppendMode property error {0}", e));
                }
                return false;
            }
        }

        /// <summary>
        /// Emulator executable path from the launch node's tag, or "" on error, which HandleStart
        /// rejects as not specified.
        /// </summary>
        public string LaunchExecutable
        {
            get
            {
                try
                {
                    LaunchProperties prop = (LaunchProperties)theConfigTree.Nodes["launch"].Tag;
                    return prop.Executable;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format("LaunchExecutable property error {0}", e));
                }
                return "";
            }
        }

        /// <summary>
        /// Working directory from the launch node's tag, or "" on error, which HandleStart treats
        /// as derive from the configuration file.
        /// </summary>
        public string LaunchWorkingDirectory
        {
            get
            {
                try
                {
                    LaunchProperties prop = (LaunchProperties)theConfigTree.Nodes["launch"].Tag;
                    return prop.WorkingDirectory;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format("LaunchWorkingDirectory property error {0}", e));
                }
                return "";
            }
        }

        //
        // Standard class event handlers are below...
        //

        private void MainForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The menu items and the tool buttons below share the same Handle methods, so each action
        /// has one implementation.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HandleOpenConfig();
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HandleNewConfig();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HandleSaveConfig();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HandleSaveConfigAs();
        }

        /// <summary>
        /// Closing goes through MainForm_FormClosing, so Exit gets the same save and
        /// running-emulator checks as closing the window.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void theToolNewConfig_Click(object sender, EventArgs e)
        {
            HandleNewConfig();
        }

        private void theToolOpenConfig_Click(object sender, EventArgs e)
        {
            HandleOpenConfig();
        }

        private void theToolSaveConfig_Click(object sender, EventArgs e)
        {
            HandleSaveConfig();
        }

        /// <summary>
        /// Hands a web address to the shell, which opens it in the default browser.
        /// </summary>
        private void theToolHelp_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example");
        }

        /// <summary>
        /// Shows the selected node's tag in the grid; a node without a tag leaves the grid on its
        /// previous object.
        /// </summary>
        private void theConfigTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            object prop = e.Node.Tag;
            if (prop != null)
            {
                thePropertyGrid.SelectedObject =  prop;
            }
        }

        private void theToolStart_Click(object sender, EventArgs e)
        {
            HandleStart();
        }

        private void theToolStop_Click(object sender, EventArgs e)
        {
            HandleStop();
        }

        private void theStartMenuItem_Click(object sender, EventArgs e)
        {
            HandleStart();
        }

        private void theStopMenuItem_Click(object sender, EventArgs e)
        {
            HandleStop();
        }

        /// <summary>
        /// Saves the current settings only when they belong to an existing file, then asks whether
        /// to kill a still running emulator and cancels the close if the answer is No.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save last configuration, if any.
            if (ConfigFile != "" && File.Exists(ConfigFile))
            {
                // A new, never saved configuration is not saved here and its settings are lost on
                // exit.
                SaveConfig();
            }

            // If the emulator has never been started, skip the rest.
            if (theEmulatorStarted == false)
                return;

            try
            {
                // If the emulator is still running, ask the user if it need to be
                // terminated.
                if (theEmulator.HasExited == false)
                {
                    // Reached only when the emulator has been started at least once and has not
                    // exited.
                    DialogResult result = MessageBox.Show("The emulator is still running. Do you want to stop the emulator and exit?",
                                    "Close the application", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (result == DialogResult.No)
                    {
                        // Cancelling keeps the form and the emulator running.
                        e.Cancel = true;
                        return;
                    }

                    // Exceptions from HasExited or from the kill are swallowed below so that
                    // closing the window is never blocked by them.
                    StopEmulator();
                }
            }
            catch (InvalidOperationException) { }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the disk image dialog without blocking, owned by this form so it stays in front of
        /// it.
        /// </summary>
        private void makeDiskImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MakeDisk makeForm = new MakeDisk();
            makeForm.Show(this);
        }

        /// <summary>
        /// Opens the about window without blocking, owned by this form.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm form = new AboutForm();
            form.Show(this);
        }

        private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LicenseForm form = new LicenseForm();
            form.Show(this);
        }

        /// <summary>
        /// Opens the documentation address through the shell in the default browser.
        /// </summary>
        private void onlineDocumentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example");
        }

        /// <summary>
        /// Opens the current log file path in an external text editor; a failure to start the
        /// editor is shown in a dialog.
        /// </summary>
        private void theVMLogMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process log = new Process();
                log.StartInfo.FileName = "notepad.exe";
                log.StartInfo.Arguments = LogFile;
                // Shell execution lets the editor be found by its file name alone.
                log.StartInfo.UseShellExecute = true;
                log.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Failed open log file",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The form receives only the path of the attached file, not theConfigObject or the tree,
        /// and that path is "" for a configuration not yet saved.
        /// </summary>
        private void theVMViewConfigMenuItem_Click(object sender, EventArgs e)
        {
            ViewTextConfigForm form = new ViewTextConfigForm(ConfigFile);
            form.Show();
        }

    }
}
