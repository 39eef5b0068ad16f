/*
 * Entry point that hands the raw arguments to a tool runner and returns its result as the process
 * exit code.
 */
using System;

namespace daldaTia.Work.Tools
{
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  internal class Program
  {
    protected Program()
    {
    }

    [STAThread]
    private static int Main(string[] args)
    {
      WToolRunner runner = new WToolRunner();
      return runner.Execute(args);
    }
  }
}
