using System.Collections.Generic;

namespace mibeRex
{
  /// <summary>
  /// What an installer's Uninstall registry entry tells: the key name (Guid) and the commands.
  /// </summary>
  public interface IWAppInfoInstallerBase
  {
    string Guid { get; }
    string ModifyPath { get; }
    string UninstallString { get; }
    string QuietUninstallString { get; }
  }

  /// <summary>
  /// One installed package read from an Uninstall entry, and which installer made it.
  /// </summary>
  public interface IWAppInfo : IWAppInfoInstallerBase
  {
    string DisplayName { get; }
    string DisplayVersion { get; }
    string InstallLocation { get; }
    string InstallSource { get; }
    string InstallDate { get; }
    string ProductGuid { get; }
    string BundleCachePath { get; }
    int VersionMajor { get; }
    int VersionMinor { get; }
    bool IsInstallShield { get; }
    bool IsMsi { get; }
    bool IsBundle { get; }
    bool IsSxSBundle { get; }
  }

  /// <summary>
  /// The installed product, its bundle and the requests read from the command line.
  /// </summary>
  public interface IWAppInfoManager
  {
    string ProductName { get; set; }
    bool RequestUninstall { get; set; }
    bool RequestSilentCleanup { get; }
    bool RequestSilentUninstall { get; }
    bool RequestSilentRepair { get; }
    bool CustomLog { get; set; }
    Dictionary<string, IWAppInfo> GetInstalledPackages();
    IWAppInfo GetCurrentProduct();
    IWAppInfo GetDependentPackage(IWAppInfo appInfo);
    IWAppInfo GetCurrentBundle();
    bool HasDependents(string guid);
  }

  /// <summary>
  /// A running program of the client and the folder it runs from.
  /// </summary>
  public interface IWRunningApp
  {
    string Name { get; set; }
    int ProcessId { get; set; }
    string RunningLocation { get; set; }
    string BuildVersion { get; set; }
  }

  /// <summary>
  /// Finds running Office/Acrobat programs and asks the user to close them.
  /// </summary>
  public interface IWProcessHandler
  {
    string AnyIntegratedAppRunning();
    string AnyOfficeAppRunning();
    string AnyAcrobatRunning();
    bool CloseAnyRunningApp(string productName);
  }
}
