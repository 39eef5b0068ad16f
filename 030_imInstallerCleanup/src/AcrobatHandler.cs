/*
 * Finds the "daldaTia_temp" folders tied to an Adobe Acrobat or Acrobat Reader DC install, and
 * recognises Acrobat process names. GetdaldaTiaPluginTempPaths first resolves the installer folder
 * through GetInstallerPath. That method tries the 64-bit registry view and then the 32-bit one,
 * and in each view reads the Reader key before the Acrobat key. A value whose folder does not
 * exist is discarded. If no installer folder is found, nothing is searched, not even the fixed
 * Program Files locations.
 */
using mibeRex;
using jalvoTra;
using daldaTia.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WorkDirectoryInfo = daldaTia.Utilities.IWorkDirectoryInfo;

namespace imInstallerCleanup
{
	public static class AcrobatHandler
	{
		/// <summary>
		/// procName must be a bare name without extension: "AcroRd32" matches after lower-casing,
		/// but "AcroRd32.exe" does not.
		/// </summary>
		public static bool IsAcrobatProcess(string procName)
		{
			return AcrobatExes.Contains(procName.ToLowerInvariant());
		}

		public static string[] GetdaldaTiaPluginTempPaths()
		{
			string acrobatDCInstallerPath = GetInstallerPath();
			if (string.IsNullOrEmpty(acrobatDCInstallerPath) || !IWorkDirectory.Exists(acrobatDCInstallerPath))
			{
				WLogger.Info("Acrobat is not installed");
				return Array.Empty<string>();
			}
			var paths = new List<string>();

			var directories = WorkDirectoryInfo.CreateInstance(acrobatDCInstallerPath).GetDirectories("daldaTia_temp", SearchOption.AllDirectories);
			if (directories?.Any() == true)
			{
				// Of all nested matches, only the first one whose parent folder is "plug_ins" (any
				// case) is kept.
				var handlerPath = directories.FirstOrDefault(di => di.Parent.Name.Equals("plug_ins", StringComparison.OrdinalIgnoreCase))?.FullName;
				if (!string.IsNullOrEmpty(handlerPath))
				{
					paths.Add(handlerPath);
				}
			}

			const string ipluginTempFolderName = "daldaTia_temp";
			var iDMSHandlerPath64 = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "daldatia\\work10", ipluginTempFolderName);
			if (IWorkDirectory.Exists(iDMSHandlerPath64))
			{
				paths.Add(iDMSHandlerPath64);
			}
			// Lower-cases the path and drops " (x86)", so "...\Program Files
			// (x86)\daldatia\work10\daldaTia_temp" becomes "...\program
			// files\daldatia\work10\daldatia_temp", the 64-bit Program Files counterpart.
			iDMSHandlerPath64 = iDMSHandlerPath64.ToLowerInvariant().Replace(" (x86)", "");
			if (IWorkDirectory.Exists(iDMSHandlerPath64))
			{
				paths.Add(iDMSHandlerPath64);
			}

			return paths.ToArray();
		}

		private static string GetInstallerPath()
		{
			string acrobatDCInstallerPath = string.Empty;

			using (var regBaseKey = WRegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			{
				acrobatDCInstallerPath = GetInstallerPath(regBaseKey);
			}

			// The 32-bit view is read only when the 64-bit view gave no usable folder.
			if(string.IsNullOrEmpty(acrobatDCInstallerPath))
			{
				using (var regBaseKey = WRegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					acrobatDCInstallerPath = GetInstallerPath(regBaseKey);
				}
			}

			return acrobatDCInstallerPath;
		}

		private static string GetInstallerPath(IWRegistryKey baseKey)
		{
			string acrobatDCInstallerPath = string.Empty;

			using (var regkeyInstaller = baseKey.OpenSubKey(@"Software\Adobe\Acrobat Reader\DC\Installer", false))
			{
				// A missing key yields null, and a missing "Path" value yields the empty-string
				// default. Either one falls through to the Acrobat key below.
				acrobatDCInstallerPath = regkeyInstaller?.GetValue("Path", "")?.ToString();
				if (!string.IsNullOrEmpty(acrobatDCInstallerPath) && !IWorkDirectory.Exists(acrobatDCInstallerPath))
				{
					WLogger.Debug("ignore Adobe installer path, reason: folder not exist, value: " + acrobatDCInstallerPath);
					acrobatDCInstallerPath = string.Empty;
				}
			}

			if (string.IsNullOrEmpty(acrobatDCInstallerPath))
			{
				using (var regkeyInstaller = baseKey.OpenSubKey(@"Software\Adobe\Adobe Acrobat\DC\Installer", false))
				{
					acrobatDCInstallerPath = regkeyInstaller?.GetValue("Path", "")?.ToString();
					if (!string.IsNullOrEmpty(acrobatDCInstallerPath) && !IWorkDirectory.Exists(acrobatDCInstallerPath))
					{
						WLogger.Debug("ignore Adobe installer path, reason: folder not exist, value: " + acrobatDCInstallerPath);
						acrobatDCInstallerPath = string.Empty;
					}
				}
			}

			return acrobatDCInstallerPath;
		}

		/// <summary>
		/// Lower-case names compared against the lower-cased input of IsAcrobatProcess.
		/// </summary>
		private static readonly string[] AcrobatExes = new string[] { "acrord32", "acrobat" };
	}
}
