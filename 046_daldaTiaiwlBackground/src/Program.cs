using System;
using System.Threading;
using daldaTia.Utilities;

namespace daldaTia.iwlBackground
{
	/// <summary>
	/// Starts the web client service manager and keeps it running until the process is told to
	/// end (Ctrl+C, SIGTERM or the session ending), then stops it.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var exit = new ManualResetEvent(false);
			using (WServiceManager manager = WServiceManagerFactory.CreateWebClientServiceManager())
			{
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; exit.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => exit.Set();
				if (!manager.Start())
				{
					Log.Error("iwlbackground: the web client service manager did not start");
					return -1;
				}
				exit.WaitOne();
				manager.Stop();
			}
			return 0;
		}
	}
}
