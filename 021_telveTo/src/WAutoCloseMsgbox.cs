using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using daldaTia.Utilities;

namespace telveTo
{
    /// <summary>
    /// Show auto close message box
    /// </summary>
    public class WAutoCloseMsgbox
    {
        private readonly WScheduler _timer;
        private volatile bool _processClosed;
        /// <summary>
        /// 16 is the Win32 WM_CLOSE message value (0x0010).
        /// </summary>
        private const int WM_CLOSE = 16;
        private readonly object _lock = new object();

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="text">text of message box</param>
        /// <param name="caption">caption of message box</param>
        /// <param name="processName">name of monitoring process</param>
        /// <param name="buttons">message box buttons</param>
        /// <param name="timerResult">return value when the monitoring process closed</param>
        protected WAutoCloseMsgbox(string text, string caption, string processName, MessageBoxButtons buttons = MessageBoxButtons.OKCancel, DialogResult timerResult = DialogResult.OK)
        {
            // With no process name nothing is shown or watched, and Result stays at its default
            // value of None.
            if (string.IsNullOrEmpty(processName)) { return; }
            this.Caption = caption;
            this.ProcessName = processName;
            this.IsProcessClosed = false;
            // The process is polled once per second while the message box is open.
            _timer = new WScheduler() { Interval = 1000 };
            _timer.Tick += Timer_Tick;
            _timer.Start();
            // MessageBox.Show blocks here while the timer keeps ticking on the UI message loop;
            // the using block disposes the timer once the box is closed.
            using (_timer)
            {
                this.Result = MessageBox.Show(text, caption, buttons);
                if (this.IsProcessClosed)
                {
                    // When the watched process ended and the box was closed by the timer, the
                    // given timerResult replaces the result produced by the WM_CLOSE.
                    this.Result = timerResult;
                }
            }
        }

        private DialogResult Result { get; set; }

        private bool IsProcessClosed
        {
            get { return _processClosed; }
            set
            {
                // Writes are locked and the field is volatile, so the flag read after the box
                // closes sees the timer's write.
                lock (_lock) { _processClosed = value; }
            }
        }

        private string Caption { get; set; }
        private string ProcessName { get; set; }

        /// <summary>
        /// handle the tick event of timer
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            //stop timer immediately to avoid double handling
            _timer.Stop();

            //restart timer until the monitoring process exited
            if (this.IsProcessRunning())
            {
                // The timer is stopped during the check and restarted afterwards, so a slow
                // process query cannot overlap the next tick.
                _timer.Start();
                return;
            }

            //message box closed by the monitoring process
            this.IsProcessClosed = true;

            //stop handling tick event
            _timer.Tick -= Timer_Tick;

            //close the owned form
            var hwnd = NativeMethods.FindWindow("#32770", Caption);
            // "#32770" is the standard dialog window class; the box is found by its caption, so
            // another dialog with the same caption could be closed instead.
            if (hwnd != IntPtr.Zero)
            {
                NativeMethods.SendMessage(hwnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }

        }

        /// <summary>
        /// Static method to show a auto close message box
        /// </summary>
        /// <param name="text">text of message box</param>
        /// <param name="caption">caption of message box</param>
        /// <param name="processName">name of monitoring process</param>
        /// <param name="buttons">message box buttons</param>
        /// <param name="timerResult">return value when the monitoring process closed</param>
        public static DialogResult Show(string text, string caption, string processName, MessageBoxButtons buttons = MessageBoxButtons.OKCancel, DialogResult timerResult = DialogResult.OK)
        {
            return new WAutoCloseMsgbox(text, caption, processName, buttons, timerResult).Result;
        }

        /// <summary>
        /// check whether the monitoring process is running
        /// </summary>
        /// <returns>the monitoring process is running or not</returns>
        private bool IsProcessRunning()
        {
            var s = Process.GetProcessesByName(this.ProcessName);
            // An empty array means no process with that name is running, which ends the wait.
            return (s != null) && s.Any();
        }
    }
}
