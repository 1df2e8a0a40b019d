/*
 * Gives the tests reach into the program's private fields, tree nodes and status labels through
 * reflection. It waits by pumping the UI thread's messages, since the forms, their timers and
 * their message boxes all run on the test thread. MessageBoxAnswer answers a modal box from a
 * Windows Forms timer that ticks inside the box's own message loop. Parallel test runs are
 * switched off for the assembly, which keeps tests that change the shared settings or the PATH
 * variable from overlapping.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EmuLaunch.Tests
{
    /// <summary>
    /// Reaches the private members of the program's forms, and waits while the UI thread's
    /// messages are handled.
    /// </summary>
    static class UI
    {
        /// <summary>
        /// Covers instance members of any visibility, so Get and Call reach private fields; static
        /// members are not found.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Resolved against the current directory when the class is first used.
        /// </summary>
        public static string Emulator = Path.GetFullPath("alphavm.exe");

        /// <summary>
        /// A shown main window with no remembered configuration file.
        /// </summary>
        public static MainForm NewMainForm()
        {
            // The setting is shared by every form in the process; clearing it keeps one test's
            // configuration file out of the next test.
            Properties.Settings.Default.LastConfigFile = "";
            MainForm form = new MainForm();
            // Show and DoEvents let the load handlers run before the test inspects the form.
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object obj, string name)
        {
            // A misspelled name makes GetField return null, and GetValue then throws a
            // NullReferenceException.
            return (T)obj.GetType().GetField(name, Any).GetValue(obj);
        }

        public static object Call(object obj, string name, params object[] args)
        {
            return obj.GetType().GetMethod(name, Any).Invoke(obj, args);
        }

        public static void Click(object form, string item)
        {
            // A Button is clicked directly; anything else must be a ToolStripItem, or the cast
            // throws.
            object control = Get<object>(form, item);
            if (control is Button)
                ((Button)control).PerformClick();
            else
                ((ToolStripItem)control).PerformClick();
        }

        public static TreeNode Node(MainForm form, string path)
        {
            TreeNodeCollection nodes = Get<TreeView>(form, "theConfigTree").Nodes;
            TreeNode node = null;
            // Each segment is looked up by node key, not by displayed text, so "system/com1"
            // reaches the node shown as "com1/tty0". A missing key yields null, and the next step
            // throws.
            foreach (string name in path.Split('/'))
            {
                node = nodes[name];
                nodes = node.Nodes;
            }
            return node;
        }

        public static T Tag<T>(MainForm form, string path)
        {
            return (T)Node(form, path).Tag;
        }

        public static string Status(object form)
        {
            return Get<ToolStripStatusLabel>(form, "theStatusLabel").Text;
        }

        /// <summary>
        /// Handles the UI thread's messages until the condition holds or ten seconds have passed.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Each round handles the queued messages, so that timers and process-exit events
            // raised on the UI thread can run, and then sleeps 20 ms.
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // The condition is checked once more after the loop, so a result that turns true right
            // at the ten-second limit still counts.
            return condition();
        }

        public static string TempDir()
        {
            // The GUID in "N" form makes the name unique; the directories are not deleted
            // afterwards.
            string dir = Path.Combine(Path.GetTempPath(), "emulaunch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes an executable shell script.
        /// </summary>
        public static string Script(string dir, string name, string body)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Waiting for chmod makes the script executable before its path is returned.
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }
    }

    /// <summary>
    /// Answers the next message box shown on this thread and records its caption and text.
    /// </summary>
    class MessageBoxAnswer : IDisposable
    {
        public string Caption;
        public string Text;
        Timer theTimer = new Timer();

        public MessageBoxAnswer(DialogResult answer)
        {
            theTimer.Interval = 50;
            // The timer ticks on this thread's message loop, which keeps running while a modal
            // message box is shown, so the handler can find the box and close it.
            theTimer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // The box is recognised by its type name, and its text is read from a private
                    // field of that form.
                    if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                    {
                        // Stopping the timer first means that only one box is answered; a later
                        // box needs a new instance.
                        theTimer.Stop();
                        Caption = form.Text;
                        Text = UI.Get<string>(form, "msgbox_text");
                        // Setting DialogResult on the modal form closes it and makes the box
                        // return the given answer.
                        form.DialogResult = answer;
                        return;
                    }
                }
            };
            theTimer.Start();
        }

        public void Dispose()
        {
            // Disposing stops the timer, so a box shown later is not answered, and Caption and
            // Text stay null if no box appeared.
            theTimer.Dispose();
        }
    }
}
