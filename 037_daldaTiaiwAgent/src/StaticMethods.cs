using System;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.VisualBasic.FileIO;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// The static calls of the agent's services into other assemblies, each a settable delegate so a
    /// caller can swap in a replacement.
    /// </summary>
    internal sealed class StaticMethods
    {
        public static Func<string, bool> FileUtil_IsInUse { get; set; } = path => FileUtil.IsInUse(path);

        /// <summary>
        /// Under Mono, Microsoft.VisualBasic has no Recycle Bin: a file sent there is deleted.
        /// </summary>
        public static Action<string, UIOption, RecycleOption> Microsoft_VisualBasic_FileIO_FileSystem_DeleteFile { get; set; } =
            (path, ui, recycle) => FileSystem.DeleteFile(path, ui, recycle);

        public static Action<Action> Task_Run_Async { get; set; } = action => IWorkTask.Run_Async(action);

        public static Func<IWDocument, bool, string> WDocProfileManager_GetHttpLinkFromWDocument { get; set; } =
            (doc, latestVersion) => WDocProfileManager.GetHttpLinkFromWDocument(doc, latestVersion);

        public static Func<string, IWDocument> WDocProfileManager_GetWDocumentFromPath { get; set; } = path => WDocProfileManager.GetWDocumentFromPath(path);

        /// <summary>
        /// The Recent folder is the documents root of the client.
        /// </summary>
        public static Func<string> WDocumentManager_GetRecentDocumentDirectory { get; set; } = () => SysWorkFolder.DocumentRoot;

        public static Func<string, IWDocument> WDocumentManager_GetWObjectFromPath { get; set; } = path => WDocumentManager.GetWObjectFromPath(path);

        public static Func<IWDocument, bool> WDocumentManager_IsDocumentCheckedOutByMeAtThisDevice { get; set; } = doc => doc.IsDocumentCheckedOutByMeAtThisDevice;

        public static Func<IWDocument, IWOptions, bool, bool> WDocumentManager_IsWorkSiteFileModified { get; set; } =
            (doc, options, compareHash) => WDocumentManager.IsWorkSiteFileModified(doc, options, compareHash);

        public static Func<IWOptions, string, string, string, string> WOptionsManager_GetOptionValue { get; set; } =
            (options, optionName, optionKey, defaultValue) => Com.daldaTia.iwCommandUtilities.WOptionsManager.GetOptionValue(options, optionName, optionKey, defaultValue);

        public static Func<IWOptions, string, string, bool, bool> WOptionsManager_GetOptionValueAsBoolean { get; set; } =
            (options, optionName, optionKey, defaultValue) => Com.daldaTia.iwCommandUtilities.WOptionsManager.GetOptionValueAsBoolean(options, optionName, optionKey, defaultValue);

        public static Func<IWDocument, IWDaldaTiaServer> WServerMgr_Instance_GetServer { get; set; } = doc => WServerMgr.Instance.GetServer(doc);

        public static Func<string, IWWorkspace> WWorkspaceProfileManager_GetWWorkspaceFromPath { get; set; } = path => WWorkspaceProfileManager.GetWWorkspaceFromPath(path);
    }
}
