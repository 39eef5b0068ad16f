/*
 * Disposable agent that reads server and app settings: app extensions, features, auth info,
 * per-user app settings, search view columns, two feature flags and the web app version.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWRestSettingAgent : IDisposable
    {
        IWAppExtension[] GetAppExtensions();
        /// <summary>
        /// The caption is looked up per library as well as per attribute.
        /// </summary>
        string GetProfileCaption(WSProfileAttributeID profileID, string library);
        IWAppFeature GetAppFeature();
        IWAppAuthInfo GetAppAuthInfo(string appId, string claims, string settings);
        IWAppSetting GetUserAppSetting(string appID, string userID, string settingID);
        IWAppSetting SetUserAppSetting(string appID, string userID, IWAppSetting input);
        IWViewColumn[] GetWorkspaceSearchViewSetting(string appID, string userID);
        bool GetMailboxSyncSetting();
        bool GetDocumentBulkImportSupportSetting();
        Version GetWebAppVersion();
    }
}
