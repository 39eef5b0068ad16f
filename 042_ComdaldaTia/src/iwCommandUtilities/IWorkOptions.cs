/*
 * Reads option values through WOptionsManager for one options set, and locates e-mail template
 * files by a fixed search order. GetEmailTemplate tries a server-specific templates folder, then
 * the general templates folder, then a per-user local application data folder, then a folder
 * beside the executing assembly. It returns the first hit and throws NotSupportedException when no
 * location has the file. The server is used only for its display name in the first step.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using SolleNix.Extension.CoAuthor;
using System;
using System.IO;
using System.Reflection;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkOptions : IfWorkOptions
    {
        /// <summary>
        /// Replaceable factory that pairs a server connection with an options set.
        /// </summary>
        public static Func<IWDaldaTiaServer, IWOptions, IfWorkOptions> CreateInstance { get; set; } =
            (s, o) => { return new IWorkOptions(s, o); };

        private IWOptions Options { get; set; }
        private IWDaldaTiaServer Server { get; set; }

        public IWorkOptions(IWDaldaTiaServer s, IWOptions o)
        {
            Server = s; Options = o;
        }

        public string GetOptionValue(string optionName, string optionKey, string defaultValue)
        {
            return WOptionsManager.GetOptionValue(Options, optionName, optionKey, defaultValue);
        }

        public bool GetOptionValueAsBoolean(string optionName, string optionKey, bool defaultValue)
        {
            return WOptionsManager.GetOptionValueAsBoolean(Options, optionName, optionKey, defaultValue);
        }

        public int GetOptionValueAsInt(string optionName, string optionKey, int defaultValue)
        {
            return WOptionsManager.GetOptionValueAsInt(Options, optionName, optionKey, defaultValue);
        }

        public string GetEmailTemplate(string templateFileName)
        {
            // Searches the folder and all of its subfolders. It returns the first match's full
            // path, or an empty string when the folder is missing or nothing matches. GetFiles
            // does not guarantee an order, so when several subfolders hold the name, which one is
            // returned is not fixed.
            string FindMatched(string folderPath, string targetFileName)
            {
                string foundFile = string.Empty;
                DirectoryInfo di = new DirectoryInfo(folderPath);
                if (di.Exists)
                {
                    // The name is treated as a search pattern, so wildcards such as "*.htm" also
                    // match.
                    FileInfo[] foundFiles = di.GetFiles(targetFileName, SearchOption.AllDirectories);
                    if (foundFiles != null && foundFiles.Length > 0 && foundFiles[0].Exists)
                    {
                        foundFile = foundFiles[0].FullName;
                    }
                }
                return foundFile;
            }

            string msgFile;
            // Priority 1: daldaTia/Work/Templates/<DMS_system_name>/ <template_file_name>
            string rootFolder = Path.Combine(SysWorkFolder.Root, @"Templates");
            // Skipped when there is no server or its display name is null or empty.
            if (!string.IsNullOrEmpty(Server?.Display_name))
            {
                msgFile = FindMatched(Path.Combine(rootFolder, Server.Display_name), templateFileName);
                if (!string.IsNullOrEmpty(msgFile))
                {
                    return msgFile;
                }
            }

            // Priority 2: daldaTia/Work/Templates/<template_file_name>
            msgFile = FindMatched(rootFolder, templateFileName);
            if (!string.IsNullOrEmpty(msgFile))
            {
                return msgFile;
            }

            // Priority 3: %LOCALAPPDATA%/daldaTia/Work/CoAuthoring/<template_file_name>
            msgFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                    string.Format(@"{0}\{1}\{2}", "daldaTia", "Work", "CoAuthoring"),
                                    templateFileName);
            if (File.Exists(msgFile))
            {
                return msgFile;
            }

            // Priority 4: Installed path\<template_file_name>
            msgFile = Path.Combine(CoauthorInstallPath(), templateFileName);
            if (File.Exists(msgFile))
            {
                return msgFile;
            }

            // Reached only when all four locations miss, so callers must be ready to catch this.
            throw new NotSupportedException();
        }

        private string CoauthorInstallPath()
        {
            // CodeBase is a file URI, and UriBuilder.Path keeps its escaping. UnescapeDataString
            // turns "%20" back into spaces before the directory is taken and "CoAuthoring" is
            // appended.
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)), "CoAuthoring");
        }
    }
}
