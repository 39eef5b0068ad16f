// Example host program for the Office add-ins: starts one add-in in a stand-in Office application,
// prints its ribbon (each control's label and state from the add-in's callbacks), opens the given
// files (the document events the add-in handles) and clicks the given controls by id.
// Usage: mono OfficeHostExample.exe excel|powerpoint|project|visio [--open FILE]... [--click CONTROL_ID]...
using System;
using System.Collections.Generic;

namespace OfficeHostExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !OfficeHost.Hosts.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: OfficeHostExample excel|powerpoint|project|visio [--open FILE]... [--click CONTROL_ID]...");
                return 2;
            }

            var host = new OfficeHost(args[0]);
            string xml = host.Start();
            if (host.RibbonXml == null)
            {
                Console.Error.WriteLine("the add-in returned no ribbon");
                return 1;
            }

            Console.WriteLine("ribbon: {0} characters", xml.Length);
            foreach (string id in host.ControlIds())
                Console.WriteLine("  {0}: \"{1}\" enabled={2}", id, host.Get(id, "getLabel"), host.Get(id, "getEnabled"));

            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--open")
                {
                    host.Open(args[i + 1]);
                    Console.WriteLine("opened " + args[i + 1]);
                }
                else if (args[i] == "--click")
                {
                    bool cancelled = host.Click(args[i + 1]);
                    Console.WriteLine("clicked {0}{1}", args[i + 1], cancelled ? " (host action cancelled)" : string.Empty);
                }
                host.Idle();
            }

            host.Shutdown();
            return 0;
        }
    }
}
