/*
 * Connects to an on-premises SharePoint personal site through the client object model and works
 * with the files there: it builds item addresses, checks and lists files and folders, uploads and
 * downloads, and manages sharing and versions. Every public operation is a static, settable
 * delegate, and the delegates call each other through these properties, so replacing one, such as
 * Connect or GetItemWebUrl, changes every operation built on it. All of them share one cached
 * client context in _clientContext. Connect fills that context on its first success and later
 * calls reuse it. Most operations call Connect, turn a relative item path into an absolute address
 * with GetItemWebUrl, and use that address's path for server-relative lookups. Most public
 * operations log errors and return false, null or empty results instead of throwing.
 */
using IfUserCredentialsDialog = daldaTia.Work.ADFS.IfUserCredentialsDialog;
using UserCredentialsDialog = daldaTia.Work.ADFS.UserCredentialsDialog;
using UserCredentialsDialogBehaviors = daldaTia.Work.ADFS.UserCredentialsDialogFlags;
using daldaTia.Utilities;
namespace SolleNix.Extension.CoAuthor
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Net;
   using System.Net.Http;
   using System.Reflection;
   using System.Text;
   using System.Windows.Forms;
   using Microsoft.SharePoint.Client;
   using CoAuthorUserProfiles = Microsoft.SharePoint.Client.UserProfiles;
   using CoAuthorSharing = Microsoft.SharePoint.Client.Sharing;

   /// <summary>
   /// sharepoint inspector interfaces with onedrive personal
   /// </summary>
   public partial class OneDriveOnPremInspector
   {
      #region member data
      /// <summary>
      /// Cached context for the user's personal site, shared by every operation because it is
      /// static. It is null until Connect succeeds, and Connect returns early whenever it is
      /// non-null. IsFileItemInuse swaps it for a new context with the same address and
      /// credentials, and SetClientContext can overwrite it. Operations that never call Connect
      /// themselves depend on GetItemWebUrl having called it.
      /// </summary>
      private static IfSharePointClientContext _clientContext = null;
      #endregion

      #region properties
      /// <summary>
      /// gets or sets the action delegate for GetMountingPath
      /// </summary>
      public static Func<string> GetMountingPath { get; set; } = new Func<string>(() =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
         // The configured path wins only when that folder already exists on disk. A configured but
         // missing folder falls through to the default location below.
         string mountingPath = CoAuthorConfigure.OneDriveMountingPath();
         if (IWorkDirectory.Exists(mountingPath))
         {
            IWorkLogger.CallReturn(string.Format("(from daldatia reg hive) {0}", mountingPath));
            return mountingPath;
         }

         // Default location, for example "%APPDATA%\daldaTia\Work\CoAuthoring". It is created below
         // before it is returned, so callers can write into it at once.
         mountingPath = System.IO.Path.Combine(IWorkEnvironment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "daldaTia", "Work", "CoAuthoring");
         IWorkFileOp.EnsureFolderExistence(mountingPath, true, false);
         IWorkLogger.CallReturn(string.Format("(default) {0}", mountingPath));

         return mountingPath;
      });

      /// <summary>
      /// gets or sets the action delegate of connect
      /// </summary>
      public static Func<bool> Connect { get; set; } = new Func<bool>(() =>
      {
         try
         {
            // The protocol is assigned before the cache check, so every call re-applies the
            // configured protocol to ServicePointManager, whether or not a context is cached.
            // ServicePointManager settings apply process-wide to later connections.
            ServicePointManager.SecurityProtocol = CoAuthorConfigure.GetSecurityProtocolType();
            // A non-null cached context counts as connected and is returned at once, without a
            // server request.
            if (_clientContext != null)
            {
               return true;
            }

            // The configured host is only the entry point for finding the user's personal site
            // address. The context that ends up cached points at that personal site, not at this
            // host.
            string onpremHost = CoAuthorConfigure.OneDriveOnPremHost();
            IfSharePointClientContext ctx = SharePointClientContext.CreateInstance(onpremHost);

            bool defaultAuthorized = false;

            // The first attempt uses the Windows logon's network credentials. ExecuteQuery forces
            // a real request, so a rejected logon surfaces here as an exception and leads to the
            // prompt below.
            try
            {
               ctx.Credentials = CredentialCache.DefaultNetworkCredentials;
               ctx.ExecuteQuery();
               defaultAuthorized = true;
            }
            catch
            {
               defaultAuthorized = false;
            }
            
            if (!defaultAuthorized)
            {
               // Prompts for a user name and password and puts the host into the localized message
               // in place of "%1". The typed credentials are put on the context only when the
               // dialog returns OK.
               using (IfUserCredentialsDialog dialog = UserCredentialsDialog.CreateInstance())
               {
                  dialog.Caption = LocalizableResources.IDS_ONPREMLOGIN_CAPTION;
                  dialog.Message = LocalizableResources.IDS_ONPREMLOGIN_MESSAGE.Replace("%1", onpremHost);
                  dialog.Flags = UserCredentialsDialogBehaviors.DoNotPersist;

                  if (dialog.ShowDialog() == DialogResult.OK)
                  {
                     ctx.Credentials = new NetworkCredential(dialog.User, dialog.PasswordToString());
                  }
               }

               if (ctx.Credentials == null)
               {
                  return false;
               }

               // Tests the prompted credentials with a request. A rejection throws into the outer
               // catch, so Connect returns false and _clientContext stays null.
               ctx.ExecuteQuery();
            }

            // Reads the current user's PersonalUrl from the user profile service. Load only queues
            // the property, and the following ExecuteQuery fetches it.
            IfSharePointPeopleManager people = SharePointPeopleManager.CreateInstance(ctx);
            IfSharePointPersonProperties sharePointPersonProperties = people.GetMyProperties();
            ctx.Load(sharePointPersonProperties.Object, p => p.PersonalUrl);
            ctx.ExecuteQuery();

            // Opens a second context on the personal site with the same credentials and tests it
            // with a request. Only after that request succeeds does the context replace the cache,
            // so a context whose test request throws is never stored.
            IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(sharePointPersonProperties.PersonalUrl);
            odCtx.Credentials = ctx.Credentials;
            odCtx.ExecuteQuery();

            // The host context was needed only to find the personal site, so it is disposed once
            // the personal site context has answered.
            ctx.Dispose();

            _clientContext = odCtx;
            return true;
         }
         catch (Exception e)
         {
            // Any failure along the way ends here and yields false: the profile lookup, the
            // personal site request or the credential check.
            IWorkLogger.Error(e);
         }

         return false;
      });

      /// <summary>
      /// gets or sets the action delegate of get root web url
      /// </summary>
      public static Func<string> GetRootWebUrl { get; set; } = new Func<string>(() =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
         string rootWebUrl = string.Empty;

         try
         {
            // Connect already looked up PersonalUrl, but this method queries the profile again on
            // the cached context, so each call costs one more round trip.
            if (!Connect())
            {
               return string.Empty;
            }

            IfSharePointPeopleManager people = SharePointPeopleManager.CreateInstance(_clientContext);
            IfSharePointPersonProperties sharePointPersonProperties = people.GetMyProperties();
            _clientContext.Load(sharePointPersonProperties.Object, p => p.PersonalUrl);
            _clientContext.ExecuteQuery();

            rootWebUrl = sharePointPersonProperties.PersonalUrl + "Documents/";
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(rootWebUrl);
         return rootWebUrl;
      });

      /// <summary>
      /// gets or sets the action delegate of get item web url
      /// </summary>
      public static Func<string, string> GetItemWebUrl { get; set; } = new Func<string, string>((itemPath) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
         string itemWebUrl = string.Empty;

         try
         {
            // An empty result, which callers treat as "item path does not exist", is returned when
            // no connection can be made.
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return string.Empty;
            }

            string rootWebUrl = GetRootWebUrl();
            // Joins root and path with exactly one slash: root ".../Documents/" and itemPath
            // "/Folder/a.docx" become ".../Documents/Folder/a.docx". A null itemPath throws here
            // and is logged, so the result stays empty.
            itemWebUrl = string.Format("{0}/{1}", rootWebUrl.TrimEnd('/'), itemPath.TrimStart('/'));
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(itemWebUrl);
         return itemWebUrl;
      });

      /// <summary>
      /// gets or sets the action delegate of get item link with path
      /// </summary>
      public static Func<string, string> GetItemLinkByPath { get; set; } = new Func<string, string>((itemPath) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);
         // The editor link is the item's address plus "?Web=1" when the file exists; otherwise it
         // is empty.
         string itemLink = InternalGetItemLinkByPath(itemPath, false);
         IWorkLogger.CallReturn(itemLink);
         return itemLink;
      });

      /// <summary>
      /// gets or sets the action delegate of get item preview link by itempath
      /// </summary>
      public static Func<string, string> GetItemPreviewLinkByPath { get; set; } = new Func<string, string>((itemPath) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);
         // The preview link is the server's interactive preview frame address for the file, or
         // empty.
         string itemLink = InternalGetItemLinkByPath(itemPath, true);
         IWorkLogger.CallReturn(itemLink);
         return itemLink;
      });

      /// <summary>
      /// gets or sets returns the web url of file item
      /// </summary>
      public static Func<string, string> GetItemLinkByUrl { get; set; } = new Func<string, string>((itemUrl) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl);
         // Unlike the path-based variant, the item may be on another user's personal site;
         // InternalGetItemLinkByUrl then opens a temporary context there.
         string itemLink = InternalGetItemLinkByUrl(itemUrl, false);
         IWorkLogger.CallReturn(itemLink);
         return itemLink;
      });

      /// <summary>
      /// gets or sets returns the web url of file item
      /// </summary>
      public static Func<string, string> GetItemPreviewLinkByUrl { get; set; } = new Func<string, string>((itemUrl) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl);
         // Preview counterpart of GetItemLinkByUrl, with the same choice of own or foreign site.
         string itemLink = InternalGetItemLinkByUrl(itemUrl, true);
         IWorkLogger.CallReturn(itemLink);
         return itemLink;
      });

      /// <summary>
      /// gets or sets determines if the specific item is in document library
      /// </summary>
      public static Func<string, bool> FileItemExists { get; set; } = new Func<string, bool>((itemUrl) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl);
         bool fileItemExists = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return false;
            }

            // itemUrl must be absolute. A relative or malformed value throws here, and the result
            // is false.
            Uri sharepointUri = new Uri(itemUrl);
            // Chooses the context by site. The cached context is used when the URL's personal site
            // equals its address, ignoring case. Otherwise a temporary context for the other site
            // gets the cached credentials and is disposed at the end of the using block.
            string sharepointHostUrl = ExtractMySiteUrl(sharepointUri);
            if (string.Compare(_clientContext.Url, sharepointHostUrl, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               IfSharePointFile odFile = _clientContext.Web.GetFileByServerRelativeUrl(sharepointUri.AbsolutePath);
               _clientContext.Load(odFile.Object);
               _clientContext.ExecuteQuery();
               // The result is the loaded file's Exists flag. A failed request goes to the catch
               // and also gives false.
               fileItemExists = odFile.Exists;
            }
            else
            {
               using (IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(sharepointHostUrl))
               {
                  odCtx.Credentials = _clientContext.Credentials;
                  odCtx.ExecuteQuery();
                  IfSharePointFile odFile = odCtx.Web.GetFileByServerRelativeUrl(sharepointUri.AbsolutePath);
                  odCtx.Load(odFile.Object);
                  odCtx.ExecuteQuery();
                  fileItemExists = odFile.Exists;
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(fileItemExists);
         return fileItemExists;
      });

      /// <summary>
      /// gets or sets extract my external site url from onedrive url
      /// </summary>
      public static Func<Uri, string> ExtractMySiteUrl { get; set; } = new Func<Uri, string>((uri) =>
      {
         StringBuilder personalSite = new StringBuilder();
         for (int i = 0; i < uri.Segments.Length; i++)
         {
            if (string.Compare(uri.Segments[i], "documents/", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               break;
            }

            personalSite.Append(uri.Segments[i]);
         }

         return string.Format("{0}://{1}{2}", uri.Scheme, uri.Authority, personalSite.ToString());
      });

      /// <summary>
      /// gets or sets the action delegate of get onedrive item shared users
      /// </summary>
      public static Func<string, OneDriveSharing[]> GetItemSharings { get; set; } = new Func<string, OneDriveSharing[]>(queryItemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => queryItemPath);
         // Null signals that the path could not be resolved. An empty array means the item was
         // read and has no role assignments.
         string queryItemWebUrl = GetItemWebUrl(queryItemPath);
         if (string.IsNullOrEmpty(queryItemWebUrl))
         {
            IWorkLogger.CallReturn(null);
            return null;
         }

         return InternalGetItemSharings(queryItemWebUrl);
      });

      /// <summary>
      /// gets or sets the action delegate of unshare the specific item
      /// </summary>
      public static Func<string, bool> UnshareItem { get; set; } = new Func<string, bool>(itemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);

         bool success = false;
         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return false;
            }

            string refItemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(refItemWebUrl))
            {
               // Thrown only to reach the shared catch, so the caller gets false and a log entry
               // instead of an exception.
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            Uri refItemUri = new Uri(refItemWebUrl);
            IfSharePointFile refFile = _clientContext.Web.GetFileByServerRelativeUrl(refItemUri.AbsolutePath);
            IfSharePointListItem refItem = refFile.ListItemAllFields;
            // ResetRoleInheritance makes the item inherit its parent's permissions again, which
            // drops the unique grants added by ShareItem. The call is only queued until the
            // ExecuteQuery below.
            refItem.ResetRoleInheritance();

            _clientContext.ExecuteQuery();
            success = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(success);
         return success;
      });

      /// <summary>
      /// gets or sets the action delegate of share item to new user
      /// </summary>
      public static Func<string, OneDriveSharing, bool> ShareItem { get; set; } = new Func<string, OneDriveSharing, bool>((itemPath, sharing) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath, () => sharing);
         bool success = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return false;
            }

            string refItemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(refItemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            Uri refItemUri = new Uri(refItemWebUrl);

            // Sharepoint 2016 means there is no "BreakRoleInheritance" interface
            if (IsSharePoint2016OrLater())
            {
               // Reference to https://docs.microsoft.com/en-us/sharepoint/upgrade-and-update/determine-upgrade-paths-for-users
               IWorkLogger.Debug("(SharePoint 2016) resolve user via email: {0}", sharing.UserEmail);
               // EnsureUser resolves the address to a site user, and the resolved user is loaded.
               // The role assignment then uses the resolved Email, not the text the caller passed.
               IfSharePointUser resolvedUser = _clientContext.Web.EnsureUser(sharing.UserEmail);
               _clientContext.Load(resolvedUser.Object);
               _clientContext.ExecuteQuery();
               IWorkLogger.Debug("(SharePoint 2016) resolved user email: {0}", resolvedUser.Email);

               CoAuthorSharing.UserRoleAssignment userRole = new CoAuthorSharing.UserRoleAssignment();
               userRole.UserId = resolvedUser.Email;
               // ReadOnly maps to View; anything else maps to Edit.
               userRole.Role = sharing.ReadOnly ? CoAuthorSharing.Role.View : CoAuthorSharing.Role.Edit;

               List<CoAuthorSharing.UserRoleAssignment> users = new List<CoAuthorSharing.UserRoleAssignment>();
               users.Add(userRole);

               // Sends a one-user assignment list for the item's absolute address. The flags are
               // positional and passed straight through, so their order must match the sharing
               // call's parameters.
               SharePointDocumentSharingManager.UpdateDocumentSharingInfo(_clientContext, refItemWebUrl, users, true, true, false, string.Empty, false, true);
               _clientContext.ExecuteQuery();
            }
            else
            {
               // On older servers the item gets its own permissions and the user is granted a
               // single role: Reader when read-only, otherwise Contributor. These steps are queued
               // and sent by one ExecuteQuery, so an error in any of them surfaces at that call.
               IfSharePointFile refFile = _clientContext.Web.GetFileByServerRelativeUrl(refItemUri.AbsolutePath);
               IfSharePointListItem refItem = refFile.ListItemAllFields;
               // The first argument copies the current assignments onto the item so existing users
               // keep their access; the second leaves child scopes untouched.
               refItem.BreakRoleInheritance(true, false);
               IfSharePointUser user = _clientContext.Web.EnsureUser(sharing.UserEmail);
               IfSharePointRoleDefinitionBindingCollection roleBindings = SharePointRoleDefinitionBindingCollection.NewInstance(_clientContext);
               roleBindings.Add(_clientContext.Web.RoleDefinitions.GetByType(sharing.ReadOnly ? RoleType.Reader : RoleType.Contributor));
               refItem.RoleAssignments.Add(user, roleBindings);
               _clientContext.ExecuteQuery();
            }

            success = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(success);
         return success;
      });

      /// <summary>
      /// gets or sets the action delegate which returns the file item is inuse or not
      /// </summary>
      public static Func<string, bool> IsFileItemInuse { get; set; } = new Func<string, bool>(itemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);
         bool fileInuse = false;

         try
         {
            // This method does not call Connect itself; GetItemWebUrl does. An empty result stops
            // it here, before _clientContext is used.
            string fileItemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(fileItemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            Uri refItemUri = new Uri(fileItemWebUrl);
            IfSharePointFile refFile = _clientContext.Web.GetFileByServerRelativeUrl(refItemUri.AbsolutePath);
            // Only the two user properties are requested. The file counts as in use when the
            // returned lock user carries a LoginName. The checkout user is checked only when no
            // lock is found.
            _clientContext.Load(refFile.Object, f => f.CheckedOutByUser, f => f.LockedByUser);
            _clientContext.ExecuteQuery();
            fileInuse = refFile.LockedByUser.Object.IsPropertyAvailableOrInstantiated(u => u.LoginName);
            if (!fileInuse)
            {
               fileInuse = refFile.CheckedOutByUser.Object.IsPropertyAvailableOrInstantiated(u => u.LoginName);
            }

            // After the check, the cached context is replaced by a new one with the same address
            // and credentials, and the old one is disposed. An exception earlier in the method
            // skips this swap.
            IfSharePointClientContext ctx = SharePointClientContext.CreateInstance(_clientContext.Url);
            ctx.Credentials = _clientContext.Credentials;
            ctx.ExecuteQuery();

            _clientContext.Dispose();
            _clientContext = ctx;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(fileInuse);
         return fileInuse;
      });

      /// <summary>
      /// gets or sets the delegate of delete file item
      /// </summary>
      public static Func<string, bool> DeleteItem { get; set; } = new Func<string, bool>(itemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);
         bool itemDeleted = false;

         try
         {
            // Connection happens inside GetItemWebUrl. An empty address ends in the catch, and the
            // result is false.
            string itemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(itemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            Uri refItemUri = new Uri(itemWebUrl);
            IfSharePointFile refFile = _clientContext.Web.GetFileByServerRelativeUrl(refItemUri.AbsolutePath);
            // Deletes the list item that holds the file. The deletion is queued and sent by the
            // ExecuteQuery below.
            refFile.ListItemAllFields.DeleteObject();
            _clientContext.ExecuteQuery();

            itemDeleted = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(itemDeleted);
         return itemDeleted;
      });

      /// <summary>
      /// gets or sets the action delegate of get onedrive item versions
      /// </summary>
      public static Func<string, OneDriveFileVersion[]> GetItemVersions { get; set; } = new Func<string, OneDriveFileVersion[]>(refItemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => refItemPath);
         // Null when the path can't be resolved. Otherwise the result comes from
         // InternalGetItemVersions, which is itself null on failure.
         string refItemWebUrl = GetItemWebUrl(refItemPath);
         if (string.IsNullOrEmpty(refItemWebUrl))
         {
            IWorkLogger.CallReturn(null);
            return null;
         }

         return InternalGetItemVersions(refItemWebUrl);
      });

      /// <summary>
      /// gets or sets the action delegate for file item download
      /// </summary>
      public static Func<string, string, bool> DownloadFileItem { get; set; } = new Func<string, string, bool>((itemUrl, downloadFileName) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl, () => downloadFileName);
         bool documentDownloaded = false;
         try
         {
            if (!Connect())
            {
               // Thrown so that the catch logs the failure and the method returns false.
               throw new InvalidOperationException("not authorized");
            }

            Uri qualifiedUri = new Uri(itemUrl);
            string queryHostUrl = ExtractMySiteUrl(qualifiedUri);
            // Same site choice as FileItemExists: the cached context for the user's own site, or a
            // temporary context with the cached credentials for any other site.
            if (string.Compare(queryHostUrl, _clientContext.Url, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               IfSharePointFile odFile = _clientContext.Web.GetFileByServerRelativeUrl(qualifiedUri.AbsolutePath);
               _clientContext.Load(odFile.Object);
               // OpenBinaryStream only queues the download; clientResultStream.Value can be read
               // only after ExecuteQuery.
               IfSharePointClientResultStream clientResultStream = odFile.OpenBinaryStream();
               _clientContext.ExecuteQuery();
               // FileMode.Create creates the local file or truncates an existing one. The server
               // stream is copied in 64 KiB (65,536-byte) chunks until Read returns 0.
               using (IfIWorkFileStream fileStream = IWorkFileStream.CreateStream(downloadFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
               {
                  byte[] bufferDataRead = new byte[64 * 1024];
                  int dataReadLength = 0;
                  while ((dataReadLength = clientResultStream.Value.Read(bufferDataRead, 0, bufferDataRead.Length)) > 0)
                  {
                     fileStream.Write(bufferDataRead, 0, dataReadLength);
                  }
               }
            }
            else
            {
               using (IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(queryHostUrl))
               {
                  odCtx.Credentials = _clientContext.Credentials;
                  odCtx.ExecuteQuery();
                  IfSharePointFile odFile = odCtx.Web.GetFileByServerRelativeUrl(qualifiedUri.AbsolutePath);
                  odCtx.Load(odFile.Object);
                  IfSharePointClientResultStream clientResultStream = odFile.OpenBinaryStream();
                  odCtx.ExecuteQuery();
                  // Same copy as above, but it runs inside the using block, before the temporary
                  // context is disposed.
                  using (IfIWorkFileStream fileStream = IWorkFileStream.CreateStream(downloadFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                  {
                     byte[] bufferDataRead = new byte[64 * 1024];
                     int dataReadLength = 0;
                     while ((dataReadLength = clientResultStream.Value.Read(bufferDataRead, 0, bufferDataRead.Length)) > 0)
                     {
                        fileStream.Write(bufferDataRead, 0, dataReadLength);
                     }
                  }
               }
            }

            // Success means the local file exists afterwards, so a zero-length file written from
            // an empty stream still counts as downloaded.
            IfIWorkFileInfo downloadFile = IWorkFileInfo.CreateInstance(downloadFileName);
            if (downloadFile.Exists)
            {
               IWorkLogger.Debug("downloaded {0} ({1})", IWorkFileOp.GetFormattedFileLength(downloadFile.Length), downloadFile.Length);
               documentDownloaded = true;
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(documentDownloaded);
         return documentDownloaded;
      });

      /// <summary>
      /// gets or sets the action delegete to wait until file item uploaded
      /// bool WaitUntilItemUploaded (uploadFileName, itemPath)
      /// </summary>
      public static Func<string, string, bool> WaitUntilItemUploaded { get; set; } = new Func<string, string, bool>((uploadFileName, itemPath) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => uploadFileName, () => itemPath);
         if (!Connect())
         {
            IWorkLogger.CallReturn("false");
            return false;
         }

         // The cursor is shown only when none is active yet, and only the call that showed it
         // hides it. A caller that already shows the cursor therefore keeps it through this call.
         bool waitCursorActive = !CoAuthorWaitCursor.Active;
         if (waitCursorActive)
         {
            CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_WAITDOCUMENT);
         }

         // Upload runs synchronously on this thread, so the wait lasts exactly as long as that
         // call; there is no polling.
         bool uploaded = Upload(uploadFileName, itemPath);

         if (waitCursorActive)
         {
            CoAuthorWaitCursor.Hide();
         }

         IWorkLogger.CallReturn(uploaded);
         return uploaded;
      });

      /// <summary>
      /// gets or sets the action delegate to upload specific file as itemPath of onedrive personal
      /// return true, if file has been uploaded.
      /// </summary>
      public static Func<string, string, bool> Upload { get; set; } = new Func<string, string, bool>((uploadFileName, itemPath) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => uploadFileName, () => itemPath);
         bool uploaded = false;

         try
         {
            // GetItemWebUrl connects and resolves the target address. An empty address ends in the
            // catch, and the result is false.
            string itemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(itemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            // Creates any missing parent folders of itemPath in the library before either upload
            // path writes the file.
            EnsureFolderExists(itemPath);

            IfIWorkFileInfo uploadFileInfo = IWorkFileInfo.CreateInstance(uploadFileName);
            // Files up to and including 3 MiB (3,145,728 bytes) go up in one SaveBinaryDirect
            // request. Larger files go through a chunked upload session, in chunks of that same
            // size.
            int cbBigFileSizeThreshold = 3 * 1024 * 1024;
            if (uploadFileInfo.Length <= cbBigFileSizeThreshold) // 3Mb
            {
               IWorkLogger.Debug("Using small file upload method");
               using (IfIWorkFileStream uploadFile = IWorkFileStream.CreateStream(uploadFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
               {
                  Uri qualifiedUploadUri = new Uri(itemWebUrl);
                  // Overwrite is true, so an existing file at this address is replaced.
                  SharePointFile.SaveBinaryDirect(_clientContext, qualifiedUploadUri.AbsolutePath, uploadFile, true);
                  IWorkLogger.Debug("uploaded {0} ({1})", IWorkFileOp.GetFormattedFileLength(uploadFileInfo.Length), uploadFileInfo.Length);
                  uploaded = true;
               }
            }
            else
            {
               IWorkLogger.Debug("Using big file upload method");
               // The folder walk starts at the root of the "Documents" library and matches each
               // name ignoring case. When a name has no match, docFolder stays at the last matched
               // folder.
               string[] pathSegments = itemPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
               Array.Resize(ref pathSegments, pathSegments.Length - 1);
               IfSharePointFolder docFolder = _clientContext.Web.Lists.GetByTitle("Documents").RootFolder;
               _clientContext.Load(docFolder.Object);
               _clientContext.ExecuteQuery();
               for (int i = 0; i < pathSegments.Length - 1; i++)
               {
                  IfSharePointFolderCollection subFolders = docFolder.Folders;
                  _clientContext.Load(subFolders.Object);
                  _clientContext.ExecuteQuery();
                  for (int j = 0; j < subFolders.Count; j++)
                  {
                     IfSharePointFolder subFolder = subFolders[j];
                     if (string.Compare(subFolder.Name, pathSegments[i], StringComparison.InvariantCultureIgnoreCase) == 0)
                     {
                        docFolder = subFolder;
                        break;
                     }
                  }
               }

               // One id ties every chunk to the same upload session; StartUpload, ContinueUpload
               // and FinishUpload must all receive it.
               Guid uploadId = Guid.NewGuid();
               Microsoft.SharePoint.Client.File uploadFile = null;
               using (IfIWorkFileStream uploadStream = IWorkFileStream.CreateStream(uploadFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
               {
                  using (BinaryReader bufferReader = new BinaryReader(uploadStream.Object))
                  {
                     byte[] lpFocus = new byte[cbBigFileSizeThreshold];
                     byte[] lpResidual = null;
                     long uploadedBytes = 0;
                     long cbTotalRead = 0;
                     int cbRead;
                     bool createUpload = true;
                     bool dataResidualAvailable = false;
                     // Trace for a 7 MiB file: the first 3 MiB read starts the session. The second
                     // 3 MiB (6 MiB in total) continues at the offset the server returned. The
                     // last 1 MiB brings the total to the file length, so it is copied to
                     // lpResidual and finishes the session. For a 5 MiB file the second read
                     // already reaches the length, so the start is followed directly by the
                     // finish.
                     while ((cbRead = bufferReader.Read(lpFocus, 0, lpFocus.Length)) > 0)
                     {
                        cbTotalRead += cbRead;
                        // The read that brings the running total to the file length is the last
                        // chunk. It is copied out at its real size because lpFocus still holds
                        // bytes from the earlier read beyond cbRead.
                        if (cbTotalRead == uploadFileInfo.Length)
                        {
                           dataResidualAvailable = true;
                           lpResidual = new byte[cbRead];
                           Array.Copy(lpFocus, 0, lpResidual, 0, cbRead);
                        }

                        if (createUpload)
                        {
                           // An empty placeholder file is added at itemWebUrl, overwriting any
                           // existing one, so that StartUpload has a file to attach the session
                           // to.
                           using (MemoryStream fakeUploadStream = new MemoryStream())
                           {
                              FileCreationInformation uploadInfo = new FileCreationInformation()
                              {
                                 ContentStream = fakeUploadStream,
                                 Url = itemWebUrl,
                                 Overwrite = true
                              };

                              uploadFile = docFolder.Files.Object.Add(uploadInfo);
                              using (MemoryStream fragmentStream = new MemoryStream(lpFocus))
                              {
                                 ClientResult<long> result = uploadFile.StartUpload(uploadId, fragmentStream);
                                 _clientContext.ExecuteQuery();
                                 // The returned value is the server's byte offset after this
                                 // chunk. It becomes the offset for the next ContinueUpload or
                                 // FinishUpload.
                                 uploadedBytes = result.Value;
                              }

                              createUpload = false;
                              // continue skips the finish and continue steps below, so the first
                              // chunk is never sent twice.
                              continue;
                           }
                        }

                        if (dataResidualAvailable)
                        {
                           using (MemoryStream fragmentStream = new MemoryStream(lpResidual))
                           {
                              // FinishUpload commits the session with the last bytes and returns
                              // the completed file. Only this step sets uploaded, so a session
                              // that never finishes leaves the result false.
                              uploadFile = uploadFile.FinishUpload(uploadId, uploadedBytes, fragmentStream);
                              _clientContext.ExecuteQuery();
                              IWorkLogger.Debug("uploaded big file {0} ({1})", IWorkFileOp.GetFormattedFileLength(uploadFileInfo.Length), uploadFileInfo.Length);
                              uploaded = true;
                           }

                           continue;
                        }

                        using (MemoryStream fragmentStream = new MemoryStream(lpFocus))
                        {
                           // A middle chunk is appended at the current offset, and the server's
                           // reply advances that offset.
                           ClientResult<long> result = uploadFile.ContinueUpload(uploadId, uploadedBytes, fragmentStream);
                           _clientContext.ExecuteQuery();
                           uploadedBytes = result.Value;
                        }
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(uploaded);
         return uploaded;
      });

      /// <summary>
      /// gets or sets the action delegate to ensure specific upload path of onedrive personal
      /// </summary>
      public static Func<string, bool> EnsureFolderExists { get; set; } = new Func<string, bool>(itemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);
         bool folderExists = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn("false");
               return false;
            }

            // Example: "A/B/c.docx" splits into A, B and c.docx; empty parts are dropped, so
            // leading or doubled slashes don't matter. A is found or created under the library
            // root, then B under A, and c.docx is never visited. A path with one segment or none
            // leaves the loop empty and returns true.
            string[] pathSegments = itemPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Every level costs a round trip: the subfolder collection is loaded and executed
            // before it is searched.
            IfSharePointFolder docFolder = _clientContext.Web.Lists.GetByTitle("Documents").RootFolder;
            _clientContext.Load(docFolder.Object);
            _clientContext.ExecuteQuery();
            for (int i = 0; i < pathSegments.Length - 1 /* last segment is the file name */; i++)
            {
               IfSharePointFolderCollection subFolders = docFolder.Folders;
               _clientContext.Load(subFolders.Object);
               _clientContext.ExecuteQuery();
               bool subFolderExists = false;
               for (int j = 0; j < subFolders.Count; j++)
               {
                  IfSharePointFolder subFolder = subFolders[j];
                  // Names match ignoring case, so an existing "a" satisfies segment "A" and no
                  // second folder is created.
                  if (string.Compare(subFolder.Name, pathSegments[i], StringComparison.InvariantCultureIgnoreCase) == 0)
                  {
                     subFolderExists = true;
                     docFolder = subFolder;
                     break;
                  }
               }

               if (!subFolderExists) // create the missing folder segment
               {
                  // The new folder is loaded and committed before the walk moves into it, so the
                  // next level lists that folder's subfolders.
                  docFolder = subFolders.Add(pathSegments[i]);
                  _clientContext.Load(docFolder.Object);
                  _clientContext.ExecuteQuery();
               }
            }

            folderExists = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(folderExists);
         return folderExists;
      });

      /// <summary>
      /// gets or sets determines if the specific item is in document library
      /// </summary>
      public static Func<string, bool> FolderItemExists { get; set; } = new Func<string, bool>((itemUrl) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl);
         bool odFolderItemExists = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(false);
               return false;
            }

            // Existence is inferred from the load succeeding; no folder property is read. Any
            // error from the request, or a malformed URL, makes the result false.
            Uri qualifiedUri = new Uri(itemUrl);
            string queryHostUrl = ExtractMySiteUrl(qualifiedUri);
            if (string.Compare(queryHostUrl, _clientContext.Url, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               IfSharePointFolder odFolder = _clientContext.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath);
               _clientContext.Load(odFolder.Object);
               _clientContext.ExecuteQuery();
            }
            else
            {
               // For another user's site, a temporary context with the cached credentials is used
               // and is disposed after the check.
               using (IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(queryHostUrl))
               {
                  odCtx.Credentials = _clientContext.Credentials;
                  odCtx.ExecuteQuery();
                  IfSharePointFolder odFolder = odCtx.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath);
                  odCtx.Load(odFolder.Object);
                  odCtx.ExecuteQuery();
               }
            }

            odFolderItemExists = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(odFolderItemExists);
         return odFolderItemExists;
      });

      /// <summary>
      /// gets or sets the action delegate for update item share
      /// </summary>
      public static Func<string, OneDriveSharing, bool> UpdateItemShare { get; set; } = new Func<string, OneDriveSharing, bool>((itemPath, newSharing) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath, () => newSharing);
         bool success = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(false);
               return false;
            }

            string refItemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(refItemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            // Resolves the email to a site user in its own request, before the assignment lookup
            // below uses that user.
            IfSharePointUser user = _clientContext.Web.EnsureUser(newSharing.UserEmail);
            _clientContext.Load(user.Object);
            _clientContext.ExecuteQuery();

            Uri refItemUri = new Uri(refItemWebUrl);

            // Looks up the user's existing assignment on the item's list item. This method changes
            // an existing grant and does not add one, so the user must already hold an assignment
            // there, such as the one ShareItem creates on older servers.
            IfSharePointRoleAssignment odUserRole = _clientContext.Web
               .GetFileByServerRelativeUrl(refItemUri.AbsolutePath)
               .ListItemAllFields.RoleAssignments.GetByPrincipal(user);

            // All bindings are cleared before the single new one is added, so the user ends with
            // exactly Reader (read-only) or Contributor. Update and ExecuteQuery send the whole
            // change in one request.
            odUserRole.RoleDefinitionBindings.RemoveAll();
            odUserRole.RoleDefinitionBindings.Add(_clientContext.Web.RoleDefinitions.GetByType(newSharing.ReadOnly ? RoleType.Reader : RoleType.Contributor));
            odUserRole.Update();
            _clientContext.ExecuteQuery();
            success = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(success);
         return success;
      });

      /// <summary>
      /// gets or sets the action delegate for remove item share
      /// </summary>
      public static Func<string, OneDriveSharing, bool> RemoveItemShare { get; set; } = new Func<string, OneDriveSharing, bool>((itemPath, sharing) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath, () => sharing);
         bool success = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(false);
               return false;
            }

            string refItemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(refItemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            IfSharePointUser user = _clientContext.Web.EnsureUser(sharing.UserEmail);
            _clientContext.Load(user.Object);
            _clientContext.ExecuteQuery();

            Uri refItemUri = new Uri(refItemWebUrl);

            // Deletes the user's whole role assignment on the item, whatever roles it holds. The
            // other users' assignments stay as they are.
            _clientContext.Web
               .GetFileByServerRelativeUrl(refItemUri.AbsolutePath)
               .ListItemAllFields.RoleAssignments.GetByPrincipal(user).DeleteObject();

            _clientContext.ExecuteQuery();
            success = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(success);
         return success;
      });

      /// <summary>
      /// gets or sets the action delegate for file item version download
      /// </summary>
      public static Func<string, string, string, bool> DownloadItemVersion { get; set; } = new Func<string, string, string, bool>((itemUrl, versionLabel, downloadFileName) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl, () => versionLabel, () => downloadFileName);
         bool documentDownloaded = false;

         try
         {
            // A null or empty label means the current file, which DownloadFileItem handles
            // entirely.
            if (string.IsNullOrEmpty(versionLabel))
            {
               documentDownloaded = DownloadFileItem(itemUrl, downloadFileName);
               IWorkLogger.CallReturn(documentDownloaded);
               return documentDownloaded;
            }

            if (!Connect())
            {
               IWorkLogger.CallReturn(false);
               return false;
            }

            Uri downloadItemUri = new Uri(itemUrl);
            // Versions are looked up on the cached context only, by the URL's server-relative
            // path.
            IfSharePointFileVersionCollection odFileVersions = _clientContext.Web.GetFileByServerRelativeUrl(downloadItemUri.AbsolutePath).Versions;
            _clientContext.Load(odFileVersions.Object);
            _clientContext.ExecuteQuery();
            IfSharePointFileVersion odFileVersion = null;
            // The loop stops at the first label that matches ignoring case. A label that is not in
            // the list returns false without downloading anything.
            for (int i = 0; i < odFileVersions.Count && odFileVersion == null; i++)
            {
               IfSharePointFileVersion odVersion = odFileVersions[i];
               if (string.Compare(odVersion.VersionLabel, versionLabel, StringComparison.InvariantCultureIgnoreCase) == 0)
               {
                  odFileVersion = odVersion;
               }
            }

            if (odFileVersion == null)
            {
               return false;
            }

            int docsPos = itemUrl.IndexOf("Documents", 0, StringComparison.OrdinalIgnoreCase);
            downloadItemUri = new Uri(itemUrl.Substring(0, docsPos) + odFileVersion.Url);
            // The version is fetched with a plain web client, not the client object model,
            // straight into downloadFileName.
            using (IfIWorkWebClient odWebClient = IWorkWebClient.CreateInstance())
            {
               odWebClient.Credentials = _clientContext.Credentials; // for authentication, required.
               odWebClient.DownloadFile(downloadItemUri.AbsoluteUri, downloadFileName);
            }

            // Success means the local file exists after the download.
            documentDownloaded = IWorkFile.Exists(downloadFileName);
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(documentDownloaded);
         return documentDownloaded;
      });

      /// <summary>
      /// gets or sets the action delegate for file item version delete
      /// </summary>
      public static Func<string, string, bool> DeleteItemVersion { get; set; } = new Func<string, string, bool>((itemUrl, versionLabel) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl, () => versionLabel);
         bool versionDeleted = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(false);
               return false;
            }

            Uri deleteItemUri = new Uri(itemUrl);
            IfSharePointFileVersionCollection odFileVersions = _clientContext.Web.GetFileByServerRelativeUrl(deleteItemUri.AbsolutePath).Versions;
            _clientContext.Load(odFileVersions.Object);
            _clientContext.ExecuteQuery();
            IfSharePointFileVersion odFileVersion = null;
            // Only the first version whose label matches ignoring case is deleted. With no match
            // the method returns false and sends no delete request.
            for (int i = 0; i < odFileVersions.Count && odFileVersion == null; i++)
            {
               IfSharePointFileVersion odVersion = odFileVersions[i];
               if (string.Compare(odVersion.VersionLabel, versionLabel, StringComparison.InvariantCultureIgnoreCase) == 0)
               {
                  odFileVersion = odVersion;
               }
            }

            if (odFileVersion != null)
            {
               odFileVersion.DeleteObject();
               _clientContext.ExecuteQuery();
               versionDeleted = true;
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(versionDeleted);
         return versionDeleted;
      });

      /// <summary>
      /// gets or sets the action delegate to return user display name by email
      /// </summary>
      public static Func<string, string> GetUserDisplayNameByEmail { get; set; } = new Func<string, string>(email =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => email);
         string userName = string.Empty;

         try
         {
            if (!Connect())
            {
               return userName;
            }

            // EnsureUser resolves the email to a site user, and Title is that user's display name.
            // An email that can't be resolved throws, and the result stays empty.
            IfSharePointUser user = _clientContext.Web.EnsureUser(email);
            _clientContext.Load(user.Object);
            _clientContext.ExecuteQuery();
            userName = user.Title;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(userName);
         return userName;
      });

      /// <summary>
      /// gets or sets the action delegate to return shared documents to me
      /// </summary>
      public static Func<string[]> GetDocumentsSharedToMe { get; set; } = new Func<string[]>(() =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
         List<string> sharedDocument = new List<string>();

         try
         {
            if (!Connect())
            {
               return sharedDocument.ToArray();
            }

            // The current user's LoginName must be loaded before it can be put into the query
            // text.
            _clientContext.Load(_clientContext.Web.CurrentUser.Object);
            _clientContext.ExecuteQuery();

            IfSharePointKeywordQuery searchSharedDocuments = SharePointKeywordQuery.CreateInstance(_clientContext);
            searchSharedDocuments.SelectProperties.Add("Path");
            // At most 200 paths come back; further hits are not paged in.
            searchSharedDocuments.RowLimit = 200; // arbitary limit
            // The query text depends on the server's major version, and both forms embed the
            // current user's login name.
            if (IsSharePoint2016OrLater())
            {
               searchSharedDocuments.QueryText = string.Format("SharedWithUsersOWSUSER:\"{0}\" AND contentclass:STS_ListItem_MySiteDocumentLibrary", _clientContext.Web.CurrentUser.LoginName);
            }
            else
            {
               searchSharedDocuments.QueryText = string.Format("IsMyDocuments:1 (contentclassSTS_ListItem OR IsDocument:True) -SharedWithInternal=\"{0}\"", _clientContext.Web.CurrentUser.LoginName);
            }

            // The search is only queued here; its results exist after ExecuteQuery. Only the first
            // result table is read, and each row adds its Path.
            IfSharePointClientResultResultTableCollection searchResult = SharePointSearchExecutor.CreateInstance(_clientContext).ExecuteQuery(searchSharedDocuments);
            _clientContext.ExecuteQuery();
            if (searchResult.Value.Count > 0)
            {
               foreach (IDictionary<string, object> searchItem in searchResult.Value[0].ResultRows)
               {
                  sharedDocument.Add(searchItem["Path"].ToString());
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(sharedDocument);
         return sharedDocument.ToArray();
      });

      /// <summary>
      /// gets or sets the action delegate to return documents in folder item
      /// </summary>
      public static Func<string, string[]> GetDocumentsInFolder { get; set; } = new Func<string, string[]>(queryFolderItemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => queryFolderItemPath);
         // Null means the folder path could not be resolved. Otherwise the list holds whatever the
         // walk collected, which may be partial if a subfolder failed.
         string queryFolderItemWebUrl = GetItemWebUrl(queryFolderItemPath);
         if (string.IsNullOrEmpty(queryFolderItemWebUrl))
         {
            IWorkLogger.CallReturn(null);
            return null;
         }

         List<string> documentList = new List<string>();
         InternalRecursiveGetItemsInFolder(documentList, queryFolderItemWebUrl);
         IWorkLogger.CallReturn(documentList);
         return documentList.ToArray();
      });

      /// <summary>
      /// gets or sets the action delegate to get folder link
      /// </summary>
      public static Func<string, string> GetFolderLink { get; set; } = new Func<string, string>((itemUrl) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl);
         string folderLink = string.Empty;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return string.Empty;
            }

            Uri qualifiedUri = new Uri(itemUrl);
            string queryHostUrl = ExtractMySiteUrl(qualifiedUri);
            if (string.Compare(queryHostUrl, _clientContext.Url, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               IfSharePointListItem odFolder = _clientContext.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath).ListItemAllFields;
               _clientContext.Load(odFolder.Object);
               _clientContext.ExecuteQuery();
               // The link is the folder's address plus "?d=w" and the list item's UniqueId without
               // dashes. For example, "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee" gives
               // "?d=waaaaaaaabbbbccccddddeeeeeeeeeeee".
               folderLink = string.Format("{0}?d=w{1}", itemUrl, odFolder.FieldValues["UniqueId"].ToString().Replace("-", ""));
            }
            else
            {
               using (IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(queryHostUrl))
               {
                  odCtx.Credentials = _clientContext.Credentials;
                  odCtx.ExecuteQuery();
                  IfSharePointListItem odFolder = odCtx.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath).ListItemAllFields;
                  odCtx.Load(odFolder.Object);
                  odCtx.ExecuteQuery();
                  folderLink = string.Format("{0}?d=w{1}", itemUrl, odFolder.FieldValues["UniqueId"].ToString().Replace("-", ""));
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(folderLink);
         return folderLink;
      });

      /// <summary>
      /// gets or sets the action delegate to create new folder within specific folder
      /// </summary>
      public static Func<string, string, bool> CreateFolderItem { get; set; } = new Func<string, string, bool>((parentItemPath, subFolderName) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => parentItemPath, () => subFolderName);
         bool folderCreated = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn("false");
               return false;
            }

            string parentItemWebUrl = GetItemWebUrl(parentItemPath);
            if (string.IsNullOrEmpty(parentItemWebUrl))
            {
               throw new ArgumentOutOfRangeException("parentItemPath", "item path does not exist");
            }

            Uri parentItemUri = new Uri(parentItemWebUrl);
            // Adds subFolderName directly under the resolved parent folder. Load and ExecuteQuery
            // send the creation, and a server error ends in the catch with false.
            IfSharePointFolderCollection subs = _clientContext.Web.GetFolderByServerRelativeUrl(parentItemUri.AbsolutePath).Folders;
            IfSharePointFolder subFolder = subs.Add(subFolderName);
            _clientContext.Load(subFolder.Object);
            _clientContext.ExecuteQuery();

            folderCreated = true;
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(folderCreated);
         return folderCreated;
      });

      /// <summary>
      /// gets or sets the action delegate to download folder item
      /// </summary>
      public static Func<string, string, bool> DownloadFolderItem { get; set; } = new Func<string, string, bool>((itemUrl, downloadFolderPath) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl, () => downloadFolderPath);
         bool folderDownloaded = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(false);
               return false;
            }

            Uri qualifiedUri = new Uri(itemUrl);
            string queryHostUrl = ExtractMySiteUrl(qualifiedUri);
            // The recursive copy runs on whichever context matches the folder's site.
            // downloadFolderPath itself is not created here; only its subfolders are.
            if (string.Compare(queryHostUrl, _clientContext.Url, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               IfSharePointFolder odFolder = _clientContext.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath);
               folderDownloaded = RecursiveDownloadFolderItem(_clientContext, odFolder, downloadFolderPath);
            }
            else
            {
               using (IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(queryHostUrl))
               {
                  odCtx.Credentials = _clientContext.Credentials;
                  odCtx.ExecuteQuery();
                  IfSharePointFolder odFolder = odCtx.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath);
                  folderDownloaded = RecursiveDownloadFolderItem(odCtx, odFolder, downloadFolderPath);
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(folderDownloaded);
         return folderDownloaded;
      });

      /// <summary>
      /// gets or sets the action delegete to wait until item available
      /// bool WaitUntilItemAvailable (itemPath)
      /// </summary>
      public static Func<string, bool> WaitUntilItemAvailable { get; set; } = new Func<string, bool>(itemPath =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemPath);
         if (!Connect())
         {
            IWorkLogger.CallReturn("false");
            return false;
         }

         // The address is resolved once, and every check in the loop below uses that same absolute
         // address.
         string odItemWebUrl = GetItemWebUrl(itemPath);
         if (string.IsNullOrEmpty(odItemWebUrl))
         {
            IWorkLogger.CallReturn("false");
            return false;
         }

         bool odItemExists = false;
         bool waitCursorActive = !CoAuthorWaitCursor.Active;
         if (waitCursorActive)
         {
            CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_WAITDOCUMENT);
         }

         // The loop sleeps before each check, so even an item that already exists takes about one
         // second. After 30 misses the result is false.
         for (int i = 0; i < 30; i++) // ~30s for the maximum
         {
            IWorkThread.Sleep(1000);

            // FileItemExists catches its own errors and returns false, so a failing request counts
            // as "not yet available" and polling continues.
            if (FileItemExists(odItemWebUrl))
            {
               odItemExists = true;
               break;
            }
         }

         if (waitCursorActive)
         {
            CoAuthorWaitCursor.Hide();
         }

         IWorkLogger.CallReturn(odItemExists);
         return odItemExists;
      });

      /// <summary>
      /// gets or sets the action delegate which returns whether any file in the folder item is inuse
      /// </summary>
      public static Func<string, bool> IsFolderItemInuse { get; set; } = new Func<string, bool>((itemUrl) =>
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemUrl);
         bool fileInuse = false;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn("false");
               return false;
            }

            Uri qualifiedUri = new Uri(itemUrl);
            IfSharePointFolder odFolder = _clientContext.Web.GetFolderByServerRelativeUrl(qualifiedUri.AbsolutePath);
            // Only the files directly in this folder are checked; subfolders are not visited.
            _clientContext.Load(odFolder.Object, f => f.Files);
            _clientContext.ExecuteQuery();

            IfSharePointFileCollection odFiles = odFolder.Files;
            // Stops at the first file that is locked or checked out. Each file costs one request
            // for its checkout and lock users.
            for (int i = 0; i < odFiles.Count && !fileInuse; i++)
            {
               IfSharePointFile odFile = odFiles[i];
               _clientContext.Load(odFile.Object, f => f.CheckOutType, f => f.CheckedOutByUser, f => f.LockedByUser);
               _clientContext.ExecuteQuery();
               fileInuse = odFile.LockedByUser.Object.IsPropertyAvailableOrInstantiated(u => u.LoginName);
               if (!fileInuse)
               {
                  fileInuse = odFile.CheckedOutByUser.Object.IsPropertyAvailableOrInstantiated(u => u.LoginName);
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(fileInuse);
         return fileInuse;
      });
      #endregion

      #region internal member function

      /// <summary>
      /// Protected, so only derived types can create instances. Every member is static, so an
      /// instance carries no state.
      /// </summary>
      protected OneDriveOnPremInspector()
      {
      }

      /// <summary>
      /// Replaces the shared cached context without disposing the old one. A non-null value makes
      /// Connect return true at once, and null makes the next Connect build a new context.
      /// </summary>
      protected static void SetClientContext(IfSharePointClientContext v)
      {
         _clientContext = v;
      }

      /// <summary>
      /// The users an item is shared with: its role assignments, read only unless a binding
      /// grants more than reading. Null when the item can't be read.
      /// </summary>
      private static OneDriveSharing[] InternalGetItemSharings(string itemWebUrl)
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemWebUrl);
         OneDriveSharing[] sharings = null;
         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return null;
            }

            // Reads the role assignments on the file's list item in one request.
            IfSharePointRoleAssignmentCollection assignments = _clientContext.Web
               .GetFileByServerRelativeUrl(new Uri(itemWebUrl).AbsolutePath).ListItemAllFields.RoleAssignments;
            _clientContext.Load(assignments.Object);
            _clientContext.ExecuteQuery();

            List<OneDriveSharing> list = new List<OneDriveSharing>();
            for (int i = 0; i < assignments.Count; i++)
            {
               IfSharePointRoleAssignment assignment = assignments[i];
               bool readOnly = true;
               // An assignment counts as read-only unless some binding is other than Reader, Guest
               // or None. For example, bindings Reader and Contributor give false, while Reader
               // alone, or no bindings at all, give true.
               for (int j = 0; j < assignment.RoleDefinitionBindings.Count; j++)
               {
                  RoleType role = assignment.RoleDefinitionBindings[j].RoleTypeKind;
                  if (role != RoleType.Reader && role != RoleType.Guest && role != RoleType.None)
                     readOnly = false;
               }
               // The member's LoginName goes into UserEmail and its Title into UserDisplayName.
               list.Add(new OneDriveSharing { UserEmail = assignment.Member.LoginName, UserDisplayName = assignment.Member.Title, ReadOnly = readOnly });
            }
            sharings = list.ToArray();
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(sharings);
         return sharings;
      }

      /// <summary>
      /// The earlier versions of an item, oldest first. Null when the item can't be read.
      /// </summary>
      private static OneDriveFileVersion[] InternalGetItemVersions(string itemWebUrl)
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => itemWebUrl);
         OneDriveFileVersion[] versions = null;
         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return null;
            }

            IfSharePointFileVersionCollection odVersions = _clientContext.Web.GetFileByServerRelativeUrl(new Uri(itemWebUrl).AbsolutePath).Versions;
            _clientContext.Load(odVersions.Object);
            _clientContext.ExecuteQuery();

            List<OneDriveFileVersion> list = new List<OneDriveFileVersion>();
            for (int i = 0; i < odVersions.Count; i++)
            {
               IfSharePointFileVersion v = odVersions[i];
               // When CreatedBy is null, the creator's email and name are null and nothing throws.
               list.Add(new OneDriveFileVersion
               {
                  ItemUrl = itemWebUrl,
                  VersionLabel = v.VersionLabel,
                  Created = v.Created,
                  Length = v.Length,
                  Creator = new OneDriveUser { Email = v.CreatedBy?.Email, DisplayName = v.CreatedBy?.Title }
               });
            }
            versions = list.ToArray();
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         IWorkLogger.CallReturn(versions);
         return versions;
      }

      /// <summary>
      /// Adds the web address of every file in a folder and its subfolders to the list.
      /// </summary>
      private static void InternalRecursiveGetItemsInFolder(List<string> documentList, string folderWebUrl)
      {
         // Each level has its own catch, so a failing subfolder is logged and skipped while its
         // siblings and the entries already added remain.
         try
         {
            if (!Connect())
               return;

            // The folder's files and subfolders are loaded in a single request.
            IfSharePointFolder folder = _clientContext.Web.GetFolderByServerRelativeUrl(new Uri(folderWebUrl).AbsolutePath);
            IfSharePointFileCollection files = folder.Files;
            IfSharePointFolderCollection folders = folder.Folders;
            _clientContext.Load(files.Object);
            _clientContext.Load(folders.Object);
            _clientContext.ExecuteQuery();

            // Depth first: a folder's files are added before its subfolders are walked. The
            // addresses are built by joining names onto folderWebUrl, not taken from the server.
            for (int i = 0; i < files.Count; i++)
               documentList.Add(folderWebUrl.TrimEnd('/') + "/" + files[i].Name);
            for (int i = 0; i < folders.Count; i++)
               InternalRecursiveGetItemsInFolder(documentList, folderWebUrl.TrimEnd('/') + "/" + folders[i].Name);
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }
      }

      /// <summary>
      /// returns the sharepoint item link with the specific user permission (as user mode)
      /// sample itemPath: /Documents/Alpha
      /// trick: use sharepoint api "GetWOPIFrameUrl" to gurantee as user mode
      /// </summary>
      /// <param name="itemPath">file path in onedrive documents</param>
      /// <param name="preview">preview or editor</param>
      private static string InternalGetItemLinkByPath(string itemPath, bool preview)
      {
         string webUrl = string.Empty;
         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return string.Empty;
            }

            string itemWebUrl = GetItemWebUrl(itemPath);
            if (string.IsNullOrEmpty(itemWebUrl))
            {
               throw new ArgumentOutOfRangeException("itemPath", "item path does not exist");
            }

            Uri qualifiedUri = new Uri(itemWebUrl);
            IfSharePointFile odFile = _clientContext.Web.GetFileByServerRelativeUrl(qualifiedUri.AbsolutePath);
            // Preview asks the server for the interactive preview frame address, and a non-empty
            // answer is normalized through Uri.AbsoluteUri.
            if (preview)
            {
               _clientContext.Load(odFile.Object);
               IfSharePointClientResultString odResult = odFile.GetWOPIFrameUrl(Microsoft.SharePoint.Client.Utilities.SPWOPIFrameAction.InteractivePreview);
               _clientContext.ExecuteQuery();
               if (!string.IsNullOrEmpty(odResult.Value))
               {
                  webUrl = new Uri(odResult.Value).AbsoluteUri;
               }
            }
            else
            {
               _clientContext.Load(odFile.Object);
               _clientContext.ExecuteQuery();
               if (odFile.Exists)
               {
                  // The editor link is the item's address with "?Web=1", for example
                  // ".../Documents/a.docx?Web=1", and only when the file exists.
                  webUrl = new Uri(itemWebUrl + "?Web=1").AbsoluteUri;
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         // Empty after any failure or when no link could be formed.
         return webUrl;
      }

      /// <summary>
      /// returns the sharepoint item link with the specific user permission (as user mode)
      /// users from my own and other site were supported.
      /// trick: use sharepoint api "GetWOPIFrameUrl" to gurantee as user mode
      /// </summary>
      /// <param name="itemUrl">absolute url of file in onedrive documents</param>
      /// <param name="preview">preview or editor</param>
      private static string InternalGetItemLinkByUrl(string itemUrl, bool preview)
      {
         string webUrl = string.Empty;

         try
         {
            if (!Connect())
            {
               IWorkLogger.CallReturn(null);
               return string.Empty;
            }

            Uri qualifiedUri = new Uri(itemUrl);
            // Same link rules as InternalGetItemLinkByPath, but the site comes from the URL. The
            // cached context serves the user's own site, and a temporary context with the cached
            // credentials serves any other site.
            string qualifiedSiteUrl = ExtractMySiteUrl(qualifiedUri);
            if (string.Compare(_clientContext.Url, qualifiedSiteUrl, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
               IfSharePointFile odFile = _clientContext.Web.GetFileByServerRelativeUrl(qualifiedUri.AbsolutePath);
               if (preview)
               {
                  _clientContext.Load(odFile.Object);
                  IfSharePointClientResultString odResult = odFile.GetWOPIFrameUrl(Microsoft.SharePoint.Client.Utilities.SPWOPIFrameAction.InteractivePreview);
                  _clientContext.ExecuteQuery();
                  if (!string.IsNullOrEmpty(odResult.Value))
                  {
                     webUrl = new Uri(odResult.Value).AbsoluteUri;
                  }
               }
               else
               {
                  _clientContext.Load(odFile.Object);
                  _clientContext.ExecuteQuery();
                  if (odFile.Exists)
                  {
                     webUrl = new Uri(itemUrl + "?Web=1").AbsoluteUri;
                  }
               }
            }
            else
            {
               using (IfSharePointClientContext odCtx = SharePointClientContext.CreateInstance(qualifiedSiteUrl))
               {
                  odCtx.Credentials = _clientContext.Credentials;
                  odCtx.ExecuteQuery();
                  IfSharePointFile odFile = odCtx.Web.GetFileByServerRelativeUrl(qualifiedUri.AbsolutePath);
                  if (preview)
                  {
                     odCtx.Load(odFile.Object);
                     IfSharePointClientResultString odResult = odFile.GetWOPIFrameUrl(Microsoft.SharePoint.Client.Utilities.SPWOPIFrameAction.InteractivePreview);
                     odCtx.ExecuteQuery();
                     if (!string.IsNullOrEmpty(odResult.Value))
                     {
                        webUrl = new Uri(odResult.Value).AbsoluteUri;
                     }
                  }
                  else
                  {
                     odCtx.Load(odFile.Object);
                     odCtx.ExecuteQuery();
                     if (odFile.Exists)
                     {
                        webUrl = new Uri(itemUrl + "?Web=1").AbsoluteUri;
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            IWorkLogger.Error(e);
         }

         return webUrl;
      }

      /// <summary>
      /// determines if the server is sharepoint 2016 or later
      /// </summary>
      private static bool IsSharePoint2016OrLater()
      {
         // ServerMajorVersion is filled in from a server response, so a request is sent first.
         // This needs a non-null _clientContext, which callers get from Connect. A major version
         // of 16 gives true; 15 gives false.
         _clientContext.ExecuteQuery();
         return _clientContext.ServerMajorVersion >= 16;
      }

      /// <summary>
      /// recursively download items within a folder
      /// </summary>
      /// <param name="ctx">clientcontext of sharepoint</param>
      /// <param name="folder">which folder</param>
      /// <param name="downloadFolderPath">local folder to be downloaded</param>
      protected static bool RecursiveDownloadFolderItem(IfSharePointClientContext ctx, IfSharePointFolder folder, string downloadFolderPath)
      {
         IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => downloadFolderPath);

         // One request loads the folder's files and subfolders. Errors are not caught here; they
         // reach the caller's handler.
         ctx.Load(folder.Object, f => f.Files, f => f.Folders);
         ctx.ExecuteQuery();
         int downloadFileCount = 0;
         IfSharePointFileCollection files = folder.Files;
         for (int i = 0; i < files.Count; i++)
         {
            IfSharePointFile file = files[i];
            string downloadFilePath = System.IO.Path.Combine(downloadFolderPath, file.Name);
            // Each file is opened and fetched with its own request, then copied in 64 KiB chunks
            // into a local file of the same name, replacing any existing one.
            IfSharePointClientResultStream clientResultStream = file.OpenBinaryStream();
            ctx.ExecuteQuery();
            using (IfIWorkFileStream fileStream = IWorkFileStream.CreateStream(downloadFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
               byte[] bufferDataRead = new byte[64 * 1024];
               int dataReadLength = 0;
               while ((dataReadLength = clientResultStream.Value.Read(bufferDataRead, 0, bufferDataRead.Length)) > 0)
               {
                  fileStream.Write(bufferDataRead, 0, dataReadLength);
               }
            }

            IfIWorkFileInfo localFile = IWorkFileInfo.CreateInstance(downloadFilePath);
            if (localFile.Exists)
            {
               IWorkLogger.Debug("downloaded {0} ({1}), saved to {2}", IWorkFileOp.GetFormattedFileLength(localFile.Length), localFile.Length, downloadFilePath);
               downloadFileCount++;
            }
         }

         // Files that left no local file count as missing. Any shortfall returns false before the
         // subfolders are visited, so nothing deeper is downloaded.
         if (downloadFileCount != files.Count)
         {
            IWorkLogger.Debug("downloaded {0} of {1} files to folder", downloadFileCount, folder.Files.Count);
            IWorkLogger.CallReturn(false);
            return false;
         }

         IfSharePointFolderCollection folders = folder.Folders;
         for (int i = 0; i < folders.Count; i++)
         {
            IfSharePointFolder subFolder = folders[i];
            // Each subfolder gets a matching local directory, created if missing, before the
            // recursion. The first subfolder that fails stops the walk and returns false, leaving
            // the earlier downloads on disk.
            string subFolderDownloadPath = System.IO.Path.Combine(downloadFolderPath, subFolder.Name);
            if (!IWorkDirectory.Exists(subFolderDownloadPath))
            {
               IWorkDirectory.CreateDirectory(subFolderDownloadPath);
            }

            if (!RecursiveDownloadFolderItem(ctx, subFolder, subFolderDownloadPath))
            {
               IWorkLogger.CallReturn(false);
               return false;
            }
         }

         IWorkLogger.CallReturn(true);
         return true;
      }
      #endregion
   }
}
