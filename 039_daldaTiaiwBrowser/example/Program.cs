// Example host of the browser pane: shows the pane in a window, navigates it to the given page with
// the token as the X-Auth-Token session cookie, then prints the address and title it shows.
// The window stays open until closed (--close: closes when the page has loaded).
// Usage: mono BrowserPaneExample.exe URL [TOKEN] [--close]
using System;
using System.Linq;
using System.Windows.Forms;
using daldaTia.iwBrowser;

namespace BrowserPaneExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            bool close = args.Contains("--close");
            args = args.Where(a => a != "--close").ToArray();
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BrowserPaneExample URL [TOKEN] [--close]");
                return 2;
            }
            string token = args.Length > 1 ? args[1] : "";
            int rc = 1;
            var form = new Form { Text = "Browser pane", Width = 420, Height = 640 };
            var pane = new WDotNetBrowserControl(token, 400, 600, IntPtr.Zero, "en-US",
                System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BrowserPaneExample"));
            pane.Dock = DockStyle.Fill;
            form.Controls.Add(pane);
            form.Shown += (s, e) =>
            {
                pane.ShowPage(args[0], token, new Uri(args[0]).Host);
                Console.WriteLine("url: " + pane.GetURL());
                Console.WriteLine("loaded: " + pane.DocumentLoaded);
                rc = pane.DocumentLoaded ? 0 : 1;
                if (close)
                {
                    form.Close();
                }
            };
            Application.Run(form);
            return rc;
        }
    }
}
