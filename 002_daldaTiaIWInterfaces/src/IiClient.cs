/*
 * Declares a REST client contract for logging in and for reading, searching, uploading, locking
 * and deleting documents, folders, workspaces, filing folders and custom table entries. Most
 * operations return an int status and hand results back through out parameters, with a string
 * named strjson passed by out or ref alongside. Shared session state sits in properties: endpoint
 * URLs, the token and its expiry, the logged-in user and login type, and the last HTTP status,
 * error code, message and exception. Initialize is the only member that takes the endpoint URLs
 * and keys as arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// ComVisible(false) keeps this interface out of COM type export, so the Guid and dual layout
    /// below do not expose it to COM callers unless that flag changes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.Guid("7F3CD126-08BC-4D64-97AF-7B9C67E75F37")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IiClient
    {
        /// <summary>
        /// Takes the REST and server URLs plus both keys; RestUrl and ServerUrl below are also
        /// settable on their own.
        /// </summary>
        int Initialize(string v1apiUrl, string serverUrl, string appkey, string clientkey);

        int AutoLogin();
        void Logout();

        /// <summary>
        /// Both results are out parameters, so the caller need not initialize them, and the
        /// implementation must assign both on every normal return.
        /// </summary>
        int GetConfigurations(out Dictionary<string, string> configurations, out string strJson);

        int GetConfigFieldFiles(string fieldName, string configurationFilePath, string stagingFilePath);
   
        /// <summary>
        /// strJson is ref here, unlike in GetConfigurations, so the caller must assign it to some
        /// string before the call, while fileinfos is out.
        /// </summary>
        int GetConfigFilesInfo(string appname, out IWConfigFileInfos fileinfos, ref string strJson);

        int GetConfigFile(string configFileURL, string filepath, ref string strJson);

        /// <summary>
        /// appTypeList comes back typed as object, so callers must cast it to whatever type the
        /// implementation supplies.
        /// </summary>
        int GetAppTypes(out object appTypeList, int offset, int limit, ref string strjson);

        int GetAllCheckoutDocuments(long limit, List<string> fileTypes, out IWObjects docs, ref string strjson);

        int GetCheckoutDocuments(long limit, string database, List<string> fileTypes, out IWObjects docs, ref string strjson);

        /// <summary>
        /// strjson comes first because ids and limit are optional and C# requires optional
        /// parameters last; a call that omits them passes null ids and a limit of 500.
        /// </summary>
        int GetCaptionsByIDs(out string strjson, string ids = null, int limit = 500);

        int GetDatabases(out ArrayList dbs, out string strjson);

        int GetDefaultEmailFolderFromWorkspace(string id, out IWFolder fld, ref string strjson);

        int GetDocument(string id, out IWDocument doc, ref string strjson);

        int GetDocumentCheckoutInfo(string id, out IWCheckoutInfo doc, ref string strjson);

        /// <summary>
        /// The two GetDocumentFile overloads differ in their first parameter: a string id binds
        /// here and an IWDocument binds to the next one. Both default the history type to
        /// iwHistoryExport.
        /// </summary>
        int GetDocumentFile(string id, string path, IWDocumentHistoryType enumHistType = IWDocumentHistoryType.iwHistoryExport);

        int GetDocumentFile(IWDocument wDoc, string path = "", bool updateFilePath = false, IWDocumentHistoryType enumHistType = IWDocumentHistoryType.iwHistoryExport);
       
        /// <summary>
        /// wDoc is passed by ref, so the implementation may replace the caller's document
        /// reference, not only change its fields.
        /// </summary>
        int GetDocumentOperations(ref IWDocument wDoc, out string strjson);

        int GetDocumentPath(string docId, out IWWorkspace parentWS, out IWFolder parentFld, out string path, ref string strjson);
      
        int GetFolder(string id, out IWFolder fld, ref string strjson);

        /// <summary>
        /// Overload resolution picks this form when no uint limit is given; exclude_docs defaults
        /// to false in both forms.
        /// </summary>
        int GetFolderChildren(string id, out IWObjects objlist, ref string strjson, bool exclude_docs = false);

        int GetFolderChildren(string id, uint limit, out IWObjects objlist, ref string strjson, bool exclude_docs = false);

        int FolderSearch(IWFolderSearchParameters wsParams, out IWObjects objlist, out int iTotalCount, ref string strjson);
        
        int GetFolderPath(string id, out string strPath, ref string strjson);

        /// <summary>
        /// Adds an out rootWS before strjson; callers that do not need the root workspace bind to
        /// the shorter overload above.
        /// </summary>
        int GetFolderPath(string id, out string strPath, out IWWorkspace rootWS, ref string strjson);

        int GetFolderNameValuePairs(string id, out Dictionary<string, string> namevalues, ref string strjson);
        
        int GetRecentCustomAttibutes(WCustomAttributType wctype, long since_days, long limit, long offset, bool bTotal, out IWCustomAttributes cusattribs, ref string strjson);

        /// <summary>
        /// types is a plain long rather than an enum, so any numeric value compiles here.
        /// </summary>
        int GetRecentDocuments(long types, long since_days, long limit, long offset, bool bTotal, List<string> fileTypes, out IWObjects docs, ref string strjson);

        int GetRecentEmails(int since_days, out IWObjects docs, ref string strjson);

        /// <summary>
        /// Takes only a ref strjson and returns an int, so that string is the only result this call
        /// hands back.
        /// </summary>
        int GetRecentViewedDocuments(ref string strjson);
        
        int GetRecentFolders(long since_days, long limit, long offset, bool bTotal, out IWObjects fls, ref string strjson);

        int GetRecentWorkspaces(long since_days, long limit, long offset, bool bTotal, out IWObjects wks, ref string strjson);

        int GetMyFavorites(long limit, long offset, bool bTotal, List<string> fileTypes, out IWObjects favs, ref string strjson);

        int GetMyMatters(long limit, long offset, bool bTotal, string scope, out IWObjects wks, ref string strjson);

        /// <summary>
        /// previewToken is ref, so the caller passes a token in and the implementation can assign a
        /// different one back.
        /// </summary>
        int GetPreviewPage(string docid, int pageno, int iWidth, int iHeight, string filename, ref string previewToken, ref string strjson);

        int GetUser(string useId, out IWUser user, ref string strjson);

        int GetLoginUser(out IWUser user, ref string strjson);

        int GetClassRequiredFields(ref IWDocument wDoc, out string strjson);

        int SearchUserBySmtpAddress(string userSmtpAddress, out List<IWUser> users, ref string strjson);

        int GetVirtualDocument(string databaseID, out string newID, ref string strjson);

        int GetVirtualVersion(string docId, out string newID, ref string strjson);

        int GetWorkspace(string id, out IWWorkspace wks, ref string strjson);

        int GetWorkspaceChildren(string id, out IWObjects objlist, ref string strjson);
        
        int GetWorkspaceChildren(string id, uint limit, out IWObjects objlist, ref string strjson);

        int WorkspaceSearch(IWWorkspaceSearchParameters wsParams, out IWObjects objlist, out int iTotalCount, ref string strjson);

        /// <summary>
        /// Returns a bool rather than an int status and takes no strjson, so its result carries no
        /// error code.
        /// </summary>
        bool IsLatestVersion(string id, out IWDocument doc);

        int CreateDocumentCopy(string fldid, IWDocument copiedDoc, out IWDocument newDoc, ref string strjson);

        int CreateSubFolder(string fldid, IWFolderProfile fldprof, ref string newfldid, ref string strjson);

        int DeleteDocument(string docid, ref string strjson);

        /// <summary>
        /// updatedDoc is ref rather than out, so the caller must assign it before the call.
        /// </summary>
        int DeleteDocumentLock(string docid, ref IWDocument updatedDoc, ref string strjson);

        int EmailFilingRequest(IWObjects request, ref string strjson);

        int LockDocument(string docid, ref IWCheckoutInfo wDocCheckoutInfo, ref string strjson);

        int RelateFixedFormatDocument(IWDocument sourceDocumentLibraryID, IWDocument fixedFormatDocumentID, ref string json);

        int UpdateDocumentHistory(IWDocument doc, IWDocumentHistory docHist, ref string strjson);

        int UpdateDocumentProfile(string docid, IWDocument docprofile, ref string strjson);
      
        /// <summary>
        /// updatedDoc is out, so the caller's variable is overwritten on every normal return,
        /// whatever the status.
        /// </summary>
        int UpdateDocumentWithProfile(string docid, IWDocument docprofile, string uploadFilePath, string updateIdealFilePath, IWEnumFileLockOption lockOption, out IWDocument updatedDoc, ref string strjson);
      
        int UploadAsNewVersion(string docid, IWDocument docprofile, string uploadFilePath, string newVerIdealPath, IWEnumFileLockOption lockOption, string auditComments, out IWDocument newVer, ref string strjson);

        int UploadFileToFolder(string fldid, string filename, IWDocument docprofile, IWEnumFileLockOption lockOption, string auditComments, out IWDocument newDoc, ref string strjson);
       
        int InsertFilingFolder(string strDatabase, ref IWFilingFolder filingfolder, ref string strjson);

        int GetFilingFolders(string strDatabase, out IWObjects flds, ref string strjson);

        int UpdateFilingFolder(string strDatabase, IWFilingFolder filingfolder, ref string strjson);

        int DeleteFilingFolder(string strDatabase, int sid, ref string strjson);

        int GetAvailableServers(out IWDaldaTiaServers svrs, ref string strjson);

        int GetCustomTableEntry(WCustomAttributType customType, string alias, out IWCustomAttribute customAttr, ref string strjson);

        int GetChildCustomTableEntry(WCustomAttributType customType, string parentAlias, string childAlias, out IWCustomAttribute customAtti, ref string strjson);

        /// <summary>
        /// begins_with defaults to true and follows strjson because optional parameters must come
        /// last.
        /// </summary>
        int SearchCustomTableEntries(WCustomAttributType customType, int iLimit, int iOffset, string query, bool bTotalFlag, out IWCustomAttributes customAttrs, out int iTotalCount, ref string strjson, bool begins_with = true);

        int SearchChildCustomTableEntries(WCustomAttributType customType, string parentAlias,  int iLimit, int iOffset, string query, bool bTotalFlag, out IWCustomAttributes customAttrs, out int iTotalCount, ref string strjson, bool begins_with = true);

        /// <summary>
        /// These factories give callers parameter objects without naming a concrete class;
        /// WorkspaceSearch and FolderSearch take the latter two.
        /// </summary>
        IWProfileSearchParameters CreateProfileSearchParameters();

        IWWorkspaceSearchParameters CreateWorkspaceSearchParameters();

        IWFolderSearchParameters CreateFolderSearchParameters();

        //properties 
        string RestUrl { get; set; }

        string ServerUrl { get; set; }

        /// <summary>
        /// Token is typed object, so callers must cast it to the implementation's own token type.
        /// </summary>
        object Token { get; set; }

        /// <summary>
        /// LastHttpStatusCode and the Last error members below have getters only, so callers cannot
        /// reset them through this interface.
        /// </summary>
        int LastHttpStatusCode { get; }

        string UserID { get; }

        IWUser LoginUser { get; set; }

        string Domain { get; }

        IWEnumLoginType LoginType { get; set; }

        int LastErrorCode { get; }

        string LastError { get; }

        Exception LastException { get; }

        void RefreshToken();

        /// <summary>
        /// TokenExpires has a setter and TokenExpired is a method, so an expiry can be assigned
        /// from outside and then checked.
        /// </summary>
        DateTime TokenExpires { get; set; }

        bool TokenExpired();

    }
}
