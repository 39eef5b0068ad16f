/*
 * Sends each co-authoring operation to either the online inspector or the on-premise inspector,
 * depending on the engine that CoAuthorConfigure reports. Each operation is a writable static
 * delegate. Its default body reads the engine at the moment of the call, so a configuration change
 * takes effect on the next call without any reset. If the engine is neither of the two handled
 * values, the default body throws NotSupportedException.
 */
using System;

namespace SolleNix.Extension.CoAuthor
{
    public static class CoAuthorInspector
    {
        /// <summary>
        /// The property is static and writable, so assigning a new delegate replaces the routing
        /// for every caller in the process. The default passes all three arguments through
        /// unchanged and returns the chosen inspector's result.
        /// </summary>
        public static Func<string, string, string, bool> DownloadItemVersion { get; set; } = (itemUrl, versionLabel, downloadFileName) =>
        {
            switch (CoAuthorConfigure.GetCoAuthoringEngine())
            {
                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                    return OneDriveInspector.DownloadItemVersion(itemUrl, versionLabel, downloadFileName);

                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                    return OneDriveOnPremInspector.DownloadItemVersion(itemUrl, versionLabel, downloadFileName);

                // Reached for any engine value other than the two handled ones. Nothing is caught
                // here, so the exception goes straight to the caller.
                default:
                    throw new NotSupportedException();
            }
        };

        /// <summary>
        /// Like every delegate here, this one looks up the engine again on each call, so two
        /// consecutive calls can reach different inspectors.
        /// </summary>
        public static Func<string, string, bool> DeleteItemVersion { get; set; } = (string itemUrl, string versionLabel) =>
        {
            switch (CoAuthorConfigure.GetCoAuthoringEngine())
            {
                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                    return OneDriveInspector.DeleteItemVersion(itemUrl, versionLabel);

                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                    return OneDriveOnPremInspector.DeleteItemVersion(itemUrl, versionLabel);

                default:
                    throw new NotSupportedException();
            }
        };

        public static Func<bool> Connect { get; set; } = () =>
        {
            switch (CoAuthorConfigure.GetCoAuthoringEngine())
            {
                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                    return OneDriveInspector.Connect();

                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                    return OneDriveOnPremInspector.Connect();

                default:
                    throw new NotSupportedException();
            }
        };

        public static Func<string, string> GetUserDisplayNameByEmail { get; set; } = (string email) =>
        {
            switch (CoAuthorConfigure.GetCoAuthoringEngine())
            {
                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                    return OneDriveInspector.GetUserDisplayNameByEmail(email);

                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                    return OneDriveOnPremInspector.GetUserDisplayNameByEmail(email);

                default:
                    throw new NotSupportedException();
            }
        };

        public static Func<string[]> GetDocumentsSharedToMe { get; set; } = () =>
        {
            switch (CoAuthorConfigure.GetCoAuthoringEngine())
            {
                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                    return OneDriveInspector.GetDocumentsSharedToMe();

                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                    return OneDriveOnPremInspector.GetDocumentsSharedToMe();

                default:
                    throw new NotSupportedException();
            }
        };

        /// <summary>
        /// The relative path is passed on without any checking or normalising, so the form it must
        /// take is whatever the selected inspector accepts.
        /// </summary>
        public static Func<string, string[]> GetDocumentsInFolder { get; set; } = (string relativeFolderPath) =>
        {
            switch (CoAuthorConfigure.GetCoAuthoringEngine())
            {
                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                    return OneDriveInspector.GetDocumentsInFolder(relativeFolderPath);

                case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                    return OneDriveOnPremInspector.GetDocumentsInFolder(relativeFolderPath);

                default:
                    throw new NotSupportedException();
            }
        };
    }
}
