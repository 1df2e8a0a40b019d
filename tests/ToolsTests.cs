/*
 * Exercises the disk-image window, the log viewer menu item and the About and License windows.
 * MakeDisk writes its image while the form stays responsive. The tests therefore wait on its
 * status label and progress bar through UI.WaitFor, then check the image file on disk. Cancelling
 * or closing during a run must remove the partial file. The log viewer test puts a recording
 * script on PATH under the editor's name. Windows opened by menu items are found among the
 * application's open forms.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EmuLaunch.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// A new directory for each test, so each disk.dd starts absent unless the test writes it.
        /// </summary>
        string theDir = UI.TempDir();

        static T OpenForm<T>() where T : Form
        {
            // Last picks the most recently opened window of that type.
            return Application.OpenForms.OfType<T>().Last();
        }

        MakeDisk NewMakeDisk(string id, bool sparse)
        {
            MakeDisk form = new MakeDisk();
            form.Show();
            MakeDisk.Properties prop = UI.Get<MakeDisk.Properties>(form, "theProperties");
            prop.Id = id;
            prop.Sparse = sparse;
            // Every test writes its image to disk.dd in its own directory.
            prop.Image = Path.Combine(theDir, "disk.dd");
            return form;
        }

        [Theory]
        [InlineData(false, 102400)]
        [InlineData(true, 102431)]
        public void MakeDiskWritesAZeroImageOfTheModelsSize(bool sparse, int progress)
        {
            using (MakeDisk form = NewMakeDisk("rz22", sparse))
            {
                UI.Click(form, "theOkButton");
                Assert.True(UI.WaitFor(() => UI.Status(form) == "Created"), UI.Status(form));
                // The final progress value differs with the sparse mode: 102400 when written
                // normally, 102431 when sparse.
                Assert.Equal(progress, UI.Get<ProgressBar>(form, "theProgressBar").Value);
                // The OK button is enabled again once the run has finished.
                Assert.True(UI.WaitFor(() => UI.Get<Button>(form, "theOkButton").Enabled));
            }
            byte[] image = File.ReadAllBytes(Path.Combine(theDir, "disk.dd"));
            // Both modes give a file of 512 * 102432 = 52,445,184 bytes for the rz22 model, with
            // every byte zero.
            Assert.Equal(512 * 102432, image.Length);
            Assert.True(image.All(b => b == 0));
        }

        [Fact]
        public void MakeDiskAsksBeforeOverwriting()
        {
            File.WriteAllText(Path.Combine(theDir, "disk.dd"), "keep");
            using (MakeDisk form = NewMakeDisk("rz22", true))
            {
                using (MessageBoxAnswer box = new MessageBoxAnswer(DialogResult.No))
                {
                    // An existing file makes OK ask first, and No leaves the file untouched.
                    UI.Click(form, "theOkButton");
                    Assert.Equal("Create disk image", box.Caption);
                }
                Assert.Equal("Creation cancelled", UI.Status(form));
                Assert.Equal("keep", File.ReadAllText(Path.Combine(theDir, "disk.dd")));
            }
        }

        [Fact]
        public void ClosingMakeDiskDuringARunAbortsAndDeletesThePartialImage()
        {
            MakeDisk form = NewMakeDisk("rz59", false);
            UI.Click(form, "theOkButton");
            // Waiting for progress above zero makes sure the run has started writing before it is
            // interrupted.
            Assert.True(UI.WaitFor(() => UI.Get<ProgressBar>(form, "theProgressBar").Value > 0));
            // A name typed into the grid during the run names no file of this run.
            File.WriteAllText(Path.Combine(theDir, "other.dd"), "keep");
            UI.Get<MakeDisk.Properties>(form, "theProperties").Image = Path.Combine(theDir, "other.dd");
            using (MessageBoxAnswer box = new MessageBoxAnswer(DialogResult.Yes))
            {
                // The cancel button asks first; Yes ends the run, deletes the image being written
                // and closes the form.
                UI.Click(form, "theCancelButton");
                Assert.Equal("Cancel disk creation", box.Caption);
            }
            Assert.True(form.IsDisposed);
            // Only the file the run began with is deleted; other.dd, named in the grid afterwards,
            // keeps its content.
            Assert.False(File.Exists(Path.Combine(theDir, "disk.dd")));
            Assert.Equal("keep", File.ReadAllText(Path.Combine(theDir, "other.dd")));
        }

        [Fact]
        public void ClosingMakeDiskWindowDuringARunDeletesThePartialImage()
        {
            MakeDisk form = NewMakeDisk("rz59", false);
            UI.Click(form, "theOkButton");
            Assert.True(UI.WaitFor(() => UI.Get<ProgressBar>(form, "theProgressBar").Value > 0));
            // No MessageBoxAnswer is set up here, so closing the window must go through without a
            // question.
            form.Close();
            Assert.True(form.IsDisposed);
            Assert.False(File.Exists(Path.Combine(theDir, "disk.dd")));
        }

        [Fact]
        public void VMLogHandsTheLogFileToTheTextEditor()
        {
            string record = Path.Combine(theDir, "editor.txt");
            // The script records its arguments, so the file holds the path that was passed to the
            // editor.
            UI.Script(theDir, "notepad.exe", "echo \"$*\" > '" + record + "'");
            string path = Environment.GetEnvironmentVariable("PATH");
            // The ':' separator fits the Unix PATH, and the directory goes first so this script is
            // found before any other program of that name.
            Environment.SetEnvironmentVariable("PATH", theDir + ":" + path);
            try
            {
                using (MainForm form = UI.NewMainForm())
                {
                    UI.Tag<LogProperties>(form, "logger").File = Path.Combine(theDir, "vm.log");
                    UI.Click(form, "theVMLogMenuItem");
                    Assert.True(UI.WaitFor(() => File.Exists(record) && File.ReadAllText(record) != ""));
                    // echo adds the newline after the single argument.
                    Assert.Equal(Path.Combine(theDir, "vm.log") + "\n", File.ReadAllText(record));
                }
            }
            finally
            {
                // PATH belongs to the whole process, so it is restored even when an assertion
                // fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void AboutShowsTheNameAndVersion()
        {
            using (MainForm form = UI.NewMainForm())
            {
                UI.Click(form, "aboutToolStripMenuItem");
                // Disposing the About window closes it before the main form is disposed.
                using (AboutForm about = OpenForm<AboutForm>())
                    Assert.Equal("EmuLaunch\nVersion 1.0.0", about.Controls[0].Text);
            }
        }

        [Fact]
        public void LicenseShowsTheServersRefusal()
        {
            using (MainForm form = UI.NewMainForm())
            {
                UI.Click(form, "licenseToolStripMenuItem");
                using (LicenseForm license = OpenForm<LicenseForm>())
                {
                    // The window's first control is a grid that shows the licence data.
                    LicenseProperties prop = (LicenseProperties)((PropertyGrid)license.Controls[0]).SelectedObject;
                    Assert.Equal("login failed", prop.AccessStatus);
                    Assert.Equal(0u, prop.SerialNumber);
                    // Alongside the refusal, the serial number and all four counts are zero, the
                    // runtime limit is -1, and one CPU unit is still required.
                    Assert.Equal(0u, prop.TotalCPULicense + prop.AvailableCPULicense + prop.TotalMemoryLicense + prop.AvailableMemoryLicense);
                    Assert.Equal("unavailable", prop.ExpInfo);
                    Assert.Equal(-1, prop.RuntimeLimit);
                    Assert.Equal(1UL, prop.RequiredCPUUnits);
                }
            }
        }
    }
}
