/*
 * Declares a second REST client contract in which many operations take an explicit database name
 * and identify items by IWObject instead of string ids. Most calls return an int status, fill
 * results through out parameters and pass a strjson string alongside; several list calls add an
 * out total count. Session state is exposed as properties: endpoint URLs, customer and extension
 * ids, the token expiry, the login user and type, database lists, last error details and the REST
 * API version. An Authenticated event is declared as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// As with IiClient, ComVisible(false) keeps the Guid and dual layout from exposing this
    /// interface to COM callers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.Guid("290B0E8F-0B22-4D3C-8F1C-BC88BFB477A8")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IiClientV2
    {
        //
        // Summary:
        //     Initializes the IClient using the applicaiton key. In cases where the user login is by Microsoft Azure AD or another CEM OAuth provider, the client key must also be provided.
        //
        // Parameters:
        //   resturl:
        //     The server REST endpoint URL.
        //
        //   serverUrl:
        //     The Server URL of the login server.
        //
        //   appKey:
        //     The application key.
        //
        //   clientKey:
        //     The client key.
        //
        // Returns:
        //     iwNO_ERROR (0) if no error, otherwise an daldaTia error code.
        int Initialize(string resturl, string serverUrl, string appkey, string clientkey);


        //
        // Summary:
        //     Automatic login to the daldaTia database using the configured login type.
        //
        // Returns:
        //     iwNO_ERROR if no error, otherwise an daldaTiaerror
        int AutoLogin(bool bSilentLogin = false);

        
     
        //
        // Summary:
        //     Perform SilentAuth via security token service (STS)
        void SilentAuth();
        
        //
        // Summary:
        //     Log out of the daldaTia.
        void Logout();

        int GetConfigurations(out Dictionary<string, string> configurations, out string strJson);

        /// <summary>
        /// Takes a default folder path plus a dictionary of specific folder paths and a database
        /// name; GetSettingFiles below takes the same pair of paths but no database.
        /// </summary>
        int GetConfigFieldFiles(string fieldName, string defaultConfigurationFolderPath, Dictionary<string, string> specificConfigurationFolderPaths, string stagingFilePath, string database);
   
        int GetConfigFilesInfo(string appname, string database, out IWConfigFileInfos fileinfos, ref string strJson);

        int GetConfigFile(string configFileURL, string filepath, string database, ref string strJson);

        int GetSettingFiles(string settingCategory, string defaultConfigurationFolderPath, Dictionary<string, string> specificConfigurationFolderPaths, string stagingFolderPath);

        int GetSettingFilesInfo(string settingCategory, out IWConfigFileInfos fileInfos, ref string strJson);

        int GetSettingFile(string configFileURL, string filePath, ref string strJson);

        
        /// <summary>
        /// GetSettings follows the GetConfigurations shape, with both results as out parameters
        /// that need no initial value.
        /// </summary>
        int GetSettings(out Dictionary<string, string> settings, out string strJson);

        /// <summary>
        /// extension follows ref strjson and has no default, so every call must supply it.
        /// </summary>
        int GetAppTypes(string database, out object appTypeList, int offset, int limit, ref string strjson, string  extension);

        /// <summary>
        /// iTotalCount is out, so it is assigned on every normal return whatever bTotal is set to.
        /// </summary>
        int GetAllCheckoutDocuments(long limit, bool bTotal, List<string> fileTypes, out IWObjects docs, out int iTotalCount, ref string strjson);

        /// <summary>
        /// database leads here, while ids and limit stay optional after the out strjson, defaulting
        /// to null and 500.
        /// </summary>
        int GetCaptionsByIDs(string database, out string strjson, string ids = null, int limit = 500);

        /// <summary>
        /// Both ArrayLists are out; the Databases and FarDatabases properties below carry matching
        /// names.
        /// </summary>
        int GetDatabasesWithRegion(out ArrayList dbs, out ArrayList farDbs, out string strjson);

        int GetDefaultEmailFolderFromWorkspace(IWObject ws, out IWFolder fld, ref string strjson);

        int GetFolder(IWObject wObj, out IWFolder fld, ref string strjson);

        /// <summary>
        /// Only one GetFolderChildren form exists here, so limit must always be passed;
        /// exclude_docs still defaults to false.
        /// </summary>
        int GetFolderChildren(IWObject idObj, uint limit, out IWObjects objlist, ref string strjson, bool exclude_docs = false);

        int FolderSearch(IWFolderSearchParameters wsParams, string database, out IWObjects objlist, out int iTotalCount, ref string strjson);
        
        /// <summary>
        /// The next overload adds an out rootWS, so a call with only idObj, strPath and strjson
        /// binds to this one.
        /// </summary>
        int GetFolderPath(IWObject idObj, out string strPath, ref string strjson);
        int GetFolderPath(IWObject idObj, out string strPath, out IWWorkspace rootWS, ref string strjson);

        int GetFolderNameValuePairs(IWObject idObj, out Dictionary<string, string> namevalues, ref string strjson);
        
        int GetRecentCustomAttibutes(WCustomAttributType wctype, long since_days, long limit, long offset, bool bTotal, string database, out IWCustomAttributes cusattribs, out int iTotalCount, ref string strjson);

        int GetRecentDocuments(long types, long since_days, long limit, long offset, bool bTotal, List<string> fileTypes, string database, out IWObjects docs, out int iTotalCount, ref string strjson);
        
        /// <summary>
        /// This overload takes the WSRecentDocumentTypes enum and no database and returns void, so
        /// unlike the long-typed overload above it gives no status code.
        /// </summary>
        void GetRecentDocuments(WSRecentDocumentTypes types, long since_days, long limit, long offset, bool bTotal, List<string> fileTypes, out IWObjects docs, out int iTotalCount, ref string strjson);

        int GetRecentEmails(int since_days, out IWObjects docs, ref string strjson);

        /// <summary>
        /// Unlike the IiClient form, this takes a database and returns the documents through an out
        /// list.
        /// </summary>
        int GetRecentViewedDocuments(string database, out IWObjects docs, ref string strjson);
        
        int GetRecentFolders(long since_days, long limit, long offset, bool bTotal, string database, out IWObjects fls, out int iTotalCount, ref string strjson);

        /// <summary>
        /// The total is named iTotal here and in the next two calls, and it is an out int like
        /// iTotalCount elsewhere.
        /// </summary>
        int GetRecentWorkspaces(long since_days, long limit, long offset, bool bTotal, string database, out IWObjects wks, out int iTotal, ref string strjson);

        int GetMyFavorites(long limit, long offset, bool bTotal, List<string> fileTypes, string database, out IWObjects favs, out int iTotal, ref string strjson);

        int GetMyMatters(long limit, long offset, bool bTotal, string database, out IWObjects wks, out int iTotal, ref string strjson);

        /// <summary>
        /// The document is identified by IWObject, and previewToken is ref, so a token flows in and
        /// can be reassigned.
        /// </summary>
        int GetPreviewPage(IWObject docObj, int pageno, int iWidth, int iHeight, string filename, ref string previewToken, ref string strjson);

        int SearchUserBySmtpAddress(string database, string userSmtpAddress, out List<IWUser> users, ref string strjson);

        int GetWorkspace(IWObject idObj, out IWWorkspace wks, ref string strjson);

        int GetWorkspaceChildren(IWObject idObj, uint limit, out IWObjects objlist, ref string strjson);

        int WorkspaceSearch(IWWorkspaceSearchParameters wsParams, string database, out IWObjects objlist, out int iTotalCount, ref string strjson);

        //
        // Summary:
        //     Create a sub folder in the target folder.
        //
        // Parameters:
        //   fld:
        //     The target folder to create sub-folder in.
        //
        //   fldprof:
        //     The profile of the new sub folder to be created.
        //
        //   newfldid:
        //     The json representation of the created folder.
        //
        //   strjson:
        //     Return JSON error information.
        //
        // Returns:
        //     iwNO_ERROR(0) on success, otherwise an daldaTia error.
        int CreateSubFolder(IWObject fld, IWFolderProfile fldprof, ref string newfldid, ref string strjson);

        int EmailFilingRequest(IWObjects request, string database, ref string strjson);

        int InsertFilingFolder(string strDatabase, ref IWFilingFolder filingfolder, ref string strjson);

        /// <summary>
        /// Takes a userid as well as the database.
        /// </summary>
        int GetFilingFolders(string strDatabase, string userid, out IWObjects flds, ref string strjson);

        int UpdateFilingFolder(string strDatabase, IWFilingFolder filingfolder, ref string strjson);

        /// <summary>
        /// sid is a long here, while IiClient.DeleteFilingFolder takes an int, so int values widen
        /// implicitly when passed to this one.
        /// </summary>
        int DeleteFilingFolder(string strDatabase, long sid, ref string strjson);

        int GetCustomTableEntry(WCustomAttributType customType, string alias, string database, out IWCustomAttribute customAttr, ref string strjson);

        int GetChildCustomTableEntry(WCustomAttributType customType, string parentAlias, string childAlias, string database, out IWCustomAttribute customAtti, ref string strjson);

        int SearchCustomTableEntries(WCustomAttributType customType, int iLimit, int iOffset, string query, bool bTotalFlag, string database, out IWCustomAttributes customAttrs, out int iTotalCount, ref string strjson, bool begins_with = true);

        int SearchChildCustomTableEntries(WCustomAttributType customType, string parentAlias,  int iLimit, int iOffset, string query, bool bTotalFlag, string database, out IWCustomAttributes customAttrs, out int iTotalCount, ref string strjson, bool begins_with = true);

        /// <summary>
        /// Has the same parameter list as CreateSubFolder, so callers choose by name; newfldid and
        /// strjson are both ref and must be assigned before the call.
        /// </summary>
        int CreateFolderInWorkspace(IWObject fld, IWFolderProfile fldprof, ref string newfldid, ref string strjson);

        IWProfileSearchParameters CreateProfileSearchParameters();

        IWWorkspaceSearchParameters CreateWorkspaceSearchParameters();

        IWFolderSearchParameters CreateFolderSearchParameters();

        //properties 
        string RestUrl { get; set; }

        /// <summary>
        /// RestHostUrl has a getter only, while RestUrl above is settable.
        /// </summary>
        string RestHostUrl { get; }

        string ServerUrl { get; set; }

        string CustomerRestEndPoint { get; set; }

        //This property is obsolete.
        object Token { get; set; }

        string ExtensionID { get; set; }

        int LastHttpStatusCode { get; }

        //This property is obsolete.
        string UserID { get; }

        /// <summary>
        /// CustomerID has a setter, while the obsolete UserID above stays read-only.
        /// </summary>
        string CustomerID { get; set; }

        IWUser LoginUser { get; set; }

        //This property is obsolete.
        string Domain { get; }

        IWEnumLoginType LoginType { get; set; }

        /// <summary>
        /// Databases and FarDatabases are string arrays with getters only, paired by name with the
        /// dbs and farDbs outs of GetDatabasesWithRegion.
        /// </summary>
        string[] Databases { get; }

        string[] FarDatabases { get; }

        int LastErrorCode { get; }

        string LastError { get; }

        Exception LastException { get; }

        void RefreshToken();

        /// <summary>
        /// TokenExpires can be set from outside and TokenExpired then checked, as in IiClient.
        /// </summary>
        DateTime TokenExpires { get; set; }

        bool TokenExpired();

        /// <summary>
        /// Returns its result only as an out json string plus the int status.
        /// </summary>
        int GetVisibleFields(out string json);
        
        /// <summary>
        /// RestAPIVersion is a System.Version, so callers can compare it with Version's standard
        /// comparison operators.
        /// </summary>
        System.Version RestAPIVersion { get; }

        string RestApiJsonData { get; }

        /// <summary>
        /// Authenticated uses the plain EventHandler, so subscribers get arguments typed only as
        /// EventArgs.
        /// </summary>
        event EventHandler Authenticated;

    }
}
