/*
 * Wraps a REST connector to read, create, version, lock, download and audit server documents, and
 * returns them as IWDocument objects. Each public method checks its arguments and builds a request
 * handler bound to RestConnector. It sends the request, hands the handler to PostRequest, then
 * converts the reply, often reading Succeeded or LastReturnCode afterwards. Profile reads go
 * through a per-agent cache keyed by the lowercased document id plus the query text, and methods
 * that change a document's state call OnDocumentStatusChanged, which notifies the client and drops
 * that id's cache entries. Upload and download methods raise the plug-in host's before and after
 * callbacks when the host implements IWPlugInHostCallback, and checkout state is copied onto
 * documents through ApplyCheckoutInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using static daldaTia.Work.RestServices.WRestResponseContracts;
using static daldaTia.Work.RestServices.WRestRequestContracts;

using WUtil = daldaTia.Utilities;

//------------------------------------------------------------------------------
namespace daldaTia.iwObjects
{
  /// <summary>
  /// Disposable agent whose per-instance state declared here is the profile cache and the disposed
  /// flag; the connector and request status members it uses come from WRestOnlineAgentBase.
  /// </summary>
  public class WRestDocumentAgent : WRestOnlineAgentBase, daldaTia.IWInterfaces.IWRestDocumentAgent, IDisposable
  {
    /// <summary>
    /// Holds compressed profile JSON together with operations and checkout info per document id and
    /// query; created in the constructor and replaceable by subclasses through the protected
    /// setter.
    /// </summary>
    protected WDocProfileCache ProfileCache { get; set; }

    public WRestDocumentAgent(IWRestConnector c) : base(c)
    {
      // The cache must exist before InternalEnableCaching runs, because that method sets the
      // cache's Enabled flag.
      ProfileCache = new WDocProfileCache();
      // set default behavior of caching according to process name
      this.InternalEnableCaching();
    }

    /// <summary>
    /// Decides the default caching state. A current-user registry value wins when it parses as a
    /// boolean; otherwise caching is switched on only for two specific process names and off for
    /// every other process.
    /// </summary>
    private void InternalEnableCaching()
    {
      try
      {
        bool byProcessName = false;
        // ToBoolean failing, whether the value is absent or not a boolean, is the only case in
        // which the process name is consulted.
        if (!RegistryHandler.GetStringValue(Microsoft.Win32.Registry.CurrentUser,
          @"Software\daldaTia\Work\10.0\Client\", "DocumentAgentDataCaching", "")
         .ToBoolean(out byProcessName))
        {
          // Lowercased so the comparison with the two listed names ignores case.
          string currentProcessName = IWorkProcess.GetCurrentProcess().ProcessName.ToLowerInvariant();
          if (currentProcessName.Equals("acrobat") || currentProcessName.Equals("acrord32"))
          {
            byProcessName = true;
          }
        }

        // Reached from both branches; an exception thrown before this line leaves Enabled as it
        // was and is only logged.
        this.ProfileCache.Enabled = byProcessName;
      }
      catch (Exception ex)
      {
        Log.PublishException(ExceptionType.Handled, ex, "InternalEnableCaching");
      }
    }

    /// <summary>
    /// Lets callers override, at any time, the default chosen at construction.
    /// </summary>
    public void EnableCaching(bool enable)
    {
      this.ProfileCache.Enabled = enable;
    }

    /// <summary>
    /// This method returns a Document profile for the document passed in. 
    /// </summary>
    /// <param name="wObj">a Document object that should contain the ID and Database members set.</param>  
    /// <returns>a Document profile for the specified document.</returns>
    public IWDocument GetDocument(IWObject wObj)
    {
      // Operations are requested with the profile but not fetched separately if missing (level 1).
      // Checkout info is always fetched when the document is checked out (level 2).
      return this.InternalGetDocument(wObj, 
        includeOperations: 1, 
        includeCheckoutInfo: 2);
    }

    /// <summary>
    /// Maps each flag to 2 when true and 1 when false. For example, (true, false) gives
    /// includeOperations 2 and includeCheckoutInfo 1: operations are back-filled by a separate
    /// call, and checkout info is loaded only for documents locked by the login user.
    /// </summary>
    public IWDocument GetDocument(IWObject wObj, bool alwaysIncludeOperations, bool alwaysIncludeCheckoutInfo)
    {
      return this.InternalGetDocument(wObj, 
        includeOperations: alwaysIncludeOperations ? 2 : 1,
        includeCheckoutInfo: alwaysIncludeCheckoutInfo ? 2 : 1);
    }

    /// <summary>
    /// This method returns a Document profile for the document passed in. 
    /// </summary>
    /// <param name="wObj">a Document object that should contain the ID and Database members set.</param>  
    /// <returns>a Document profile for the specified document.</returns>
    public IWDocument GetDocumentProfile(IWObject wObj)
    {
      // Both levels are 0: no include_operations query, no separate operations call and no
      // checkout lookup. This also produces a cache key distinct from the one the GetDocument
      // overloads use.
      return this.InternalGetDocument(wObj, 0,
        includeCheckoutInfo: 0);
    }

    /// <summary>
    /// This method returns a Document profile for the document passed in. 
    /// </summary>
    /// <param name="wObj">a Document object that should contain the ID and Database members set.</param>  
    /// <param name="includeOperations">whether or not include access operations, 1 - with the profile request, 2 - also query them separately if missing</param>
    /// <param name="includeCheckoutInfo">whether or not include checkout info, 1 - if the document was checked out by the login user, 2 - always</param>  
    /// <returns>a Document profile for the specified document.</returns>
    private IWDocument InternalGetDocument(IWObject wObj, int includeOperations, int includeCheckoutInfo)
    {
      // Serves from ProfileCache when a matching entry exists. Otherwise it GETs the latest
      // profile, retries on an archived target after a 404, optionally back-fills operations and
      // checkout info, and caches the result under the caller's id.
      WUtil.Log.TraceEnter();

      // A missing Database or ID is treated like null input, so callers get ArgumentNullException
      // before any request is sent.
      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      WRestDocument apiHandler = new WRestDocument(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      // These query values are part of the cache key, so they must be added before the cache
      // lookup below.
      apiHandler.Query.Add("profile_check", true).Add("is_latest", true);
      // Levels 1 and 2 both ask the server to embed operations; only level 2 adds a separate
      // request later.
      if (includeOperations > 0)
      {
        apiHandler.Query.Add("include_operations", true);
      }

      // check cache
      string profile;
      IWOptionKeys operations;
      IWCheckoutInfo checkoutInfo;
      // The key is the lowercased id plus the query text, so the same id requested with and
      // without include_operations is cached as separate entries.
      if (this.ProfileCache.GetCachedProfile(wObj.ID, apiHandler.Query, out profile, out operations, out checkoutInfo))
      {
        try
        {
          // Cached entries hold raw profile text, so each hit builds a fresh WDocument rather than
          // handing the same object to several callers.
          IWDocument doc = new WDocument(profile, null, null);
          // overwrite it
          if (doc.Operations == null)
          {
            // Operations stored next to the profile are used only when the profile text itself
            // carried none.
            doc.Operations = operations;
          }
          // Applies the checkout info cached with the entry; when none was fetched it is null and
          // ApplyCheckoutInfo does nothing.
          this.ApplyCheckoutInfo(doc, checkoutInfo);
          IWDocument setDoc = wObj as IWDocument;
          if (setDoc != null)
          {
            // Caller-supplied AdditionalProperties replace whatever the profile produced.
            doc.AdditionalProperties = setDoc.AdditionalProperties;
          }

          WUtil.Log.TraceExit(doc.ID ?? "");
          return doc;
        }
        catch (Exception ex)
        {
          // A failed rebuild from the cache is logged, and control falls through to the server
          // request below.
          Log.PublishException(ExceptionType.Handled, ex, "GetDocument");
        }
      }

      // regular path
      WRestDocument.GetData ret = apiHandler.Get();
      // check if the doc is archived
      if (apiHandler.LastReturnCode == 404 && this.IsDocumentArchived(wObj, out var archived))
      {
        // After a 404 the artifact lookup may name another database and id. The handler is
        // replaced and given the same query values, so the retried request and the cache key carry
        // the same flags as the first attempt.
        apiHandler = archived;
        apiHandler.Query.Add("profile_check", true).Add("is_latest", true);
        if (includeOperations > 0)
        {
          apiHandler.Query.Add("include_operations", true);
        }
        ret = apiHandler.Get();
      }
      // Only the final handler, which is the archived one when the retry ran, is passed to
      // PostRequest.
      this.PostRequest(apiHandler);
      // convert profile
      IWDocument doc1 = WRestConvert.ToWDocument(ret?.Profile, this.RestConnector.ServerUrl);
      // Nothing is enriched or cached when the server gave no profile; doc1 may then be null and
      // is returned as is.
      if (ret?.Profile != null && doc1 != null)
      {
        // Level 2 back-fills operations with GetDocumentOperations, which itself returns null when
        // the server lists none.
        if (doc1.Operations == null && includeOperations == 2)
        {
          doc1.Operations = this.GetDocumentOperations(wObj);
        }

        // t stays null unless checkout info is fetched below, and that null is what gets stored in
        // the cache.
        IWCheckoutInfo t = null;
        // Level 2 fetches checkout info for any checked-out document, level 1 only when in_use_by
        // matches the login user's id ignoring case, and level 0 never.
        if (doc1.IsCheckedOut 
         && (includeCheckoutInfo == 2 
          || (includeCheckoutInfo == 1 
           && doc1.in_use_by.Equals(this.RestConnector.LoginUser.id, StringComparison.InvariantCultureIgnoreCase))))
        {
          t = this.GetDocumentCheckoutInfo(doc1);
          this.ApplyCheckoutInfo(doc1, t);
          // A null checkout result with a LastReturnCode other than 200 makes the whole call
          // return null instead of a document lacking checkout data.
          if (t == null && this.LastReturnCode != 200)
          {
            WUtil.Log.TraceExit(string.Format("Failed to get check out info of {0}, due to {1} ({2}).", doc1?.ID, this.LastRequestError, this.LastReturnCode));
            return null;
          }
        }
        IWDocument setDoc = wObj as IWDocument;
        if (setDoc != null)
        {
          doc1.AdditionalProperties = setDoc.AdditionalProperties;
        }

        // Stored under the caller's id even when the profile came from an archived target, so a
        // later call with the same id and flags hits the cache.
        this.ProfileCache.Add(wObj.ID, apiHandler.Query, ret.Profile.ToJsonString(), doc1.Operations, t);
      }

      WUtil.Log.TraceExit(doc1?.ID ?? "");
      return doc1;
    }

    /// <summary>
    /// Asks the document artifact endpoint what the original id resolves to. A non-empty Data.Id
    /// yields a handler for that database and id; otherwise archived stays null and the result is
    /// false.
    /// </summary>
    private bool IsDocumentArchived(IWObject wObj, out WRestDocument archived)
    {
      archived = null;
      bool ret = false;
      // try to get document path
      WRestDocumentArtifact hDocPath = new WRestDocumentArtifact(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      var hDocPathRet = hDocPath.Get();
      if (!string.IsNullOrEmpty(hDocPathRet?.Data?.Id))
      {
        // resolved archived document
        Log.Debug("resolved archived document, source: " + wObj.ID + ", target: " + hDocPathRet.Data.Id);
        WRestDocument current = new WRestDocument(hDocPathRet.Data.Database, hDocPathRet.Data.Id) { Connector = this.RestConnector };
        archived = current;
        ret = true;
      }
      return ret;
    }

    /// <summary>
    /// Adds the caller's query to a database-wide document listing and converts each item. Returns
    /// null, not an empty array, when the reply has no items.
    /// </summary>
    public IWDocument[] GetDocuments(string database, IWRestQuery query)
    {
      WUtil.Log.TraceEnter();

      if (string.IsNullOrEmpty(database))
      {
        throw new ArgumentNullException("database");
      }
      WRestDocuments apiHandler = new WRestDocuments(database) { Connector = this.RestConnector };
      apiHandler.Query.Add(query);
      WRestDocuments.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      List<IWDocument> docs = null;
      if (ret?.Data?.Items != null && ret.Data.Items.Any())
      {
        docs = new List<IWDocument>();
        foreach (var p in ret.Data.Items)
        {
          // Each item is converted with the connector's server URL, as in single-document reads.
          docs.Add(WRestConvert.ToWDocument(p, this.RestConnector.ServerUrl));
        }
      }

      WUtil.Log.TraceExit(string.Format("{0}", docs?.Count));
      return docs?.ToArray();
    }

    /// <summary>
    /// Uploads a local file as a new version of wDoc, using the compact version profile. The file
    /// must exist, and keepLocked requires the converted profile to carry a checkout path.
    /// </summary>
    public IWDocument CreateNewVersion(IWDocument wDoc, string uploadFilePath, string auditComments, bool keepLocked)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (string.IsNullOrEmpty(uploadFilePath))
      {
        throw new ArgumentNullException("uploadFilePath");
      }

      var fileInfo = WUtil.IWorkFileInfo.CreateInstance(uploadFilePath);
      if (!fileInfo.Exists)
      {
        throw new ArgumentOutOfRangeException("uploadFilePath");
      }

      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      // Raised before the checkout-path check below, so a host can receive OnBeforeDocumentUpload
      // for an upload that then throws.
      cb?.OnBeforeDocumentUpload(wDoc, wDoc?.Server?.Display_name, uploadFilePath);

      // call api
      WRestDocumentVersions apiHandler = new WRestDocumentVersions(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      CompactNewVersionUploadProfile newVersionProfile;
      WRestConvert.From(wDoc, auditComments, keepLocked, out newVersionProfile);
      // Checked on the converted profile, which is what is sent, rather than on wDoc itself.
      if (keepLocked && string.IsNullOrEmpty(newVersionProfile.CheckoutPath))
      {
        throw new InvalidOperationException("missing checkout path");
      }
      // Size and edit time are always taken from the local file, after conversion, so they replace
      // any values the profile produced.
      newVersionProfile.DocProfile.Size = fileInfo.Length;
      newVersionProfile.DocProfile.FileEditDate = fileInfo.LastWriteTime;
      WRestDocumentVersions.RetData ret = apiHandler.Post(newVersionProfile, uploadFilePath);
      this.PostRequest(apiHandler);
      // convert profile
      IWDocument doc = WRestConvert.ToWDocument(ret?.Profile, this.RestConnector.ServerUrl);
      if (doc != null)
      {
        if (keepLocked)
        {
          // Lock data for the result is built from the request values rather than read from the
          // reply. The checkout date is the current local time, and DateTime.MinValue is used when
          // no due date was set.
          WCheckoutInfo info = new WCheckoutInfo()
          {
            checkout_path = newVersionProfile.CheckoutPath,
            checkout_location = newVersionProfile.CheckoutLocation,
            checkout_date = DateTime.Now,
            checkout_due_date = newVersionProfile.CheckoutDueDate ?? DateTime.MinValue,
            in_use_by = wDoc.in_use_by,
            in_use_by_description = wDoc.GetAttributeValueByID(WSProfileAttributeID.LockedByName)?.ToString()
          };
          this.ApplyCheckoutInfo(doc, info);
        }
        // Notifies the client and drops cached profiles for the returned document's id.
        this.OnDocumentStatusChanged(doc);

        cb?.OnAfterDocumentUpload(doc, doc?.Server?.Display_name, uploadFilePath);
      }

      WUtil.Log.TraceExit(doc?.ID ?? "");
      return doc;
    }

    /// <summary>
    /// Variant that addresses the version through wOriginal but takes profile values from a
    /// separate wDocProfile. It uses the full NewVersionUploadProfile and fills Operator with the
    /// login user_id when that is empty.
    /// </summary>
    public IWDocument CreateNewVersion(IWObject wOriginal, IWDocument wDocProfile, string uploadFilePath, string auditComments, bool keepLocked)
    {
      WUtil.Log.TraceEnter();

      if (wOriginal == null || string.IsNullOrEmpty(wOriginal.Database) || string.IsNullOrEmpty(wOriginal.ID))
      {
        throw new ArgumentNullException("wOriginal");
      }
      if (wDocProfile == null)
      {
        throw new ArgumentNullException("wDocProfile");
      }
      if (string.IsNullOrEmpty(uploadFilePath))
      {
        throw new ArgumentNullException("uploadFilePath");
      }

      var fileInfo = WUtil.IWorkFileInfo.CreateInstance(uploadFilePath);
      if (!fileInfo.Exists)
      {
        throw new ArgumentOutOfRangeException("uploadFilePath");
      }

      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      cb?.OnBeforeDocumentUpload(wDocProfile, wDocProfile?.Server?.Display_name, uploadFilePath);

      // call api
      WRestDocumentVersions apiHandler = new WRestDocumentVersions(wOriginal.Database, wOriginal.ID) { Connector = this.RestConnector };
      NewVersionUploadProfile newVersionProfile;
      WRestConvert.From(wDocProfile, auditComments, keepLocked, out newVersionProfile);
      if (keepLocked && string.IsNullOrEmpty(newVersionProfile.CheckoutPath))
      {
        throw new InvalidOperationException("missing checkout path");
      }
      if (string.IsNullOrEmpty(newVersionProfile.DocProfile.Operator))
      {
        newVersionProfile.DocProfile.Operator = this.RestConnector.LoginUser.user_id;
      }
      newVersionProfile.DocProfile.Size = fileInfo.Length;
      newVersionProfile.DocProfile.FileEditDate = fileInfo.LastWriteTime;
      WRestDocumentVersions.RetData ret = apiHandler.Post(newVersionProfile, uploadFilePath);
      this.PostRequest(apiHandler);
      // convert profile
      IWDocument doc = WRestConvert.ToWDocument(ret?.Profile, this.RestConnector.ServerUrl);
      if (doc != null)
      {
        // Parent_ID and the other profile properties of wDocProfile are copied onto the server's
        // result before lock data is applied.
        doc.Parent_ID = wDocProfile.Parent_ID;
        doc.UpdatePropertyByProfile(wDocProfile);
        if (keepLocked)
        {
          WCheckoutInfo info = new WCheckoutInfo()
          {
            checkout_path = newVersionProfile.CheckoutPath,
            checkout_location = newVersionProfile.CheckoutLocation,
            checkout_date = DateTime.Now,
            checkout_due_date = newVersionProfile.CheckoutDueDate ?? DateTime.MinValue,
            in_use_by = wDocProfile.in_use_by,
            in_use_by_description = wDocProfile.GetAttributeValueByID(WSProfileAttributeID.LockedByName)?.ToString()
          };
          this.ApplyCheckoutInfo(doc, info);
        }
        this.OnDocumentStatusChanged(doc);

        cb?.OnAfterDocumentUpload(doc, doc?.Server?.Display_name, uploadFilePath);
      }

      WUtil.Log.TraceExit(doc?.ID ?? "");
      return doc;
    }

    /// <summary>
    /// Fetches lock details for one document and stamps them with wObj.ID; returns null when the
    /// reply has no item.
    /// </summary>
    public IWCheckoutInfo GetDocumentCheckoutInfo(IWObject wObj)
    {
      WUtil.Log.TraceEnter();

      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      WRestDocumentCheckout apiHandler = new WRestDocumentCheckout(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      WRestDocumentCheckout.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      IWCheckoutInfo info = WRestConvert.ToWCheckoutInfo(ret?.Item);
      if (info != null) info.id = wObj.ID;
      WUtil.Log.TraceExit();
      return info;
    }

    /// <summary>
    /// Refreshes the checkout fields of a document already marked checked out. Returns false
    /// without any request otherwise, and also false when the server returns no item.
    /// </summary>
    public bool UpdateDocumentCheckoutInfo(IWDocument wDoc)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (!wDoc.IsCheckedOut)
      {
        WUtil.Log.TraceExit("aborted, document not checked out");
        return false;
      }

      WRestDocumentCheckout apiHandler = new WRestDocumentCheckout(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      WRestDocumentCheckout.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      bool wasUpdated = false;
      IWCheckoutInfo info = WRestConvert.ToWCheckoutInfo(ret?.Item);
      if (info != null)
      {
        this.ApplyCheckoutInfo(wDoc, info);
        wasUpdated = true;
      }

      WUtil.Log.TraceExit(wasUpdated.ToString());
      return wasUpdated;
    }

    /// <summary>
    /// Checks in with no comments, leaving the converted profile's comment as it is.
    /// </summary>
    public IWDocument CheckinDocument(IWDocument wDoc, string uploadFilePath, bool keepLocked)
    {
      return this.CheckinDocument(wDoc, uploadFilePath, String.Empty, keepLocked);
    }

    /// <summary>
    /// Uploads the file with a PUT through WRestDocumentFile, using a replace-original profile.
    /// With keepLocked, a checkout path is required both on wDoc and in the converted profile.
    /// </summary>
    public IWDocument CheckinDocument(IWDocument wDoc, string uploadFilePath, string checkinComments, bool keepLocked)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (string.IsNullOrEmpty(uploadFilePath))
      {
        throw new ArgumentNullException("uploadFilePath");
      }
      // Checked up front, before the file check and the callback, so a missing path fails without
      // contacting the host or the server.
      if (keepLocked && string.IsNullOrEmpty(wDoc.checkout_path))
      {
        throw new ArgumentNullException("wDoc", "missing checkout path");
      }
      if (!System.IO.File.Exists(uploadFilePath))
      {
        throw new ArgumentOutOfRangeException("uploadFilePath");
      }

      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      cb?.OnBeforeDocumentUpload(wDoc, wDoc?.Server?.Display_name, uploadFilePath);

      var fileInfo = WUtil.IWorkFileInfo.CreateInstance(uploadFilePath);
      if (!fileInfo.Exists)
      {
        throw new ArgumentOutOfRangeException("uploadFilePath");
      }

      // call api
      WRestDocumentFile apiHandler = new WRestDocumentFile(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      CompactReplaceOriginalUploadProfile replaceOriginalProfile;
      WRestConvert.From(wDoc, keepLocked, out replaceOriginalProfile);
      if (keepLocked && string.IsNullOrEmpty(replaceOriginalProfile.CheckoutPath))
      {
        throw new InvalidOperationException("missing checkout path");
      }

      if (!String.IsNullOrEmpty(checkinComments))
      {
        // Comments are capped at 4000 characters: a 4500-character comment sends only its first
        // 4000. A null or empty comment leaves the converted profile's comment untouched.
        replaceOriginalProfile.DocProfile.Comment = checkinComments.Length > 4000 ? checkinComments.Substring(0, 4000) : checkinComments;
      }

      replaceOriginalProfile.DocProfile.Size = fileInfo.Length;
      replaceOriginalProfile.DocProfile.FileEditDate = fileInfo.LastWriteTime;
      WRestDocumentFile.RetData ret = apiHandler.Put(replaceOriginalProfile, uploadFilePath);
      this.PostRequest(apiHandler);
      // convert profile
      IWDocument doc = WRestConvert.ToWDocument(ret?.Profile, this.RestConnector.ServerUrl);
      if (doc != null)
      {
        // The result takes its properties and FilePath from the document the caller checked in.
        doc.UpdatePropertyByProfile(wDoc);
        doc.FilePath = wDoc.FilePath;
        if (keepLocked)
        {
          WCheckoutInfo info = new WCheckoutInfo()
          {
            checkout_path = replaceOriginalProfile.CheckoutPath,
            checkout_location = replaceOriginalProfile.CheckoutLocation,
            checkout_date = DateTime.Now,
            checkout_due_date = replaceOriginalProfile.CheckoutDueDate ?? DateTime.MinValue,
            in_use_by = wDoc.in_use_by,
            in_use_by_description = wDoc.GetAttributeValueByID(WSProfileAttributeID.LockedByName)?.ToString()
          };
          this.ApplyCheckoutInfo(doc, info);
        }

        cb?.OnAfterDocumentUpload(doc, wDoc?.Server?.Display_name, uploadFilePath);
        // The status notification and cache removal use wDoc, the caller's object, rather than the
        // returned doc.
        this.OnDocumentStatusChanged(wDoc);
      }

      WUtil.Log.TraceExit(doc?.ID ?? "");
      return doc;
    }

    /// <summary>
    /// Builds a notification string from the connector domain, database, document number and
    /// version; for database DB, DocNum 42 and version 3, the tail reads
    /// !database:DB:!document:42,3:. It sends the string through NotifyClient, then removes cached
    /// entries for the id.
    /// </summary>
    private void OnDocumentStatusChanged(IWDocument wDoc)
    {
      string info = string.Format("!nrtdms:0:!session:{0}:!database:{1}:!document:{2},{3}:", RestConnector.Domain, wDoc.Database, wDoc.DocNum, wDoc.VersionNumber);
      this.NotifyClient(info);
      // clear cache, we do not want to wait through the cache expiring period to have the client see the effect
      ProfileCache.RemoveById(wDoc.ID);
    }

    /// <summary>
    /// Returns the default security plus one ACL per item. Returns null when the reply lists no ACL
    /// items, even if a default security value was sent.
    /// </summary>
    public IWDocumentSecurity GetDocumentSecurity(IWObject wObj)
    {
      WUtil.Log.TraceEnter();

      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      IWDocumentSecurity acls = null;
      WRestDocumentSecurity apiHandler = new WRestDocumentSecurity(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      WRestDocumentSecurity.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      if (ret?.Items != null && ret.Items.Any())
      {
        acls = new WDocumentSecurity() { DefaultSecurity = WRestConvert.ToWSecurityType(ret.DefaultSecurity) };
        List<IWACL> list = new List<IWACL>();
        foreach (var p in ret.Items)
        {
          list.Add(WRestConvert.ToWAcl(p));
        }
        acls.ACLs = list.ToArray();
      }

      WUtil.Log.TraceExit(string.Format("{0}", acls?.DefaultSecurity));
      return acls;
    }

    /// <summary>
    /// This function updates the checkout path of a document.
    /// </summary>
    /// <param name="wDoc">the document object.</param>
    /// <param name="newCheckoutPath">Local New Checkout Path of the Document</param>
    /// <returns>true if the document was updated, false otherwise.</returns>
    public bool UpdateDocumentCheckoutPath(IWDocument wDoc, string newCheckoutPath)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (string.IsNullOrEmpty(newCheckoutPath))
      {
        throw new ArgumentNullException("newCheckoutPath");
      }

      bool wasUpdated = false;

      WRestDocumentCheckout apiHandler = new WRestDocumentCheckout(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      // PATCHes only the checkout path. On success just the local checkout_path changes, with no
      // status notification and no cache removal.
      apiHandler.Patch(newCheckoutPath);
      this.PostRequest(apiHandler);

      if (this.Succeeded)
      {
        Log.Debug(string.Format("updated document {0} checkout path to {1}", wDoc.ID, newCheckoutPath));
        wDoc.checkout_path = newCheckoutPath;
        wasUpdated = true;
      }

      WUtil.Log.TraceExit(wasUpdated.ToString());
      return wasUpdated;
    }

    /// <summary>
    /// This method updates the document history table.
    /// </summary>
    /// <param name="wDoc">IWDocument value for the document.</param>
    /// <param name="history">IWDocumentHistory object filled with history data for the document.</param>
    /// <returns>True for success, false for some invalidity</returns>
    public bool UpdateDocumentHistory(IWDocument wDoc, IWDocumentHistory history)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (history == null)
      {
        throw new ArgumentNullException("history");
      }

      bool success = false;
      WRestDocumentHistory apiHandler = new WRestDocumentHistory(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      // Posts one history row with activity, comments, application, pages printed and duration;
      // the result is whatever Succeeded reports after PostRequest.
      apiHandler.Post(history.activity_code, history.comments, history.application, history.pages_printed, history.duration);
      this.PostRequest(apiHandler);
      success = this.Succeeded;

      WUtil.Log.TraceExit(success.ToString());
      return success;
    }

    /// <summary>
    /// This method updates document history table with multiple row of records as a transaction.
    /// </summary>
    /// <param name="wDoc">IWDocument value for the document.</param>
    /// <param name="histories">IWDocumentHistory objects filled with history data for the document</param>
    /// <returns>True for success, false for some invalidity</returns>
    public bool UpdateDocumentHistory(IWDocument wDoc, IWDocumentHistory[] histories)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      // An empty array is rejected like null, so an empty batch is never sent.
      if (histories == null || !histories.Any())
      {
        throw new ArgumentNullException("histories");
      }

      bool success = false;
      WRestDocumentHistoryMulti apiHandler = new WRestDocumentHistoryMulti(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      foreach (IWDocumentHistory item in histories)
      {
        // location is optional, user name is optional
        apiHandler.Load(item.activity_code, item.comments, item.application, item.location, (item as IWDocumentHistory2)?.user, item.pages_printed, item.duration);
      }
      // All rows loaded above go out in one request here. User is taken only from items that also
      // implement IWDocumentHistory2 and is null for the others.
      apiHandler.PostLoaded();
      this.PostRequest(apiHandler);
      success = this.Succeeded;

      WUtil.Log.TraceExit(success.ToString());
      return success;
    }

    /// <summary>
    /// Releases the lock with a DELETE only when the local document is marked checked out; returns
    /// false without a request otherwise.
    /// </summary>
    public bool UnlockDocument(IWDocument wDoc)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (!wDoc.IsCheckedOut)
      {
        return false;
      }

      bool unlocked = false;
      WRestDocumentLock apiHandler = new WRestDocumentLock(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      apiHandler.Delete();
      this.PostRequest(apiHandler);
      if (this.Succeeded)
      {
        // On success the lock-related attributes and fields are reset locally, with
        // DateTime.MinValue written as the due date.
        wDoc.SetAttributeByID(WSProfileAttributeID.Locked, false);
        wDoc.SetAttributeByID(WSProfileAttributeID.LockedByWho, String.Empty);
        wDoc.checkout_location = String.Empty;
        wDoc.SetAttributeByID(WSProfileAttributeID.CheckoutURL, String.Empty);
        wDoc.SetAttributeByID(WSProfileAttributeID.CheckoutDueDate, DateTime.MinValue);
        wDoc.InUse = false;
        wDoc.in_use_by = String.Empty;
        wDoc.Operations = null; // clear cached value.

        // Also drops cached profiles, so the next GetDocument for this id goes to the server.
        this.OnDocumentStatusChanged(wDoc);

        unlocked = true;
      }

      WUtil.Log.TraceExit(unlocked.ToString());
      return unlocked;
    }

    /// <summary>
    /// Locks the document with path, comment, location and due date. The caller's info object is
    /// modified: location defaults to the machine name, and on success checkout_date becomes the
    /// current UTC time before the info is applied to wDoc.
    /// </summary>
    public bool CheckoutDocument(IWDocument wDoc, IWCheckoutInfo wDocCheckoutInfo)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (string.IsNullOrEmpty(wDocCheckoutInfo?.checkout_path))
      {
        throw new ArgumentNullException("wDocCheckoutInfo", "missing Checkout information.");
      }

      bool checkoutStatus = false;

      WRestDocumentLock apiHandler = new WRestDocumentLock(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      if (string.IsNullOrEmpty(wDocCheckoutInfo.checkout_location))
          wDocCheckoutInfo.checkout_location = System.Environment.MachineName;
      apiHandler.Post(wDocCheckoutInfo.checkout_path, wDocCheckoutInfo.checkout_comment, wDocCheckoutInfo.checkout_location, wDocCheckoutInfo.checkout_due_date);
      this.PostRequest(apiHandler);

      if (this.Succeeded)
      {
        wDocCheckoutInfo.checkout_date = DateTime.UtcNow;
        Log.Debug(string.Format("<checkpoint: patch checkout_date> {0}", wDocCheckoutInfo.checkout_date));
        this.ApplyCheckoutInfo(wDoc, wDocCheckoutInfo);
        this.OnDocumentStatusChanged(wDoc);

        checkoutStatus = true;
      }

      WUtil.Log.TraceExit(checkoutStatus.ToString());
      return checkoutStatus;
    }

    /// <summary>
    /// Downloads into a temp file through GetDocumentFile and compares its size with the profile.
    /// It then replaces downloadFilePath with a copy and deletes the temp file.
    /// </summary>
    public bool DownloadDocument(IWDocument wDoc, string downloadFilePath, IWEnumAttemptFileOperation op)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (string.IsNullOrEmpty(downloadFilePath))
      {
        throw new ArgumentNullException("downloadFilePath");
      }

      bool downloaded = false;
      bool copyFailed = false;
      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      cb?.OnBeforeDocumentDownload(wDoc, wDoc?.Server?.Display_name, downloadFilePath);

      // check download path
      if (Path.GetDirectoryName(downloadFilePath).EndsWith("work\\recent", StringComparison.OrdinalIgnoreCase))
      {
        // Only a warning; the download still goes to that directory.
        Log.Warn(string.Format("!!! download document to the root of work recent, doc id: {0}, workspace id: {1}, workspace name: {2}", wDoc.ID, wDoc.workspace_id, wDoc.workspace_name));
      }

      string path;
      this.GetDocumentFile(wDoc, op, out path);
      // Success depends on the request and the copy, so this returns true even if the temp file is
      // missing, but false if the copy fails. Copy errors are logged, not thrown.
      if (this.Succeeded)
      {
        // download the file of the document to the temporary folder
        if (FileUtil.FileExists(path) == FileUtil.FileExistResult.fileExisted)
        {
          long actualSize = FileUtil.FileSize(path);
          // A mismatch is reported only when both sizes are positive: 2048 bytes on disk against
          // 2000 in the profile is logged and recorded as ActualSize 2048, while 0 on either side
          // is ignored.
          if (actualSize != wDoc.Size 
           && actualSize > 0 
           && wDoc.Size > 0)
          {
            Log.Error(string.Format("{0}'s actual size at {1} is {2} byte, it does not match the size ({3}) in its profile!",
              wDoc.ID, downloadFilePath, actualSize, wDoc.Size));
            wDoc.AdditionalProperties.AddItem("ActualSize", actualSize.ToString());
          }
          try
          {
            // Move the file from temporary to the checkout folder
            if (FileUtil.FileExists(downloadFilePath) == FileUtil.FileExistResult.fileExisted)
            {
              Log.Debug("DownloadDocument:set attribute " + downloadFilePath + " to Normal.");
              // Clears read-only and other attributes so that File.Delete does not fail on an
              // earlier protected copy.
              File.SetAttributes(downloadFilePath, FileAttributes.Normal);
              Log.Debug("DownloadDocument:delete " + downloadFilePath + " before copy.");
              File.Delete(downloadFilePath);
            }

            Log.Debug("DownloadDocument:copy "+ path + " to\n" + downloadFilePath);
            // FileCopy returning false and any exception from the delete or the copy both mark the
            // copy as failed.
            copyFailed = !FileUtil.FileCopy(path, downloadFilePath, true);
          }
          catch (Exception ex)
          {
            Log.PublishException(ExceptionType.Handled, ex, "DownloadDocument");
            copyFailed = true;
          }

          // Called with wDoc.FilePath, not downloadFilePath, after the copy attempt, whether or
          // not it succeeded.
          cb?.OnAfterDocumentDownload(wDoc, wDoc?.Server?.Display_name, wDoc.FilePath);
          // The temp file is removed in both outcomes.
          FileUtil.DeleteFile(path);
        }

        downloaded = !copyFailed;
      }

      WUtil.Log.TraceExit(downloaded.ToString());
      return downloaded;
    }

    /// <summary>
    /// Requests the document's file into a fresh temp path; the caller reads success from Succeeded
    /// and the file from path.
    /// </summary>
    private void GetDocumentFile(IWDocument wDoc, IWEnumAttemptFileOperation op, out string path)
    {
      WUtil.Log.TraceEnter();
      path = FileUtil.GetTempFileName();
      // Removes whatever sits at the temp name, so the download writes to a path with no existing
      // file.
      FileUtil.DeleteFile(path);
      WRestDocumentDownload apiHandler = new WRestDocumentDownload(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      if (GetAuditType(op) == IWDocumentHistoryType.Export)
      {
        apiHandler.Query.Add("activity", "export");
      }
      apiHandler.Get(path);
      this.PostRequest(apiHandler);
      WUtil.Log.TraceExit();
    }

    /// <summary>
    /// Every operation not in this list is audited as View. The listed ones are audited as Export,
    /// and only Export adds activity=export to the download query.
    /// </summary>
    private IWDocumentHistoryType GetAuditType(IWEnumAttemptFileOperation op)
    {
      // For example, export_HTML gives Export. checkout, used by the fallback in
      // CheckoutAndDownloadDocument, is not in the list and gives View.
      var t =
        (op != IWEnumAttemptFileOperation.export_16_0 &&
         op != IWEnumAttemptFileOperation.convert_optical &&
         op != IWEnumAttemptFileOperation.export_HTML &&
         op != IWEnumAttemptFileOperation.export_other &&
         op != IWEnumAttemptFileOperation.open_output &&
         op != IWEnumAttemptFileOperation.export_ixw &&
         op != IWEnumAttemptFileOperation.export_ixe &&
         op != IWEnumAttemptFileOperation.export_ixp)
        ? IWDocumentHistoryType.View : IWDocumentHistoryType.Export;
      return t;
    }

    /// <summary>
    /// This method is used to download a document for offline viewing.
    /// </summary>
    /// <param name="wDoc">an Document profile object that should contain the ID and Database members set.</param>  
    /// <param name="wDocCheckoutInfo">an IWCheckoutInfo object that represents the lock actual information.</param>  
    /// <returns>true if success, false otherwise.</returns>
    public bool CheckoutAndDownloadDocument(IWDocument wDoc, ref IWCheckoutInfo wDocCheckoutInfo)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }
      if (string.IsNullOrEmpty(wDocCheckoutInfo?.checkout_path))
      {
        throw new ArgumentNullException("wDocCheckoutInfo", "missing Checkout information.");
      }

      bool downloaded = false;
      // One POST to the checkout endpoint carries app name, location, path, due date and comment;
      // afterwards the file at checkout_path is inspected.
      WRestDocumentCheckout apiHandler = new WRestDocumentCheckout(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      
      // fill in some default value in case the caller forgets to do so
      if (string.IsNullOrEmpty( wDocCheckoutInfo.app_name))
        wDocCheckoutInfo.app_name = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
      if (string.IsNullOrEmpty( wDocCheckoutInfo.checkout_location))
        wDocCheckoutInfo.checkout_location = Environment.MachineName;
      
      // The folder is created when missing. When it exists, a file already at the path has its
      // attributes reset to Normal so it can be replaced.
      string checkout_directory = Path.GetDirectoryName(wDocCheckoutInfo.checkout_path);
      if (!IWorkDirectory.Exists(checkout_directory))
      {
        IWorkDirectory.CreateDirectory(checkout_directory);
      }
      else if (IWorkFile.Exists(wDocCheckoutInfo.checkout_path))
      {
        IWorkFile.SetAttributes(wDocCheckoutInfo.checkout_path, FileAttributes.Normal);
      }

      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      cb?.OnBeforeDocumentDownload(wDoc, wDoc?.Server?.Display_name, wDocCheckoutInfo.checkout_path);

      apiHandler.Post(
        wDocCheckoutInfo.app_name,
        wDocCheckoutInfo.checkout_location,
        wDocCheckoutInfo.checkout_path,
        wDocCheckoutInfo.checkout_due_date,
        wDocCheckoutInfo.checkout_comment);
      this.PostRequest(apiHandler);

      if (this.Succeeded)
      {
        var fInfo = IWorkFileInfo.CreateInstance(wDocCheckoutInfo.checkout_path);
        // If no file appears at the path, downloaded stays false, and the lock is neither released
        // nor applied locally; no callbacks or status change run.
        if (fInfo.Exists)
        {
          if (fInfo.Length != wDoc.Size && fInfo.Length > 0 && wDoc.Size > 0)
          {
            Log.Error(string.Format("{0}'s actual size at {1} is {2} byte, it does not match the size ({3}) in its profile!",
              wDoc.ID, wDocCheckoutInfo.checkout_path, fInfo.Length, wDoc.Size));
            wDoc.AdditionalProperties?.AddItem("ActualSize", fInfo.Length.ToString());
          }
          // UTC timestamp, whereas the upload methods use local DateTime.Now for their checkout
          // dates.
          wDocCheckoutInfo.checkout_date = DateTime.UtcNow;
          Log.Debug(string.Format("<checkpoint: patch checkout_date> {0}", wDocCheckoutInfo.checkout_date));
          downloaded = true;
          // A zero-length file triggers a second download through DownloadDocument. If that fails,
          // UnlockDocument is called and the checkout info is not applied to wDoc.
          if (fInfo.Length == 0)
          {
            downloaded = DownloadDocument(wDoc, wDocCheckoutInfo.checkout_path, IWEnumAttemptFileOperation.checkout);
            if (!downloaded)
            {
              UnlockDocument(wDoc);
            }
          }

          if (downloaded)
          {
            this.ApplyCheckoutInfo(wDoc, wDocCheckoutInfo);
          }

          cb?.OnAfterDocumentDownload(wDoc, wDoc?.Server?.Display_name, wDocCheckoutInfo.checkout_path);
          // Runs whenever the file exists, including after a failed fallback download.
          this.OnDocumentStatusChanged(wDoc);
        }
      }
      else
      {
        UnlockDocument(wDoc);
        // On a failed request the ref argument is set to null, so the caller holds no checkout
        // info afterwards.
        wDocCheckoutInfo = null;
      }

      WUtil.Log.TraceExit(downloaded.ToString());
      return downloaded;
    }

    /// <summary>
    /// Does nothing when either argument is null. It marks the document in use and checked out, and
    /// keeps an existing in_use_by; otherwise it takes the info's in_use_by or, when that is empty,
    /// the login user's id. It then overwrites path, location, due date, checkout date, comments
    /// and LockedByName from the info.
    /// </summary>
    private void ApplyCheckoutInfo(IWDocument wdoc, IWCheckoutInfo docCheckoutInfo)
    {
      if (wdoc != null && docCheckoutInfo != null)
      {
        if (!wdoc.InUse)
        {
          wdoc.InUse = true;
        }
        if (!wdoc.IsCheckedOut)
        {
          wdoc.IsCheckedOut = true;
        }
        if (string.IsNullOrEmpty(wdoc.in_use_by))
        {
          wdoc.in_use_by = string.IsNullOrEmpty(docCheckoutInfo.in_use_by) ? this.RestConnector.LoginUser.id : docCheckoutInfo.in_use_by;
        }

        wdoc.checkout_path = docCheckoutInfo.checkout_path;
        wdoc.checkout_location = docCheckoutInfo.checkout_location;
        wdoc.checkout_due_date = docCheckoutInfo.checkout_due_date;
        wdoc.checkout_date = docCheckoutInfo.checkout_date;
        wdoc.checkout_comments = docCheckoutInfo.checkout_comment;
        wdoc.SetAttributeByID(WSProfileAttributeID.LockedByName, docCheckoutInfo.in_use_by_description);
      }
    }

    /// <summary>
    /// This method gets the document operations
    /// </summary>
    /// <param name="wObj">an Document profile object</param>  
    /// <returns>an IWOptionKeys.</returns>
    public IWOptionKeys GetDocumentOperations(IWObject wObj)
    {
      WUtil.Log.TraceEnter();

      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      // Stays null when the reply has no items; otherwise each item becomes one key/value pair in
      // a WOptionKeys.
      IWOptionKeys ops = null;
      WRestDocumentOperations apiHandler = new WRestDocumentOperations(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      WRestDocumentOperations.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      if (ret?.Items != null && ret.Items.Any())
      {
        ops = new WOptionKeys();
        foreach (var p in ret.Items)
        {
          ops.Add(p.Key, p.Value);
        }
      }

      WUtil.Log.TraceExit(string.Format("{0}", ops?.Count));
      return ops;
    }

    /// <summary>
    /// This method updates document profile
    /// </summary>
    /// <param name="wDoc">an Document profile object that should contain the data members set.</param>  
    /// <returns>true if success, false otherwise.</returns>
    public bool UpdateDocumentProfile(IWDocument wDoc)
    {
      WUtil.Log.TraceEnter();

      if (wDoc == null || string.IsNullOrEmpty(wDoc.Database) || string.IsNullOrEmpty(wDoc.ID))
      {
        throw new ArgumentNullException("wDoc");
      }

      bool updated = false;
      WRestDocument apiHandler = new WRestDocument(wDoc.Database, wDoc.ID) { Connector = this.RestConnector };
      ReplaceOriginalUploadProfile profile;
      // The whole profile is sent with a PUT, and Operator falls back to the login user_id when
      // the converted profile has none.
      WRestConvert.From(wDoc, out profile);
      if (string.IsNullOrEmpty(profile.DocProfile.Operator))
      {
        profile.DocProfile.Operator = this.RestConnector.LoginUser.user_id;
      }
      apiHandler.Put(profile);
      this.PostRequest(apiHandler);
      // Only a successful update raises OnDocumentProfileChanged and clears cached profiles for
      // the id.
      if (this.Succeeded)
      {
        var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
        cb?.OnDocumentProfileChanged(wDoc, wDoc?.Server?.Display_name);
        this.OnDocumentStatusChanged(wDoc);
        updated = true;
      }

      WUtil.Log.TraceExit(updated.ToString());
      return updated;
    }

    /// <summary>
    /// Asks the server to copy wOriginalDoc into the destination folder, of which only the ID is
    /// required. The download callbacks are raised around the call with an empty file path.
    /// </summary>
    public IWDocument CreateDocumentCopy(IWObject wDestinationFolder, IWDocument wOriginalDoc)
    {
      WUtil.Log.TraceEnter();

      if (wDestinationFolder == null || string.IsNullOrEmpty(wDestinationFolder.ID))
      {
        throw new ArgumentNullException("wDestinationFolder");
      }
      if (wOriginalDoc == null || string.IsNullOrEmpty(wOriginalDoc.Database) || string.IsNullOrEmpty(wOriginalDoc.ID))
      {
        throw new ArgumentNullException("wOriginalDoc");
      }

      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      cb?.OnBeforeDocumentDownload(wOriginalDoc, wOriginalDoc?.Server?.Display_name, string.Empty);

      // call api
      IWDocument doc = null;
      WRestDocumentCopy apiHandler = new WRestDocumentCopy(wOriginalDoc.Database, wOriginalDoc.ID) { Connector = this.RestConnector };
      WRestDocumentCopy.Response ret = apiHandler.Post(wDestinationFolder.ID);
      this.PostRequest(apiHandler);
      // The copied profile is converted only when the reply carries one; otherwise doc stays null
      // and the after-callback does not run.
      if (ret?.Data.DocProfile != null)
      {
        // convert profile
        doc = WRestConvert.ToWDocument(ret?.Data.DocProfile, this.RestConnector.ServerUrl);
        if (doc != null)
        {
          // The copy is marked as latest with the value 1 and given the destination folder as
          // parent.
          doc.IsLatest = 1;
          doc.Parent_ID = wDestinationFolder.ID;

          cb?.OnAfterDocumentDownload(doc, doc?.Server?.Display_name, string.Empty);
        }
      }

      WUtil.Log.TraceExit(doc?.ID ?? "");
      return doc;
    }

    /// <summary>
    /// Creates a document in a folder from a local file. The profile must name a class and either
    /// an extension or a type (only both empty is rejected), and keepLocked needs a converted
    /// checkout path.
    /// </summary>
    public IWDocument CreateNewDocument(IWObject wDestinationFolder, IWDocument wProfileDoc, string uploadFilePath, string auditComments, bool keepLocked)
    {
      WUtil.Log.TraceEnter();

      if (wDestinationFolder == null || string.IsNullOrEmpty(wDestinationFolder.Database) || string.IsNullOrEmpty(wDestinationFolder.ID))
      {
        throw new ArgumentNullException("wDestinationFolder");
      }
      if (wProfileDoc == null)
      {
        throw new ArgumentNullException("wProfileDoc");
      }
      if (string.IsNullOrEmpty(wProfileDoc.Class))
      {
        throw new ArgumentOutOfRangeException("wProfileDoc", "missing class value in profile");
      }
      if (string.IsNullOrEmpty(wProfileDoc.DocExtension) && string.IsNullOrEmpty(wProfileDoc.Type))
      {
        throw new ArgumentOutOfRangeException("wProfileDoc", "missing file extension value in profile");
      }
      if (string.IsNullOrEmpty(uploadFilePath))
      {
        throw new ArgumentNullException("uploadFilePath");
      }

      var fileInfo = WUtil.IWorkFileInfo.CreateInstance(uploadFilePath);
      if (!fileInfo.Exists)
      {
        throw new ArgumentOutOfRangeException("uploadFilePath");
      }

      var cb = WGlobals.PlugInHost as IWPlugInHostCallback;
      cb?.OnBeforeDocumentUpload(wProfileDoc, wProfileDoc?.Server?.Display_name, uploadFilePath);

      // call api
      IWDocument doc = null;
      WRestFolderDocuments apiHandler = new WRestFolderDocuments(wDestinationFolder.Database, wDestinationFolder.ID) { Connector = this.RestConnector };
      NewDocumentUploadProfile profile;
      WRestConvert.From(wProfileDoc, auditComments, keepLocked, out profile);
      if (keepLocked && string.IsNullOrEmpty(profile.CheckoutPath))
      {
        throw new InvalidOperationException("missing checkout path");
      }
      if (string.IsNullOrEmpty(profile.DocProfile.Operator))
      {
        profile.DocProfile.Operator = this.RestConnector.LoginUser.user_id;
      }
      profile.DocProfile.Size = fileInfo.Length;
      profile.DocProfile.FileEditDate = fileInfo.LastWriteTime;
      WRestFolderDocuments.RetData ret = apiHandler.Post(uploadFilePath, profile);
      this.PostRequest(apiHandler);
      // With no profile in the reply, no document is built, no notification or after-upload
      // callback runs, and null is returned.
      if (ret?.Profile != null)
      {
        // convert profile
        doc = WRestConvert.ToWDocument(ret.Profile, this.RestConnector.ServerUrl);
        if (doc != null)
        {
          doc.IsLatest = 1;
          doc.Parent_ID = wDestinationFolder.ID;
          doc.UpdatePropertyByProfile(wProfileDoc);
          if (keepLocked)
          {
            // If the created document is not already shown as checked out, a separate lock request
            // is sent with the profile's path, comments, location and due date (DateTime.MinValue
            // when none). The checkout info is then applied locally in either case.
            if (!doc.IsCheckedOut)
            {
              WRestDocumentLock hDocLock = new WRestDocumentLock(doc.Database, doc.ID) { Connector = this.RestConnector };
              hDocLock.Post(profile.CheckoutPath, profile.CheckoutComments, profile.CheckoutLocation, profile.CheckoutDueDate ?? DateTime.MinValue);
              this.PostRequest(hDocLock);
            }
            WCheckoutInfo info = new WCheckoutInfo()
            {
              checkout_path = profile.CheckoutPath,
              checkout_location = profile.CheckoutLocation,
              checkout_date = DateTime.Now,
              checkout_due_date = profile.CheckoutDueDate ?? DateTime.MinValue,
              in_use_by = wProfileDoc.in_use_by,
              in_use_by_description = wProfileDoc.GetAttributeValueByID(WSProfileAttributeID.LockedByName)?.ToString()
            };
            this.ApplyCheckoutInfo(doc, info);
          }
          this.OnDocumentStatusChanged(doc);

          cb?.OnAfterDocumentUpload(doc, doc?.Server?.Display_name, uploadFilePath);
        }
      }

      WUtil.Log.TraceExit(doc?.ID ?? "");
      return doc;
    }

    /// <summary>
    /// Posts a FIXEDFORMAT relation from the source document to the destination ID. The destination
    /// needs no Database, and the result is Succeeded.
    /// </summary>
    public bool RelateFixedFormatDocument(IWDocument wSourceDoc, IWDocument wDestinationDoc)
    {
      WUtil.Log.TraceEnter();

      if (wSourceDoc == null || string.IsNullOrEmpty(wSourceDoc.Database) || string.IsNullOrEmpty(wSourceDoc.ID))
      {
        throw new ArgumentNullException("wSourceDoc");
      }
      if (wDestinationDoc == null || string.IsNullOrEmpty(wDestinationDoc.ID))
      {
        throw new ArgumentNullException("wDestinationDoc");
      }

      WRestDocumentRelated apiHandler = new WRestDocumentRelated(wSourceDoc.Database, wSourceDoc.ID) { Connector = this.RestConnector };
      apiHandler.Post(wDestinationDoc.ID, "FIXEDFORMAT");
      this.PostRequest(apiHandler);
      bool ok = this.Succeeded;

      WUtil.Log.TraceExit(ok.ToString());
      return ok;
    }

    /// <summary>
    /// This method will return a virtual document ID.
    /// </summary>
    /// <param name="database">Database value in the form of string.</param>  
    /// <returns>The string return in the form of "database!docnum.version".</returns>
    public string GetVirtualDocument(string database)
    {
      WUtil.Log.TraceEnter();

      if (string.IsNullOrEmpty(database))
      {
        throw new ArgumentNullException("database");
      }

      // call api
      WRestDocumentsReserve apiHandler = new WRestDocumentsReserve(database) { Connector = this.RestConnector };
      WRestDocumentsReserve.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      string vdoc = String.Empty;
      if (ret?.Data != null)
      {
        // Both numbers must be positive: database DB with 1234 and 1 yields DB!1234.1. Otherwise
        // the values are logged and String.Empty is returned, as it also is when Data is null.
        if (ret.Data.DocumentNumber > 0 && ret.Data.Version > 0)
        {
          vdoc = String.Format("{0}!{1}.{2}", database, ret.Data.DocumentNumber, ret.Data.Version);
        }
        else
        {
          Log.Error(string.Format("server returned bad reserved id: {0}.{1}", ret.Data.DocumentNumber, ret.Data.Version));
        }
      }

      WUtil.Log.TraceExit(vdoc ?? "");
      return vdoc;
    }

    /// <summary>
    /// This method will return a virtual version document ID.
    /// </summary>
    /// <param name="wObj">Document/Email Object</param>  
    /// <returns>The string return in the form of "database!docnum.version".</returns>
    public string GetVirtualVersion(IWObject wObj)
    {
      WUtil.Log.TraceEnter();

      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      // call api
      WRestDocumentNextVersion apiHandler = new WRestDocumentNextVersion(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      // Returns the server's Data.Id as is, or null when the reply or its data is missing.
      WRestDocumentNextVersion.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);

      WUtil.Log.TraceExit(ret?.Data?.Id ?? "");
      return ret?.Data?.Id;
    }

    /// <summary>
    /// This function returns the Document Paths for the specified IWObject. 
    /// </summary>
    /// <param name="wObj">a Document/Email object that should contain the ID and Database members set.</param>  
    /// <returns>an empty array if no path found, otherwise the Document Paths as IWFolder arrays.</returns>
    public object[] GetDocumentPath(IWObject wObj)
    {
      WUtil.Log.TraceEnter();
      // Each server path becomes an array of folders built from its nodes. The result is an object
      // array of those arrays, empty when the reply is null.
      List<IWFolder[]> paths = new List<IWFolder[]>();

      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      // call api
      WRestDocumentPath apiHandler = new WRestDocumentPath(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      WRestDocumentPath.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);
      if (ret != null)
      {
        foreach (var p in ret.Paths)
        {
          List<IWFolder> tmp = new List<IWFolder>();
          foreach (FolderNode n in p)
          {
            tmp.Add(new WFolder() { ID = n.Id, Name = n.Name, Database = n.Database });
          }
          paths.Add(tmp.ToArray());
        }
      }

      WUtil.Log.TraceExit(string.Format("count: {0}", paths.Count));
      return paths.ToArray();
    }

    public string GetLatestVersionId(IWObject wObj)
    {
      WUtil.Log.TraceEnter();

      if (wObj == null || string.IsNullOrEmpty(wObj.Database) || string.IsNullOrEmpty(wObj.ID))
      {
        throw new ArgumentNullException("wObj");
      }

      // call api
      WRestDocumentVersionLatest apiHandler = new WRestDocumentVersionLatest(wObj.Database, wObj.ID) { Connector = this.RestConnector };
      // Returns the id reported for the latest version, or null when the reply carries none.
      WRestDocumentVersionLatest.GetData ret = apiHandler.Get();
      this.PostRequest(apiHandler);

      WUtil.Log.TraceExit(ret?.Data?.Id ?? "");
      return ret?.Data?.Id;
    }

    #region IDisposable Support
    private bool disposedValue = false; // 保留以侦测多余的呼叫

    /// <summary>
    /// Only records that disposal happened; later calls find the flag already set.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        disposedValue = true;
      }
    }

    // 加入这个程式码的目的在于正确实作可处置的样式。
    public void Dispose()
    {
       Dispose(true);
       GC.SuppressFinalize(this);
    }
    #endregion

    /// <summary>
    /// Replaceable factory for IWRestDocumentAgent instances; by default it builds this class
    /// around the given connector.
    /// </summary>
    public static Func<IWRestConnector, IWRestDocumentAgent> CreateInstance { get; set; } = c => new WRestDocumentAgent(c);
    
    /// <summary>
    /// Maps a key string to compressed profile text, operations and checkout info; the value 15 is
    /// passed to the base cache.
    /// </summary>
    public class WDocProfileCache : WRestAgentCache<string, Tuple<string, IWOptionKeys, IWCheckoutInfo>>
    {
      public WDocProfileCache() : base(15) { }

      /// <summary>
      /// On a hit, decompresses the stored profile and returns the other two parts as stored. On a
      /// miss, returns false with an empty profile and null operations and checkout info.
      /// </summary>
      public bool GetCachedProfile(string id, WHttpRequestQuery query, out string profile, out IWOptionKeys operations, out IWCheckoutInfo checkoutInfo)
      {
        WUtil.Log.TraceEnter();

        profile = String.Empty;
        operations = null;
        checkoutInfo = null;
        bool ret = false;
        var capture = this.Get(this.FormKey(id, query));
        if (capture != null)
        {
          profile = capture.Item1.Decompress();
          operations = capture.Item2;
          checkoutInfo = capture.Item3;
          ret = true;
        }

        WUtil.Log.TraceExit(string.Format("{0}", ret));
        return ret;
      }

      private string FormKey(string id, WHttpRequestQuery query)
      {
        if (String.IsNullOrEmpty(id))
        {
          throw new ArgumentNullException("id");
        }

        // Lowercasing makes ids match regardless of case, and appending the query keeps entries
        // for different request flags apart. A null query gives the bare id used for removal by
        // id.
        return id.ToLowerInvariant() + (query != null ? query.ToString() : "");// important!
      }

      public void Add(string id, WHttpRequestQuery query, string profile, IWOptionKeys operations, IWCheckoutInfo checkoutInfo)
      {
        // Profile text is compressed before storing and decompressed again in GetCachedProfile.
        this.Add(this.FormKey(id, query), new Tuple<string, IWOptionKeys, IWCheckoutInfo>(profile.Compress(), operations, checkoutInfo));
      }

      public void RemoveById(string id)
      {
        // Passes the bare lowercased id as a partial key, which KeyPartialEquals can match against
        // entries for every query variant of that id.
        this.RemoveAll(this.FormKey(id, null));
      }

      protected override bool KeyPartialEquals(object partialKey, string key)
      {
        // Compares only the part of a stored key before its first '?': a key such as abc?x=1
        // matches the partial key abc. A key without '?' must equal the partial key exactly.
        int index = key.IndexOf('?');
        if (index >= 0)
        {
          return key.Remove(index).Equals(partialKey);
        }
        return key.Equals(partialKey);
      }

      public void Remove(string id, WHttpRequestQuery query)
      {
        // Removes the single entry for this id and exact query.
        this.Remove(this.FormKey(id, query));
      }
    }
  }
}
//------------------------------------------------------------------------------
