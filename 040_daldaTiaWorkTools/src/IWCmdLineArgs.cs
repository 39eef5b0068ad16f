/*
 * Contract for the parsed command-line options that drive a tool run.
 */
namespace daldaTia.Work.Tools
{
  public interface IWCmdLineArgs
  {
    bool Parse(string[] args);

    bool Debugger { get; }
    bool Help { get; }
    string ServerUrl { get; }
  }
}
