using System;
using System.Diagnostics;
using System.Threading;
using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    /// <summary>
    /// While a link's command runs, brings the dialogs (window class "#32770") of this process to
    /// the foreground, so a prompt raised from the background is not hidden behind the browser.
    /// Where the window functions are missing (no user32) the monitor stops itself.
    /// </summary>
    public sealed class WPopupMonitor : IfWPopupMonitor
    {
        private const int DEFAULT_INTERVAL_IN_SECONDS = 1;
        private readonly object _lock = new object();
        private Timer _timer;

        public static Func<IfWPopupMonitor> CreateInstance { get; set; } = () => new WPopupMonitor();

        public void Start()
        {
            Start(DEFAULT_INTERVAL_IN_SECONDS);
        }

        public void Start(int intervalInSeconds)
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = new Timer(_ => BringPopupsForward(), null, 0, intervalInSeconds * 1000);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void BringPopupsForward()
        {
            try
            {
                uint self = (uint)Process.GetCurrentProcess().Id;
                IntPtr hwnd = IntPtr.Zero;
                while ((hwnd = StaticMethods.FindWindowEx(IntPtr.Zero, hwnd, "#32770", null)) != IntPtr.Zero)
                {
                    uint pid = 0;
                    StaticMethods.GetWindowThreadProcessId(hwnd, ref pid);
                    if (pid == self)
                    {
                        StaticMethods.SetForegroundWindow(hwnd);
                    }
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                Log.Debug("popup monitor stopped, no window functions: " + e.Message);
                Stop();
            }
        }
    }
}
