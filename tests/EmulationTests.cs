/*
 * Drives the main window through whole emulator runs. Prepare builds a form whose launcher, log
 * file and both serial terminals all point into a fresh temporary directory. Each test clicks the
 * start and stop items, and its assertions read the files that the child processes write there.
 * Running and Stopped check the status label and the enabled state of the paired toolbar and menu
 * items. UI.WaitFor pumps messages until the asynchronous exit of the process shows on the form.
 * Every test that starts the emulator ends it before the form is disposed.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EmuLaunch.Tests
{
    public class EmulationTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty directory,
        /// and the files it reads start out absent.
        /// </summary>
        string theDir = UI.TempDir();

        /// <summary>
        /// A main window with a saved configuration that runs the emulator stand-in, and whose
        /// serial ports start a script that records its arguments in term.txt.
        /// </summary>
        MainForm Prepare()
        {
            MainForm form = UI.NewMainForm();
            UI.Tag<LaunchProperties>(form, "launch").Executable = UI.Emulator;
            UI.Tag<LogProperties>(form, "logger").File = Path.Combine(theDir, "vm.log");
            // The script appends "$*" with >>, so each terminal start adds one line holding its
            // arguments, and the lines of both starts accumulate in term.txt.
            string terminal = UI.Script(theDir, "term", "echo \"$*\" >> '" + Path.Combine(theDir, "term.txt") + "'");
            foreach (string com in new[] { "com1", "com2" })
            {
                UI.Tag<ComProperties>(form, "system/" + com).Executable = terminal;
                // Each port is raised by 150; for com2 this gives the port 20151 that the first
                // test expects in the log.
                UI.Tag<ComProperties>(form, "system/" + com).Port += 150;
            }
            // The space in the file name is carried into the log line that the first test checks
            // as "configuration ... in ...".
            form.ConfigFile = Path.Combine(theDir, "my config.emu");
            return form;
        }

        /// <summary>
        /// True only when both start items are disabled and both stop items are enabled; the status
        /// text is left to the callers.
        /// </summary>
        static bool Running(MainForm form)
        {
            return !UI.Get<ToolStripItem>(form, "theToolStart").Enabled && UI.Get<ToolStripItem>(form, "theToolStop").Enabled
                && !UI.Get<ToolStripItem>(form, "theStartMenuItem").Enabled && UI.Get<ToolStripItem>(form, "theStopMenuItem").Enabled;
        }

        /// <summary>
        /// Only the start of the status is compared, so a suffix such as the exit code in "Stopped
        /// [1a]" still matches.
        /// </summary>
        static bool Stopped(MainForm form)
        {
            return UI.Status(form).StartsWith("Stopped") && UI.Get<ToolStripItem>(form, "theToolStart").Enabled
                && !UI.Get<ToolStripItem>(form, "theToolStop").Enabled && UI.Get<ToolStripItem>(form, "theStartMenuItem").Enabled;
        }

        static string Read(string file)
        {
            // FileShare.ReadWrite lets the file be read while the emulator or a terminal script
            // still holds it open for writing. OpenOrCreate makes a file that is not written yet
            // read as empty instead of throwing, which keeps the WaitFor polls going.
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void StartRunsTheEmulatorLogsItsOutputAndStartsTheTerminals()
        {
            using (MainForm form = Prepare())
            {
                // The click returns with the status already "Started" and the process stored in
                // theEmulator, while the log and terminal files fill in later; hence the waits
                // below.
                UI.Click(form, "theToolStart");
                Process emulator = UI.Get<Process>(form, "theEmulator");
                try
                {
                    Assert.Equal("Started", UI.Status(form));
                    Assert.True(Running(form));
                    // The configuration is saved to ConfigFile as part of starting.
                    Assert.Contains("launch {", File.ReadAllText(form.ConfigFile));
                    string log = Path.Combine(theDir, "vm.log");
                    Assert.True(UI.WaitFor(() => Read(log).Contains("emulation running")), Read(log));
                    Assert.Contains("configuration " + form.ConfigFile + " in " + theDir, Read(log));
                    Assert.Contains("com2 listening on port 20151", Read(log));
                    string term = Path.Combine(theDir, "term.txt");
                    // The two terminals run side by side, so their lines may come in either order.
                    Assert.True(UI.WaitFor(() => Read(term).Split('\n').Length == 3), Read(term));
                    // Each of the two lines ends with '\n', so Split gives three parts with an
                    // empty last one; sorted, the empty string comes first.
                    Assert.Equal(new[] { "", "-load belnotra_com1", "-load belnotra_com2" }, Read(term).Split('\n').OrderBy(l => l));
                }
                finally
                {
                    // Killing the process ends the run without the stop question, and waiting for
                    // Stopped lets the form handle the exit before it is disposed.
                    emulator.Kill();
                    UI.WaitFor(() => Stopped(form));
                }
            }
        }

        [Fact]
        public void StopAsksThenKillsTheEmulator()
        {
            using (MainForm form = Prepare())
            {
                // Starting from the menu and stopping from the toolbar covers both item pairs
                // between the two tests.
                UI.Click(form, "theStartMenuItem");
                Process emulator = UI.Get<Process>(form, "theEmulator");
                using (MessageBoxAnswer box = new MessageBoxAnswer(DialogResult.No))
                {
                    // Answering No to the stop question leaves the process alive and the controls
                    // in the running state.
                    UI.Click(form, "theStopMenuItem");
                    Assert.Equal("Stop Emulation", box.Caption);
                }
                Assert.False(emulator.HasExited);
                Assert.True(Running(form));

                using (new MessageBoxAnswer(DialogResult.Yes))
                    UI.Click(form, "theToolStop");
                Assert.True(UI.WaitFor(() => Stopped(form)), UI.Status(form));
                Assert.True(emulator.HasExited);
                // A second start on the same form must work after a stop, as the status and the
                // log show.
                UI.Click(form, "theStartMenuItem");
                Assert.Equal("Started", UI.Status(form));
                Assert.True(UI.WaitFor(() => Read(Path.Combine(theDir, "vm.log")).Contains("emulation running")), Read(Path.Combine(theDir, "vm.log")));
                using (new MessageBoxAnswer(DialogResult.Yes))
                    UI.Click(form, "theToolStop");
                Assert.True(UI.WaitFor(() => Stopped(form)), UI.Status(form));
            }
        }

        [Fact]
        public void TheEmulatorsOwnExitRestoresTheControlsAndShowsItsCode()
        {
            using (MainForm form = Prepare())
            {
                // The script writes to standard error and exits with 26; with both terminals
                // switched off, only this script runs.
                UI.Tag<LaunchProperties>(form, "launch").Executable = UI.Script(theDir, "fails", "echo failing >&2; exit 26");
                UI.Tag<ComProperties>(form, "system/com1").Launch = false;
                UI.Tag<ComProperties>(form, "system/com2").Launch = false;
                UI.Click(form, "theToolStart");
                Assert.True(UI.WaitFor(() => Stopped(form)), UI.Status(form));
                // The exit code is shown in hexadecimal: 26 appears as [1a].
                Assert.Equal("Stopped [1a]", UI.Status(form));
                // Standard error reaches the same log file as the output.
                Assert.Contains("failing", Read(Path.Combine(theDir, "vm.log")));
            }
        }

        [Fact]
        public void ClosingTheWindowWhileTheEmulatorRunsAsksFirst()
        {
            using (MainForm form = Prepare())
            {
                UI.Click(form, "theStartMenuItem");
                Process emulator = UI.Get<Process>(form, "theEmulator");
                using (MessageBoxAnswer box = new MessageBoxAnswer(DialogResult.No))
                {
                    // Closing while the emulator runs asks first, and No cancels the close, so the
                    // window stays shown and the process keeps running.
                    form.Close();
                    Assert.Equal("Close the application", box.Caption);
                }
                Assert.True(form.Visible);
                Assert.False(emulator.HasExited);
                emulator.Kill();
                Assert.True(UI.WaitFor(() => Stopped(form)));
            }
        }

        [Fact]
        public void StartChecksInOrderAndStopsAtTheFirstFailure()
        {
            // This process shares its name with the script set as the executable below, and it is
            // what makes the last check report a running machine.
            Process sleep = Process.Start("sleep", "30");
            try
            {
                using (MainForm form = Prepare())
                {
                    LaunchProperties launch = UI.Tag<LaunchProperties>(form, "launch");
                    launch.Executable = "";
                    launch.WorkingDirectory = Path.Combine(theDir, "missing");
                    UI.Tag<LogProperties>(form, "logger").File = Path.Combine(theDir, "missing", "vm.log");
                    // The configuration file is deleted so that the final assertion can show that
                    // no refused start saves it.
                    File.Delete(form.ConfigFile);

                    // Each step fixes one fault, and the next message shows the next check in
                    // order: executable set, executable exists, working directory exists, log
                    // directory exists, no process already running.
                    Assert.Equal("Virtual machine executable is not specified", StartMessage(form));
                    launch.Executable = Path.Combine(theDir, "missing.exe");
                    Assert.Equal("The specified virtual machine executable does not exist", StartMessage(form));
                    launch.Executable = UI.Script(theDir, "sleep", "");
                    Assert.Equal("The working directory is specified but does not exist.", StartMessage(form));
                    launch.WorkingDirectory = theDir;
                    // A log file in a missing directory also stops the start, but without a
                    // message box: Text stays null while the start button stays enabled.
                    Assert.Null(StartMessage(form));
                    UI.Tag<LogProperties>(form, "logger").File = Path.Combine(theDir, "vm.log");
                    Assert.Equal("Virtual machine is already running.", StartMessage(form));
                    Assert.False(File.Exists(form.ConfigFile));
                    // An empty status shows that no attempt got as far as starting.
                    Assert.Equal("", UI.Status(form));
                }
            }
            finally
            {
                // Killed in finally so the 30-second process does not stay behind when an
                // assertion fails.
                sleep.Kill();
            }
        }

        static string StartMessage(MainForm form)
        {
            // The OK answer closes whatever box the click shows; Text stays null when no box is
            // shown.
            using (MessageBoxAnswer box = new MessageBoxAnswer(DialogResult.OK))
            {
                UI.Click(form, "theToolStart");
                // DoEvents handles the messages queued by the click before the start button is
                // checked.
                Application.DoEvents();
                // An enabled start button means that the start was refused.
                Assert.True(UI.Get<ToolStripItem>(form, "theToolStart").Enabled);
                return box.Text;
            }
        }
    }
}
