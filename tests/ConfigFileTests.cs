/*
 * Drives a MainForm through the UI helper to check configuration file handling end to end: saving
 * and reopening, the text that is written, reporting a bad file, remembering the last file across
 * runs, resetting with New, and viewing the file as text. Values snapshots every editable grid
 * property of every listed node, and ChangeEverything moves each one off its default, so the
 * round-trip tests can compare whole snapshots.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace EmuLaunch.Tests
{
    public class ConfigFileTests
    {
        /// <summary>
        /// Values walks exactly these paths, so a settings node missing from this list is never
        /// compared.
        /// </summary>
        static readonly string[] Paths = { "system", "system/disk0", "system/disk1", "system/disk2", "system/disk3",
            "system/cdrom", "system/com1", "system/com2", "system/eth0", "logger", "launch" };

        /// <summary>
        /// Every editable value of every node, by node and property name.
        /// </summary>
        static Dictionary<string, object> Values(MainForm form)
        {
            // Keys join path and property name, so "system/disk1" and "ScsiId" give
            // "system/disk1.ScsiId", keeping the same property on different disks apart.
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (string path in Paths)
            {
                object tag = UI.Node(form, path).Tag;
                // Only browsable properties are read, and read-only ones such as
                // EtherProperties.Interface are skipped below, since the form cannot change them.
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(tag, new System.Attribute[] { BrowsableAttribute.Yes }))
                {
                    if (!prop.IsReadOnly)
                        values[path + "." + prop.Name] = prop.GetValue(tag);
                }
            }
            return values;
        }

        /// <summary>
        /// Sets each editable value to a non-default one, with spaces in paths, quotes in arguments
        /// and a hex MAC address, so the writer's quoting and number forms are exercised.
        /// </summary>
        static void ChangeEverything(MainForm form)
        {
            LaunchProperties launch = UI.Tag<LaunchProperties>(form, "launch");
            launch.Executable = UI.Emulator;
            launch.WorkingDirectory = @"D:\emulator runs\one";
            launch.MinWorkingSet = 100;
            launch.MaxWorkingSet = 200;
            SystemProperties system = UI.Tag<SystemProperties>(form, "system");
            system.SystemType = "AlphaServer DS20";
            system.NumCPUs = 2;
            system.MemorySize = 1024;
            system.IntervalClockFreq = 1024;
            for (uint i = 0; i < 4; i++)
            {
                DiskProperties disk = UI.Tag<DiskProperties>(form, "system/disk" + i);
                disk.Image = @"C:\disk images\disk " + i + ".dd";
                // 5 - i gives disks 0 to 3 the ids 5, 4, 3 and 2, all distinct and different from
                // the CD/DVD drive's 6.
                disk.ScsiId = 5 - i;
                disk.ReadOnly = disk.Shared = disk.Caching = disk.WriteThrough = true;
            }
            CdromProperties cdrom = UI.Tag<CdromProperties>(form, "system/cdrom");
            cdrom.Image = @"C:\cd images\install 1.iso";
            cdrom.ScsiId = 6;
            cdrom.Shared = true;
            cdrom.Caching = true;
            foreach (string name in new[] { "com1", "com2" })
            {
                ComProperties com = UI.Tag<ComProperties>(form, "system/" + name);
                com.Port += 10000;
                com.Launch = com.ShowLogo = false;
                com.Executable = @"C:\Program Files\term\term.exe";
                com.Arguments = "-serial \"" + name + "\"";
            }
            EtherProperties eth = UI.Tag<EtherProperties>(form, "system/eth0");
            eth.Address = 0x0800_2b12_3456;
            eth.Device = @"\Device\NPF_{1234}";
            LogProperties log = UI.Tag<LogProperties>(form, "logger");
            log.File = @"logs\vm one.log";
            log.Append = true;
        }

        [Fact]
        public void SaveThenOpenGivesBackEveryValue()
        {
            string file = Path.Combine(UI.TempDir(), "test.emu");
            using (MainForm form = UI.NewMainForm())
            {
                Dictionary<string, object> defaults = Values(form);
                ChangeEverything(form);
                Dictionary<string, object> changed = Values(form);
                foreach (KeyValuePair<string, object> value in changed)
                    Assert.True(!Equals(value.Value, defaults[value.Key]), value.Key + " unchanged");

                form.ConfigFile = file;
                UI.Click(form, "saveToolStripMenuItem");
                Assert.Equal("Configuration saved", UI.Status(form));
                Assert.Equal("AlphaVM Launcher - test.emu", form.Text);

                // PopulateConfigTree then LoadConfig, in that order, reopens the saved file; the
                // values read back must equal the snapshot taken before saving.
                UI.Call(form, "PopulateConfigTree");
                UI.Call(form, "LoadConfig");
                Assert.Equal(changed, Values(form));
                Assert.Equal("Configuration loaded", UI.Status(form));
            }
        }

        [Fact]
        public void TheWrittenFileHoldsEachSection()
        {
            string file = Path.Combine(UI.TempDir(), "test.emu");
            using (MainForm form = UI.NewMainForm())
            {
                UI.Tag<DiskProperties>(form, "system/disk1").Image = "d1.dd";
                form.ConfigFile = file;
                UI.Click(form, "saveToolStripMenuItem");
            }
            string text = File.ReadAllText(file);
            // Removing carriage returns lets the check hold with either line ending; it pins
            // four-space indentation and the order num_cpus, type, interval_clock_freq.
            Assert.Contains("system {\n    num_cpus = 1;\n    type = es40;\n    interval_clock_freq = 1000;", text.Replace("\r", ""));
            Assert.Contains("memory {", text);
            Assert.Contains("serial com1 {", text);
            Assert.Contains("logo = yes;", text);
            Assert.Contains("scsi_disk disk1 {", text);
            // disk0 has no image, so its name must not appear, while disk1, given one, must.
            Assert.DoesNotContain("disk0", text);
            Assert.Contains("scsi_cdrom cdrom {", text);
            Assert.Contains("server = dummy;", text);
            Assert.Contains("mac_address = 0xaa0000000002;", text);
            Assert.Contains("logger {", text);
            Assert.Contains("launch {", text);
        }

        [Fact]
        public void OpeningAFileWithAnErrorKeepsTheTreeAndNamesTheLine()
        {
            string file = Path.Combine(UI.TempDir(), "bad.emu");
            // The third line, "type = ;", has no value; the second is valid, so a partial read
            // would already have set num_cpus to 2.
            File.WriteAllText(file, "system {\n  num_cpus = 2;\n  type = ;\n}\n");
            using (MainForm form = UI.NewMainForm())
            {
                object system = UI.Tag<SystemProperties>(form, "system");
                form.ConfigFile = file;
                using (MessageBoxAnswer box = new MessageBoxAnswer(DialogResult.OK))
                {
                    UI.Call(form, "LoadConfig");
                    Assert.Equal("Failed to load configuration", box.Caption);
                    // The message starts with the path and the line, here ":3:".
                    Assert.StartsWith(file + ":3:", box.Text);
                    Assert.Contains("invalid property value", box.Text);
                }
                // Assert.Same and NumCPUs still at 1 show that a failed load keeps the existing
                // system object and does not apply the 2 read before the error.
                Assert.Same(system, UI.Tag<SystemProperties>(form, "system"));
                Assert.Equal(1u, ((SystemProperties)system).NumCPUs);
                // Opening with FileShare.None throws if the file was left open after the error.
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
        }

        [Fact]
        public void TheLastFileIsOpenedAtStartAndAMissingOneIsForgotten()
        {
            string file = Path.Combine(UI.TempDir(), "last.emu");
            using (MainForm form = UI.NewMainForm())
            {
                UI.Tag<LogProperties>(form, "logger").File = "last.log";
                form.ConfigFile = file;
                UI.Click(form, "saveToolStripMenuItem");
                // Changed after saving, so the next form shows closing.log only if closing the
                // form saved the configuration.
                UI.Tag<LogProperties>(form, "logger").File = "closing.log";
                form.Close();
            }
            Assert.Equal(file, Properties.Settings.Default.LastConfigFile);
            // A plain new MainForm, so the LastConfigFile setting is what picks the file at start.
            using (MainForm form = new MainForm())
            {
                Assert.Equal(file, form.ConfigFile);
                Assert.Equal("closing.log", UI.Tag<LogProperties>(form, "logger").File);
                Assert.Equal("AlphaVM Launcher - last.emu", form.Text);
            }
            File.Delete(file);
            // With the file deleted, the next form must clear the setting and fall back to the
            // default log name vm.log.
            using (MainForm form = new MainForm())
            {
                Assert.Equal("", form.ConfigFile);
                Assert.Equal("", Properties.Settings.Default.LastConfigFile);
                Assert.Equal("vm.log", UI.Tag<LogProperties>(form, "logger").File);
            }
        }

        [Fact]
        public void NewResetsTheTreeAndDetachesTheFile()
        {
            using (MainForm form = UI.NewMainForm())
            {
                Dictionary<string, object> defaults = Values(form);
                ChangeEverything(form);
                form.ConfigFile = Path.Combine(UI.TempDir(), "test.emu");
                UI.Click(form, "saveToolStripMenuItem");
                // New must restore every default, clear ConfigFile, drop the file name from the
                // title and select the system node in the grid.
                UI.Click(form, "theToolNewConfig");
                Assert.Equal(defaults, Values(form));
                Assert.Equal("", form.ConfigFile);
                Assert.Equal("AlphaVM Launcher", form.Text);
                Assert.Same(UI.Node(form, "system").Tag, UI.Get<PropertyGrid>(form, "thePropertyGrid").SelectedObject);
            }
        }

        [Fact]
        public void ViewAsTextShowsTheAttachedFile()
        {
            string file = Path.Combine(UI.TempDir(), "view.emu");
            using (MainForm form = UI.NewMainForm())
            {
                form.ConfigFile = file;
                UI.Click(form, "saveToolStripMenuItem");
                UI.Click(form, "theVMViewConfigMenuItem");
                Assert.Equal(File.ReadAllText(file), ViewedText());
                form.ConfigFile = "";
                UI.Click(form, "theVMViewConfigMenuItem");
                Assert.Equal("", ViewedText());
            }
        }

        /// <summary>
        /// Returns the text of the first open ViewTextConfigForm's first control and closes that
        /// form, so the next view starts fresh; returns null if none is open.
        /// </summary>
        static string ViewedText()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is ViewTextConfigForm)
                {
                    string text = form.Controls[0].Text;
                    form.Close();
                    return text;
                }
            }
            return null;
        }
    }
}
