/*
 * Starts the application. It first takes a named global mutex so that only one instance runs at a
 * time. The command-line arguments then choose between running an action with no window and
 * returning its exit code, or opening the main form, which gets the app info the argument handler
 * built. Any exception is logged, shown in a message box and turned into exit code -1. The finally
 * block gives up the mutex on every path that still holds it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using jalvoTra;

namespace telveTo
{
    internal static class Program
    {
        /// <summary>
        /// Holds the single-instance mutex for the whole run, and null when this process does not
        /// own it.
        /// </summary>
        private static Mutex _mutex = null;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            try
            {
                _mutex = new Mutex(true, @"Global\{8D22DB66-B9F8-42E5-A59E-FB3A147BBE50}}", out bool bFirstInstance);
                if (!bFirstInstance)
                {
                    // A second instance does not own the mutex, so it only disposes its handle and
                    // clears the field. This keeps the finally block from calling ReleaseMutex on
                    // a mutex it never acquired, which would throw.
                    _mutex.Dispose();
                    _mutex = null;
                    Console.WriteLine("Already running! Exiting the application.");
                    return -1;
                }

                WHandleCmdlineRequests cmdInfo = new WHandleCmdlineRequests(args);
                // Silent commands return their own exit code straight away, and no window is
                // created.
                if (cmdInfo.IsCommandNoUI)
                {
                    return cmdInfo.PerformSilentAction();
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm(cmdInfo.AppInfoManager));

                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("Main: " + e.Message);
                WLogger.Error(e);
                WMessageBoxEx.Show(e.Message, @"daldaTia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return -1;
            }
            finally
            {
                _mutex?.ReleaseMutex();
                _mutex?.Dispose();
            }
        }
    }
}
