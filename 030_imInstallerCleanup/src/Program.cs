using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using jalvoTra;
using mibeRex;
using Microsoft.Win32;

namespace imInstallerCleanup
{
    /// <summary>
    /// Removes earlier installs of a product, as telveTo runs it:
    ///   /s silent (no message boxes), /k "product" keep the current install and clean up the
    ///   earlier ones (delete their folders and Uninstall entries), /x "product" uninstall every
    ///   install of the product, /l "log" log file, /uninstall also remove the client's PDF-reader
    ///   plug-in temp folders. Exit code 0 when every install was handled, else -1.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            bool silent = false, uninstall = false;
            string product = null;
            var removeType = ERemoveType.Cleanup;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i].Trim().ToLowerInvariant())
                {
                    case "/s": silent = true; break;
                    case "/uninstall": uninstall = true; break;
                    case "/k": removeType = ERemoveType.Cleanup; product = Next(args, ref i); break;
                    case "/x": removeType = ERemoveType.Uninstall; product = Next(args, ref i); break;
                    case "/l": WLogger.LogFile = Next(args, ref i) ?? WLogger.LogFile; break;
                }
            }

            if (string.IsNullOrEmpty(product))
            {
                Console.WriteLine("Usage: imInstallerCleanup [/s] /k|/x \"product\" [/l \"log\"] [/uninstall]");
                return -1;
            }

            try
            {
                WLogger.Info($"imInstallerCleanup {string.Join(" ", args)}");
                var installs = new Dictionary<string, IWAppInfo>();
                WRegMgr.GetRegBaseKey(WConstants.RegKey.KEY_UNINSTALL, string.Empty, product, RegistryHive.LocalMachine, ref installs);
                WRegMgr.GetRegWoW6432ProcInfo(WConstants.RegKey.KEY_UNINSTALL_WOW6432, string.Empty, product, ref installs);

                // /k keeps the current install: only the earlier ones are cleaned up.
                var current = removeType == ERemoveType.Cleanup ? WRegMgr.GetCurrentProduct(installs) : null;
                var runningApps = GetRunningApps();
                var cleanedGuids = new List<string>();
                var result = true;
                foreach (var guid in installs.Keys.Where(g => g != current?.Guid))
                {
                    result &= GuidHandler.CreateInstance(guid, removeType, silent).Cleanup(cleanedGuids, runningApps);
                }

                if (uninstall)
                {
                    result &= RemovePluginTempFolders();
                }

                WLogger.Info($"imInstallerCleanup result: {result}");
                return result ? 0 : -1;
            }
            catch (Exception e)
            {
                WLogger.Error(e);
                Console.WriteLine(e.Message);
                return -1;
            }
        }

        private static string Next(string[] args, ref int i)
        {
            return ++i < args.Length ? args[i].Trim().Trim('"') : null;
        }

        /// <summary>
        /// The client's own programs that are running, with their folders, so the folders in use
        /// are left alone.
        /// </summary>
        private static List<IWRunningApp> GetRunningApps()
        {
            var names = new[]
            {
                WConstants.CommonAppName.IW_AGENT, WConstants.CommonAppName.IW_SINGLETON, WConstants.CommonAppName.IW_AGENTBACKGROUND,
                WConstants.CommonAppName.IWL_BACKGROUND, WConstants.CommonAppName.IW_WCS, WConstants.CommonAppName.IWLNRL
            };
            var apps = new List<IWRunningApp>();
            foreach (var process in names.SelectMany(Process.GetProcessesByName))
            {
                try
                {
                    apps.Add(new WRunningApp(process.ProcessName, new SxSMakeData
                    {
                        ProcessId = process.Id,
                        WorkLocation = Path.GetDirectoryName(process.MainModule.FileName)
                    }));
                }
                catch (Exception e)
                {
                    WLogger.Error(e);
                }
            }

            return apps;
        }

        private static bool RemovePluginTempFolders()
        {
            if (Process.GetProcesses().Any(p => AcrobatHandler.IsAcrobatProcess(p.ProcessName)))
            {
                WLogger.Error("Acrobat is running, its daldaTia plug-in folders are left.");
                return false;
            }

            var result = true;
            foreach (var path in AcrobatHandler.GetdaldaTiaPluginTempPaths())
            {
                try
                {
                    result &= WUtility.DeleteFolderAndFiles(path);
                }
                catch (Exception e)
                {
                    WLogger.Error(e);
                    result = false;
                }
            }

            return result;
        }
    }
}
