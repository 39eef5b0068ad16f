/*
 * Runs the background process as one instance per session: a named mutex decides at startup
 * whether this process may continue, and then configuration reading and plug-ins are loaded. A
 * loop repeats until the scheduler reports the Outlook shutdown event. On each pass it either runs
 * a FilerMonitor until Monitor returns and then cleans it up, or, when no filing service is
 * enabled, blocks on a shared ManualResetEvent that OnConfigChanged sets. The finally block tears
 * down the notification window, any monitor still held and configuration reading, then releases
 * the mutex, and the process ends by killing itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.Utilities;
using dalveMex;
using dalveMexObjects;
using daldaTia.iwObjects;
using static dalveMex.ConfigFileReader;

namespace iwWCS
{
    public class Program
    {
        /// <summary>
        /// Shared between the Main loop, which waits on it and resets it, and OnConfigChanged,
        /// which sets it. It must exist before OnConfigChanged can run, because the handler calls
        /// Set on it.
        /// </summary>
        internal static ManualResetEvent whConfigFileChangedEvent = null;

        /// <summary>
        /// The mutex requests ownership when it is created, and its Local\ name scopes it to the
        /// current session. The zero-timeout WaitOne in Main then decides whether this process
        /// proceeds.
        /// </summary>
        private static Mutex _mutex = new Mutex(
            true,
            "Local\\{B3289108-7981-42CD-B3D5-F6F1C9F1FF72}");

        [STAThread]
        private static void

        Main()
        {
            // With a zero timeout this returns at once, giving false when another process in the
            // session holds the mutex, so a second instance logs and exits before it touches any
            // configuration.
            if (!_mutex.WaitOne(TimeSpan.Zero, true))
            {
                Log.Info("only one instance of iwwcs allowed at a time");
                return;
            }
            Startup.FixEnvironmentVariables();

            FilerMonitor oFilerMonitor = null;
            NotifyWindow notificationWindow = null;

            try
            {
                notificationWindow = new NotifyWindow();
                // The window is created on a thread-pool task, so Main goes on to configuration
                // startup without waiting for it.
                Task.Run(() =>
                {
                    notificationWindow.CreateNotificationWindow();
                });

                ConfigFileReader.Startup();
                // Created after ConfigFileReader.Startup and before the loop, which is the first
                // place that waits on it or resets it.
                whConfigFileChangedEvent = new ManualResetEvent(false);
                WCSPluginLoader.LoadPlugIns();

                daldaTia.iwObjects.WProdCloudLog.Info("iwWCS process started");

                do
                {
                    // Checked again on every pass, so a configuration change that enables a
                    // service takes effect on the next iteration.
                    if (IsWCSEnabled())
                    {
                        // Monitor blocks until it returns. Setting the reference to null
                        // afterwards keeps the finally block from calling Cleanup a second time.
                        oFilerMonitor = new FilerMonitor();
                        oFilerMonitor.Monitor();
                        oFilerMonitor.Cleanup();

                        Log.Info("Filer monitor cleanup");

                        oFilerMonitor = null;

                        // Clears any change signalled while monitoring ran, so a later wait in the
                        // disabled branch does not return at once.
                        whConfigFileChangedEvent.Reset();
                    }
                    else
                    {
                        Log.Info("All filers are disabled.");
                        // The handler is attached only for the wait. Removing a new delegate for
                        // the same static method still detaches the one that was added.
                        ConfigFileReader.OnConfigChange += new ConfigFileChange(OnConfigChanged);
                        // Waits with no timeout, so the shutdown condition is checked only after a
                        // configuration change wakes the loop.
                        whConfigFileChangedEvent.WaitOne();
                        ConfigFileReader.OnConfigChange -= new ConfigFileChange(OnConfigChanged);
                        whConfigFileChangedEvent.Reset();
                    }
                }while (Scheduler.Instance.IsOutlookShutdownEventRaised() == false);
                Log.Info("Main: Received shutdown event.");
            }
            catch (Exception exc)
            {
                Log.Fatal(exc.ToString());
            }
            finally
            {
                if (notificationWindow != null)
                {
                    notificationWindow.DestroyNotificationWindow();
                    notificationWindow = null;
                }

                if (oFilerMonitor != null)
                {
                    oFilerMonitor.Cleanup();
                    oFilerMonitor = null;
                }

                ConfigFileReader.Shutdown();
                _mutex.ReleaseMutex();
            }

            daldaTia.iwObjects.WProdCloudLog.Info("iwWCS process shutdown");

            Log.Info("Terminating iwWCS");
            // Kill ends the process right after the final log lines, whatever other threads, such
            // as the notification window task, are still running.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        protected static bool IsWCSEnabled()
        {
            // True when any one of the six services is enabled. All six false sends Main into the
            // wait for a configuration change.
            return ConfigFileReader.EnableInboxFiler ||
                ConfigFileReader.ClientSideSendAndFile ||
                ConfigFileReader.EnableMappedFolder ||
                ConfigFileReader.EnableMailboxSync ||
                ReconciliationService.IsServiceEnabled() ||
                SearchKeyIndexBuilder.IsServiceEnabled();
        }

        private static void OnConfigChanged()
        {
            // Runs on whatever thread raises OnConfigChange. Setting the event releases the
            // WaitOne in Main.
            whConfigFileChangedEvent.Set();
            Log.Debug("Config file changed");
        }
    }
}
