/*
 * Uploads an email file into a folder, reads the email profile of a document, and lists mailbox
 * sync candidates, all through the REST connector passed in at construction. The two upload
 * methods share the same steps and differ only in the endpoint object they post to. Each validates
 * its inputs and checks that the local file exists. It then calls the plug-in host's before-upload
 * hook and builds an EmailUploadProfile from the profile document. Operator, size and edit date
 * are filled in, the file is posted, and the returned profile is converted into an IWDocument
 * before the after-upload hook runs. A private Convert helper turns response address arrays into
 * IWEmailAddress arrays.
 */
using System;
using System.Collections.Generic;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using ES = daldaTia.Work.RestServices;

namespace daldaTia.iwObjects
{
    public class WRestEmailAgent : WRestOnlineAgentBase, IWRestEmailAgent, IDisposable
    {
        /// <summary>
        /// Settable factory delegate. Assigning another delegate changes what every caller of
        /// CreateInstance receives for a given connector.
        /// </summary>
        public static Func<IWRestConnector, IWRestEmailAgent> CreateInstance { get; set; } = (c) => { return new WRestEmailAgent(c); };

        #region ctor
        public WRestEmailAgent(IWRestConnector c) : base(c) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Upload document. The content type is 'application/octet-stream'.
        /// </summary>
        /// <param name="wDestinationFolder">the folder you want to upload your file to</param>
        /// <param name="wProfileDoc">document profile</param>
        /// <param name="uploadFilePath">the source file path</param>
        /// <returns>the uploaded document</returns>
        public IWDocument UploadEmail(IWObject wDestinationFolder, IWDocument wProfileDoc, string uploadFilePath)
        {
            Log.TraceEnter();
            // The folder must supply both Database and ID, because both are used to address the
            // upload endpoint. The profile document must carry Class and Type.
            if (wDestinationFolder == null || String.IsNullOrEmpty(wDestinationFolder.Database) || String.IsNullOrEmpty(wDestinationFolder.ID))
                throw new ArgumentNullException(nameof(wDestinationFolder));
            if (wProfileDoc == null || string.IsNullOrEmpty(wProfileDoc.Class) || string.IsNullOrEmpty(wProfileDoc.Type))
                throw new ArgumentNullException(nameof(wProfileDoc));
            if (string.IsNullOrEmpty(uploadFilePath))
                throw new ArgumentNullException(nameof(uploadFilePath));

            // A path that names no existing file throws ArgumentOutOfRangeException before any
            // hook or request runs.
            var sf = IWorkFileInfo.CreateInstance.Invoke(uploadFilePath);
            if (!sf.Exists)
                throw new ArgumentOutOfRangeException(nameof(uploadFilePath));

            (WGlobals.PlugInHost as IWPlugInHostCallback)?.OnBeforeDocumentUpload(wProfileDoc, wProfileDoc.Server?.Display_name, uploadFilePath);

            IWDocument wDoc = null;
            var agent = new ES.WRestFolderDocuments(wDestinationFolder.Database, wDestinationFolder.ID) { Connector = RestConnector };
            ES.WRestRequestContracts.EmailUploadProfile req;
            WRestConvert.From(wProfileDoc, out req);
            // When the converted profile has no operator, the logged-in user's id is used.
            if (String.IsNullOrEmpty(req.DocProfile.Operator))
                req.DocProfile.Operator = RestConnector.LoginUser.user_id;
            // Size and edit date always come from the local file, overriding whatever the profile
            // document held.
            req.DocProfile.Size = sf.Length;
            req.DocProfile.FileEditDate = sf.LastWriteTime;
            var rdata = agent.Post(uploadFilePath, req);
            PostRequest(agent);
            // A response without a profile yields null, and the after-upload hook is not called.
            if (rdata?.Profile != null)
            {
                wDoc = WRestConvert.ToWDocument(rdata.Profile, RestConnector.ServerUrl);
                if (wDoc != null)
                {
                    // The new document is marked as latest and given the destination folder as
                    // parent. Values from wProfileDoc are then applied through
                    // UpdatePropertyByProfile before the hook receives it.
                    wDoc.IsLatest = 1;
                    wDoc.Parent_ID = wDestinationFolder.ID;
                    wDoc.UpdatePropertyByProfile(wProfileDoc);
                    (WGlobals.PlugInHost as IWPlugInHostCallback)?.OnAfterDocumentUpload(wDoc, wDoc.Server?.Display_name, (wDoc.IsCheckedOut) ? wDoc.checkout_path : wDoc.FilePath);
                }
            }

            Log.TraceExit(wDoc?.ID ?? "");
            return wDoc;
        }

        /// <summary>
        /// WCS compatible API for uploading document. The content type is 'application/octet-stream'.
        /// </summary>
        /// <param name="wDestinationFolder">the folder you want to upload your file to</param>
        /// <param name="wProfileDoc">document profile</param>
        /// <param name="uploadFilePath">the source file path</param>
        /// <returns>the uploaded document</returns>
        public IWDocument WcsBulkUploadEmail(IWObject wDestinationFolder, IWDocument wProfileDoc, string uploadFilePath)
        {
            Log.TraceEnter();
            if (wDestinationFolder == null || String.IsNullOrEmpty(wDestinationFolder.Database) || String.IsNullOrEmpty(wDestinationFolder.ID))
                throw new ArgumentNullException(nameof(wDestinationFolder));
            if (wProfileDoc == null || string.IsNullOrEmpty(wProfileDoc.Class) || string.IsNullOrEmpty(wProfileDoc.Type))
                throw new ArgumentNullException(nameof(wProfileDoc));
            if (string.IsNullOrEmpty(uploadFilePath))
                throw new ArgumentNullException(nameof(uploadFilePath));

            var sf = IWorkFileInfo.CreateInstance.Invoke(uploadFilePath);
            if (!sf.Exists)
                throw new ArgumentOutOfRangeException(nameof(uploadFilePath));

            (WGlobals.PlugInHost as IWPlugInHostCallback)?.OnBeforeDocumentUpload(wProfileDoc, wProfileDoc.Server?.Display_name, uploadFilePath);

            IWDocument wDoc = null;
            // Posts to the import endpoint instead of WRestFolderDocuments; every other step
            // matches UploadEmail.
            var agent = new ES.WRestFolderDocumentsImport(wDestinationFolder.Database, wDestinationFolder.ID) { Connector = RestConnector };
            ES.WRestRequestContracts.EmailUploadProfile req;
            WRestConvert.From(wProfileDoc, out req);
            if (String.IsNullOrEmpty(req.DocProfile.Operator))
                req.DocProfile.Operator = RestConnector.LoginUser.user_id;
            req.DocProfile.Size = sf.Length;
            req.DocProfile.FileEditDate = sf.LastWriteTime;
            var rdata = agent.Post(uploadFilePath, req);
            PostRequest(agent);
            if (rdata?.Profile != null)
            {
                wDoc = WRestConvert.ToWDocument(rdata.Profile, RestConnector.ServerUrl);
                if (wDoc != null)
                {
                    wDoc.IsLatest = 1;
                    wDoc.Parent_ID = wDestinationFolder.ID;
                    wDoc.UpdatePropertyByProfile(wProfileDoc);
                    (WGlobals.PlugInHost as IWPlugInHostCallback)?.OnAfterDocumentUpload(wDoc, wDoc.Server?.Display_name, (wDoc.IsCheckedOut) ? wDoc.checkout_path : wDoc.FilePath);
                }
            }

            Log.TraceExit(wDoc?.ID ?? "");
            return wDoc;
        }

        /// <summary>
        /// Gets the EML profile for an EML document.
        /// </summary>
        /// <param name="wObj">the original EML document</param>
        /// <returns>the EML profile</returns>
        public IWEmailProfile GetEmailProfile(IWObject wObj)
        {
            Log.TraceEnter();

            // Only null is rejected here; an object with an empty Database or ID is still sent.
            if (wObj == null)
                throw new ArgumentNullException(nameof(wObj));

            var agent = new ES.WRestEmail(wObj.Database, wObj.ID) { Connector = RestConnector };
            // A null response or a missing profile leaves profile null, and null is returned.
            var profile = agent.Get()?.Profile;
            PostRequest(agent);

            WEmailDocument emlDoc = null;
            if (profile != null)
            {
                emlDoc = new WEmailDocument(profile, RestConnector.ServerUrl);
            }
            Log.TraceExit();
            return emlDoc;
        }

        public IWEmailProfile[] GetMailboxSyncCandidates(string database, DateTime? after, DateTime? before, string recicipints, int limit, out bool overflow)
        {
            Log.TraceEnter();

            // Throws ArgumentException with "database" as its message, not as its parameter name.
            if (String.IsNullOrEmpty(database))
                throw new ArgumentException("database");

            // required fields
            string[] fields = new string[] { "msg_id", "id", "database", "create_date", "subject", "from", "to", "cc", "sent_date", "received_date", "has_attachment" };

            // post parameter
            var agent = new ES.WRestMailboxCandidates(database) { Connector = RestConnector };
            var req = new ES.WRestRequestContracts.MailboxSyncCandidateRequest()
            {
                Limit = limit,
                Filter = new ES.WRestRequestContracts.MailboxSyncCandidateFilter()
                {
                    CreateDateFrom = after,
                    CreateDateTo = before,
                    EmailAddresses = recicipints.Split(',')
                },
                Fields = new ES.WRestRequestContracts.ProfileFields()
                {
                    Fields = fields
                }
            };
            var rdata = agent.Post(req);
            PostRequest(agent);

            // overflow stays false unless the request succeeded and returned data.
            overflow = false;
            var docs = new List<IWEmailProfile>();
            // On failure or a null response the result is an empty array, not null.
            if (Succeeded && rdata != null)
            {
                foreach (var x in rdata.Candidates)
                {
                    // Each candidate becomes a WEmailDocument. A missing HasAttachment value is
                    // treated as false, and From, To and CC go through Convert so they are never
                    // null.
                    var subDoc = new WEmailDocument()
                    {
                        MsgId = x.MsgId,
                        DocNum = x.DocumentNumber,
                        ID = x.Id,
                        Database = x.Database,
                        CreateDate = x.CreateDate,
                        SentDate = x.SentDate,
                        ReceivedDate = x.ReceivedDate,
                        Subject = x.Subject,
                        From = Convert(x.From),
                        To = Convert(x.To),
                        CC = Convert(x.CC),
                        HasAttachment = (x.HasAttachment.HasValue) ? x.HasAttachment.Value : false
                    };
                    docs.Add(subDoc);
                }
                // Copied from the response, as reported by the server for this request's limit.
                overflow = rdata.Overflow;
            }

            Log.TraceExit($"count: {docs.Count}");
            return docs.ToArray();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Null or empty input gives an empty array; each entry keeps its Name and Address
        /// unchanged.
        /// </summary>
        private IWEmailAddress[] Convert(ES.WRestResponseContracts.WRestEmailAddress[] addresses)
        {
            var rslt = new List<IWEmailAddress>();
            if (addresses?.Length > 0)
            {
                foreach (var x in addresses)
                {
                    rslt.Add(new WEmailAddress()
                    {
                        Name = x.Name,
                        Address = x.Address
                    });
                }
            }

            return rslt.ToArray();
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records that disposal ran; repeat calls do nothing more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
