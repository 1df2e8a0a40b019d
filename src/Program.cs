/*
 * Starts the main form unless another instance already holds the named mutex, in which case it
 * shows a warning and exits.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace EmuLaunch
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
		Mutex m = new Mutex(false, "EmuLaunchRunOnceMutex");
		// Waits up to 100 ms for ownership. GC.KeepAlive keeps the mutex reachable until Run
		// returns, so it stays held while the form is open.
		if(m.WaitOne(100, false))
		{
            		Application.Run(new MainForm());
			GC.KeepAlive(m);
		}
		else
		{
			MessageBox.Show("EmuLaunch application is already running", "EmuLaunch", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
		}
        }
    }
}
