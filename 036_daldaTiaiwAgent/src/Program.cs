using System;
using System.Threading;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Start of the tray agent: one agent window per session, run on the message loop.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // one per session: a second start in the same session leaves at once
            using (var mutex = new Mutex(true, @"Local\daldaTia Work iwagent", out bool createdNew))
            {
                if (!createdNew)
                {
                    return;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FormAgent());
            }
        }
    }
}
