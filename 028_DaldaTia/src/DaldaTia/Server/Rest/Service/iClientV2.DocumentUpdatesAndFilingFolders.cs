/*
 * Sends document profile updates, file replacements and new versions to a REST server, and creates
 * and lists filing folders, as one part of the iClientV2 client. Each public method resolves a
 * base URL through GetV2URL and builds a JSON body, using CreateJsonFromDocObject for documents
 * and a hand-written JsonTextWriter object for folders. On a caught failure it stores the
 * exception, its message and the HTTP status in the shared _lastE, m_lastError and
 * m_iLastHttpReturnCode fields and returns -1; 0 means success. The two upload methods build a
 * multipart body in memory, wait a bounded time for the request stream and the response, rebuild a
 * document from the response's data field, and raise plug-in host notifications and NotifyClient
 * events. The folder methods try the "filing-folders" endpoint while m_bNewAPISupported is set and
 * fall back to "filing-folder", clearing the flag once the fallback answers.
 */
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
    {
        /// <summary>
        /// Sends only the profile properties, with the SaveProperties disposition and an unchanged
        /// lock, as a PUT to the document's operation URL. The result is 0 only when the PUT does
        /// not throw and m_iLastHttpReturnCode equals 200. This method never assigns that field on
        /// success, so the value checked is whatever ExecuteHttpPutRequest or an earlier call left
        /// in it. strjson is not written here.
        /// </summary>
        public int UpdateDocumentProfile(IWDocument docprofile, ref string strjson)
        {
            Log.TraceEnter();
            var startDt = DateTime.Now;
            if(!this.TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }
            if (docprofile == null)
            {
                Log.TraceExit("return : -1, reason : no docprofile");
                return -1;
            }
            // An empty base URL ends the call with -1 and leaves the error fields unchanged.
            var url = GetV2URL(docprofile);
            if (string.IsNullOrEmpty(url))
            {
                return -1;
            }

            string sendJson = CreateJsonFromDocObject(docprofile, IWEnumSaveDisposition.IWSaveDispositionSaveProperties, IWEnumFileLockOption.IWFile_UNCHANGED, true, string.Empty);
            HttpWebRequest request = this.createHttpWebRequest(url + string.Format(REST_DOCUMENT_OP, docprofile.ID));
            request.Method = "PUT";
            try
            {
                this.ExecuteHttpPutRequest(request, sendJson, true);
                // The WObjectUpdated notification fires once the PUT returns without throwing,
                // which is before the status-code check below.
                WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.WObjectUpdated, new WNotificationArgs() { DocumentProfile = WDocumentProfile.Parse(docprofile), ServerName = docprofile.Server?.Display_name });
            }
            catch (Exception e)
            {
                _lastE = e;
                Log.PublishException(ExceptionType.ExceptionConnection, e, string.Format("update document {0}'s profile", docprofile.ID));
                Log.Warn(string.Format("requestUrl : {0}, profileJson : {1}, time : {2} ms, op-id : {3}.", url + string.Format(REST_DOCUMENT_OP, docprofile.ID), sendJson, (DateTime.Now - startDt).TotalMilliseconds, m_strOpId));
                LogResponseErrorMsg(e as WebException);
                m_lastError = e.Message;
                // GetBaseException unwraps to the innermost exception. Only a WebException that
                // carries an HttpWebResponse yields a status code, so 0 here means no HTTP reply
                // was received, for example a name-resolution failure.
                WebException webex = e.GetBaseException() as WebException;
                m_iLastHttpReturnCode = webex?.Response is HttpWebResponse ? (int)(webex?.Response as HttpWebResponse).StatusCode : 0;
                return -1;
            }
            Log.TraceExit(string.Format("requestUrl : {0}, docProfile : {1}, time : {2} ms, op-id : {3}.", url + string.Format(REST_DOCUMENT_OP, docprofile.ID), sendJson, (DateTime.Now - startDt).TotalMilliseconds, m_strOpId));
            if (m_iLastHttpReturnCode != (int)HttpStatusCode.OK)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Replaces the file content and the full profile (SaveAll) of an existing document in one
        /// multipart PUT to REST_DOCUMENT_FILE. strjson receives the raw response text. The method
        /// returns 0 only when the response's data field rebuilds into updatedDoc, and -1
        /// otherwise. updateIdealFilePath, when given, supplies the file name sent to the server
        /// and the FilePath set on the returned document.
        /// </summary>
        public int UpdateDocumentWithProfile(IWDocument docprofile, string uploadFilePath, string updateIdealFilePath, IWEnumFileLockOption lockOption, out IWDocument updatedDoc, ref string strjson)
        {
            Log.TraceEnter();
            updatedDoc = null;
            DateTime start = DateTime.Now;
            ClearErrorInfo();
            // An empty upload path means the document's own local file is sent.
            if(string.IsNullOrEmpty(uploadFilePath))
            {
                uploadFilePath = docprofile.FilePath;
            }
            var url = GetV2URL(docprofile);
            if (string.IsNullOrEmpty(url))
            {
                return -1;
            }

            // Example: with uploadFilePath "C:\tmp\a1.tmp" and updateIdealFilePath
            // "D:\docs\Report.docx", the multipart filename is "Report.docx"; without the ideal
            // path it would be "a1.tmp".
            var retName = string.IsNullOrEmpty(updateIdealFilePath) ? Path.GetFileName(uploadFilePath) : Path.GetFileName(updateIdealFilePath);
            // Listeners get WFileDownloading with the local upload path before any network work.
            // The matching WFileDownloaded fires only after a document has been rebuilt from the
            // response.
            WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.WFileDownloading, new WFileTransferNotificationArgs() { DocumentProfile = WDocumentProfile.Parse(docprofile), FilePath = uploadFilePath, ServerName = docprofile.Server?.Display_name });

            var request = this.createHttpWebRequest(url + string.Format(REST_DOCUMENT_FILE, docprofile.ID));

            request.Method = "PUT";
            // The OP-ID header carries m_strOpId, the same value written into this method's log
            // lines.
            request.Headers.Add("OP-ID: " + m_strOpId);
            string docJson = CreateJsonFromDocObject(docprofile, IWEnumSaveDisposition.IWSaveDispositionSaveAll, lockOption, true, string.Empty, uploadFilePath);

            // The same literal opens each part and, followed by "--", closes the body, so it must
            // not appear inside the JSON or the file bytes.
            string boundary = "----------e782bfb09c444ec0af47af8ceac32fb1";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.KeepAlive = true;
            AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
            // The whole body is assembled in memory so its exact length is known before sending,
            // because ContentLength is set and write buffering is switched off further down.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write("\r\n--" + boundary + "\r\n");
            writer.Write("Content-Disposition: form-data; name=\"profile\"\r\nContent-Type: application/json; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n");
            writer.Write(docJson);
            writer.Write("\r\n--" + boundary + "\r\n");
            writer.Write("Content-Disposition: form-data;name=\"{0}\";filename=\"{1}\"\r\nContent-Type: application/octet-stream; charset=ISO-8859-1\r\n\r\n", "file", retName);
            // This flush must come before the raw file bytes go straight into the stream.
            // Otherwise the part headers still buffered in the writer would land after the file
            // content.
            writer.Flush();
            // A missing or locked file throws here, outside the try block below, so the exception
            // reaches the caller and the error fields are not set.
            FileStream fileStream = new FileStream(uploadFilePath, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[BUFFER_SIZE];
            int bytesRead = 0;
            // The file is copied in BUFFER_SIZE chunks until Read returns 0. An empty file
            // produces an empty file part.
            while ((bytesRead = fileStream.Read(bytes, 0, bytes.Length)) != 0)
            {
                stream.Write(bytes, 0, bytesRead);
            }
            fileStream.Close();
            writer.Write("\r\n--" + boundary + "--\r\n");
            writer.Flush();
            request.ContentLength = stream.Length;
            // With buffering off, the bytes written must match ContentLength exactly, and the
            // in-memory body guarantees that.
            request.AllowWriteStreamBuffering = false;
            try
            {
                // Each phase, getting the request stream and getting the response, is waited on
                // for at most 90000 ms. A stalled connection therefore gives up after about 90
                // seconds per phase instead of blocking the caller.
                var reqStreamTask = request.GetRequestStreamAsync();
                // This timeout, like a refused connection, is caught below and sets the last-error
                // fields.
                if (!reqStreamTask.Wait(90000))
                {
                    throw new TimeoutException("Getting request stream times out!");
                }
                using (var reqStream = reqStreamTask.Result)
                {
                    // WriteTo copies the memory stream's whole buffer no matter where its position
                    // is, so no rewind is needed.
                    stream.WriteTo(reqStream);
                }
                stream.Close();

                string responseStr = "";
                var responseTask = request.GetResponseAsync();
                if (!responseTask.Wait(90000))
                {
                    throw new TimeoutException("Getting response times out!");
                }
                var response = responseTask.Result;
                Stream restream = response.GetResponseStream();
                if (restream == null)
                {
                    Log.TraceExit(string.Format("GetResponseStream is null\r\n profileJson : {0}", docJson));
                    return -1;
                }
                using (StreamReader readStream = new StreamReader(restream))
                {
                    responseStr = readStream.ReadToEnd();
                }
                // HttpWebRequest turns error statuses into a WebException, so reaching this line
                // normally means a success status.
                this.m_iLastHttpReturnCode = (int)(response as HttpWebResponse).StatusCode;
                response.Close();
                // strjson gets the raw text before parsing, so the caller still sees the reply
                // when parsing below throws.
                strjson = responseStr;
                // JObject.Parse throws on empty or non-object text. That lands in the catch below
                // and the method returns -1.
                var jsnObj = JObject.Parse(responseStr);
                if (jsnObj != null && jsnObj.HasValues)
                {
                    var profile = jsnObj[JSON_FIELD_LABEL_DATA];
                    if (profile != null && profile.HasValues)
                    {
                        // The rebuilt document is created from the response's data token, with the
                        // sent profile and its workspace id and name passed as context.
                        updatedDoc = CreateEnhancedDocumentObjectFromJToken(profile, docprofile, docprofile.workspace_id, docprofile.workspace_name);
                    }
                    if(updatedDoc != null)
                    {
                        updatedDoc.Parent_ID = docprofile.Parent_ID;
                        // If the server reports the document as not checked out while the local
                        // profile was checked out, the local checkout_path becomes the file path;
                        // otherwise the profile's FilePath is kept. The ideal path is applied
                        // last, so nothing set above replaces it.
                        if (!updatedDoc.IsCheckedOut && docprofile.IsCheckedOut)
                        {
                            updatedDoc.FilePath = docprofile.checkout_path;
                        }
                        else
                        {
                            updatedDoc.FilePath = docprofile.FilePath;
                        }
                        updatedDoc.UpdatePropertyByProfile(docprofile);

                        if (!string.IsNullOrEmpty(updateIdealFilePath))
                        {
                            updatedDoc.FilePath = updateIdealFilePath;
                        }

                        WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.WFileDownloaded, new WFileTransferNotificationArgs() { DocumentProfile = WDocumentProfile.Parse(updatedDoc), FilePath = updatedDoc.FilePath, ServerName = updatedDoc.Server?.Display_name });
                    }
                }

                if(updatedDoc != null)
                {
                    var event_data = "";
                    var session = m_strDomain;
                    var database = updatedDoc.Database;
                    var document = (updatedDoc.DocNum).ToString();
                    var version = (updatedDoc.VersionNumber).ToString();
                    // Example: domain "d1", database "DB", document 123 and version 2 give
                    // "!nrtdms:0:!session:d1:!database:DB:!document:123,2:".
                    event_data = string.Format("!nrtdms:0:!session:{0}:!database:{1}:!document:{2},{3}:", session, database, document, version);
                    if (event_data != "")
                    {
                        NotifyClient(event_data);
                    }
                }

                Log.Debug(string.Format("requestUrl : {0}, profileJson : {1}, time : {2} ms, op-id : {3}.", url + string.Format(REST_DOCUMENT_UPLOAD_VERSION, docprofile.ID), docJson, (DateTime.Now - start).TotalMilliseconds, m_strOpId));
                Log.TraceExit("return :" + JsonConvert.SerializeObject(jsnObj, Formatting.Indented));
            }
            catch (Exception exp)
            {
                _lastE = exp;
                // Wait and Result wrap failures in AggregateException. Unwrapping to
                // InnerException lets the message and status below come from the real cause, such
                // as a WebException carrying the server's error reply.
                if ((exp is AggregateException))
                {
                    _lastE = exp.InnerException;
                }
                Log.PublishException(ExceptionType.ExceptionConnection, _lastE, string.Format("update {0} replace original version of {1}", docprofile != null ? docprofile.FilePath : string.Empty, docprofile.ID));
                Log.Warn(string.Format("requestUrl : {0}, profileJson : {1}, time : {2} ms, op-id : {3}.", url + string.Format(REST_DOCUMENT_UPLOAD_VERSION, docprofile.ID), docJson, (DateTime.Now - start).TotalMilliseconds, m_strOpId));
                LogResponseErrorMsg(_lastE as WebException);
                m_lastError = _lastE.Message;
                WebException webex = _lastE.GetBaseException() as WebException;
                m_iLastHttpReturnCode = webex?.Response is HttpWebResponse ? (int)(webex?.Response as HttpWebResponse).StatusCode : 0;
                return -1;
            }
            // A reply that parsed but had no usable data field returns -1, with the success status
            // still stored and no error message.
            if(updatedDoc == null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// POSTs the file with the BecomeRev disposition and audit comments to
        /// REST_DOCUMENT_UPLOAD_VERSION for docObj's ID, so the upload becomes a new version of
        /// that object. docObj supplies the target ID. docprofile supplies the profile JSON, the
        /// default file path, the workspace context and the hash and link copied to the new
        /// version. The return codes, output and error handling match UpdateDocumentWithProfile.
        /// </summary>
        public int UploadAsNewVersion(IWObject docObj, IWDocument docprofile, string uploadFilePath, string newVerIdealPath, IWEnumFileLockOption lockOption, string auditComments, out IWDocument newVer, ref string strjson)
        {
            Log.TraceEnter();
            DateTime start = DateTime.Now;
            ClearErrorInfo();
            newVer = null;

            if (docObj == null || docprofile == null)
            {
                Log.TraceExit("return -1: no docProfile");
                return -1;
            }
            if (string.IsNullOrEmpty(uploadFilePath))
            {
                uploadFilePath = docprofile.FilePath;
            }
            if (string.IsNullOrEmpty(docObj.Database))
            {
                // When docObj has no database, it is replaced by partial information looked up
                // from its ID. Only its ID is read afterwards in this method.
                docObj = WIDManager.GetPartialObjectInfoFromID(docObj.ID);
            }
            var url = GetV2URL(docprofile);
            if (string.IsNullOrEmpty(url))
            {
                return -1;
            }
            var retName = string.IsNullOrEmpty(newVerIdealPath) ? Path.GetFileName(uploadFilePath) : Path.GetFileName(newVerIdealPath);
            WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.WFileDownloading, new WFileTransferNotificationArgs() { DocumentProfile = WDocumentProfile.Parse(docprofile), FilePath = uploadFilePath, ServerName = docprofile.Server?.Display_name });
            var request = this.createHttpWebRequest(url + string.Format(REST_DOCUMENT_UPLOAD_VERSION, docObj.ID));

            request.Method = "POST";
            request.Headers.Add("OP-ID: " + m_strOpId);
            // Unlike the replace upload, no file path is passed into the profile JSON here.
            string docJson = CreateJsonFromDocObject(docprofile, IWEnumSaveDisposition.IWSaveDispositionBecomeRev, lockOption, true, auditComments);

            string boundary = "----------e782bfb09c444ec0af47af8ceac32fb1";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.KeepAlive = true;
            AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write("\r\n--" + boundary + "\r\n");
            writer.Write("Content-Disposition: form-data; name=\"profile\"\r\nContent-Type: application/json; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n");
            writer.Write(docJson);
            writer.Write("\r\n--" + boundary + "\r\n");
            writer.Write("Content-Disposition: form-data;name=\"{0}\";filename=\"{1}\"\r\nContent-Type: application/octet-stream; charset=ISO-8859-1\r\n\r\n", "file", retName);
            writer.Flush();
            FileStream fileStream = new FileStream(uploadFilePath, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[BUFFER_SIZE];
            int bytesRead = 0;
            while ((bytesRead = fileStream.Read(bytes, 0, bytes.Length)) != 0)
            {
                stream.Write(bytes, 0, bytesRead);
            }
            fileStream.Close();
            writer.Write("\r\n--" + boundary + "--\r\n");
            writer.Flush();
            request.ContentLength = stream.Length;
            request.AllowWriteStreamBuffering = false;
            try
            {
                var reqStreamTask = request.GetRequestStreamAsync();
                if (!reqStreamTask.Wait(90000))
                {
                    throw new TimeoutException("Getting request stream times out!");
                }
                using (var reqStream = reqStreamTask.Result)
                {
                    stream.WriteTo(reqStream);
                }
                stream.Close();

                string responseStr = "";
                var responseTask = request.GetResponseAsync();
                if (!responseTask.Wait(90000))
                {
                    throw new TimeoutException("Getting response times out!");
                }
                var response = responseTask.Result;
                Stream restream = response.GetResponseStream();
                if (restream == null)
                {
                    Log.TraceExit(string.Format("GetResponseStream is null\r\n profileJson : {0}", docJson));
                    return -1;
                }
                using (StreamReader readStream = new StreamReader(restream))
                {
                    responseStr = readStream.ReadToEnd();
                }
                this.m_iLastHttpReturnCode = (int)(response as HttpWebResponse).StatusCode;
                response.Close();
                strjson = responseStr;
                var jsnObj = JObject.Parse(responseStr);
                if (jsnObj != null && jsnObj.HasValues)
                {
                    var profile = jsnObj[JSON_FIELD_LABEL_DATA];
                    if (profile != null && profile.HasValues)
                    {
                        newVer = CreateEnhancedDocumentObjectFromJToken(profile, docprofile, docprofile.workspace_id, docprofile.workspace_name);
                    }
                    if (newVer != null)
                    {
                        newVer.Parent_ID = docprofile.Parent_ID;
                        if (!string.IsNullOrEmpty(newVerIdealPath))
                        {
                            newVer.FilePath = newVerIdealPath;
                        }
                        // The new version takes its Hash from docprofile, and InheritiMangeLink is
                        // given docprofile as its source.
                        newVer.Hash = docprofile.Hash;
                        newVer.InheritiMangeLink(docprofile);
                        WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.WFileDownloaded, new WFileTransferNotificationArgs() { DocumentProfile = WDocumentProfile.Parse(newVer), FilePath = newVer.FilePath, ServerName = newVer.Server?.Display_name });

                        // Two events are sent: first for the source version described by
                        // docprofile, then for the newly created version.
                        string event_data = string.Format("!nrtdms:0:!session:{0}:!database:{1}:!document:{2},{3}:", m_strDomain, docprofile.Database, docprofile.DocNum, docprofile.VersionNumber);
                        NotifyClient(event_data);
                        event_data = string.Format("!nrtdms:0:!session:{0}:!database:{1}:!document:{2},{3}:", m_strDomain, newVer.Database, newVer.DocNum, newVer.VersionNumber);
                        NotifyClient(event_data);
                    }
                }
                Log.Debug(string.Format("requestUrl : {0}, profileJson : {1}, time : {2} ms, op-id : {3}.", url + string.Format(REST_DOCUMENT_UPLOAD_VERSION, docObj.ID), docJson, (DateTime.Now - start).TotalMilliseconds, m_strOpId));
                Log.TraceExit("return :" + JsonConvert.SerializeObject(jsnObj, Formatting.Indented));
            }
            catch (Exception exp)
            {
                // Same unwrapping as in UpdateDocumentWithProfile, so _lastE holds the inner cause
                // of an AggregateException.
                if ((exp is AggregateException))
                {
                    _lastE = exp.InnerException;
                }
                else
                {
                    _lastE = exp;
                }
                Log.PublishException(ExceptionType.ExceptionConnection, _lastE, string.Format("update {0} as new version of {1}.", docprofile != null ? docprofile.FilePath : string.Empty, docObj.ID));
                Log.Warn(string.Format("requestUrl : {0}, profileJson : {1}, time : {2} ms, op-id : {3}.", url + string.Format(REST_DOCUMENT_UPLOAD_VERSION, docObj.ID), docJson, (DateTime.Now - start).TotalMilliseconds, m_strOpId));
                LogResponseErrorMsg(_lastE as WebException);
                m_lastError = _lastE.Message;
                WebException webex = _lastE.GetBaseException() as WebException;
                m_iLastHttpReturnCode = webex?.Response is HttpWebResponse ? (int)(webex?.Response as HttpWebResponse).StatusCode : 0;
                return -1;
            }
            if(newVer == null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Posts a new filing folder built by hand from filingfolder's fields. After a 200 reply,
        /// it writes the server's sid and the database back onto the caller's filingfolder. The sid
        /// is read either from a top-level "sid" or from the data field's "sid".
        /// </summary>
        public int InsertFilingFolder(string strDatabase, ref IWFilingFolder filingfolder, ref string strjson)
        {
            Log.TraceEnter();
            var startDt = DateTime.Now;
            if (!this.TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }
            var url = GetV2URL(strDatabase);
            if (string.IsNullOrEmpty(url))
            {
                return -1;
            }
            if (filingfolder == null)
            {
                Log.TraceExit("return : -1, reason: missing filingfolder;");
                return -1;
            }

            string sendingJson = "";

            var sw = new StringWriter(new StringBuilder());
            var jsnWriter = new JsonTextWriter(sw);

            jsnWriter.Formatting = Newtonsoft.Json.Formatting.None;
            jsnWriter.WriteStartObject();

            jsnWriter.WritePropertyName("client_type");
            jsnWriter.WriteValue(filingfolder.client_type);

            jsnWriter.WritePropertyName("request_type");
            jsnWriter.WriteValue(filingfolder.request_type);

            jsnWriter.WritePropertyName("filing_option");
            jsnWriter.WriteValue(filingfolder.filing_option);

            jsnWriter.WritePropertyName("folder_id");
            // folder_id is converted to a number: null gives 0, and non-numeric text throws out of
            // this method, because this code is not inside a try block.
            jsnWriter.WriteValue(Convert.ToInt32(filingfolder.folder_id));

            jsnWriter.WritePropertyName("enabled");
            // New folders are always sent as enabled "Y". That is the only value
            // CreateFilingFolderObjectFromJToken reads as enabled, and GetFilingFolders keeps only
            // enabled folders.
            jsnWriter.WriteValue("Y");

            jsnWriter.WritePropertyName("mailbox_folder_id");
            jsnWriter.WriteValue(filingfolder.folder_entryid);

            jsnWriter.WritePropertyName("mailbox_id");
            jsnWriter.WriteValue(filingfolder.store_entryid);

            if (!string.IsNullOrEmpty(filingfolder.mailbox_owner))
            {
                jsnWriter.WritePropertyName("mailbox_owner");
                jsnWriter.WriteValue(filingfolder.mailbox_owner);
            }

            jsnWriter.WritePropertyName("properties");

            jsnWriter.WriteStartObject();
            // Each other_properties entry is "name=value" and becomes one JSON property; for
            // example "class=DOC" is written as "class":"DOC". Only the text between the first and
            // second '=' is sent as the value. An entry with no '=' throws outside any try block.
            foreach (string propertyStr in filingfolder.other_properties)
            {
                var pair = propertyStr.Split('=');
                jsnWriter.WritePropertyName(pair[0]);
                jsnWriter.WriteValue(pair[1]);
            }
            jsnWriter.WriteEndObject();

            jsnWriter.WritePropertyName("filters");
            jsnWriter.WriteStartArray();
            jsnWriter.WriteValue(1);
            jsnWriter.WriteValue(2);
            jsnWriter.WriteEndArray();

            jsnWriter.WriteEndObject();

            sendingJson = sw.ToString();
            jsnWriter.Close();

            var folder_obj = (JObject)null;
            // The new endpoint is tried only while m_bNewAPISupported is set. If it returns null,
            // or the flag is already off, the older "filing-folder" path is posted to. A fallback
            // that returns an object clears the flag, so later calls on this client go straight to
            // the older path.
            if (this.m_bNewAPISupported)
            {
                folder_obj = this.ExecuteHttpPostRequest(url + "filing-folders", sendingJson, ref strjson);
            }
            if (folder_obj == null || (!this.m_bNewAPISupported))
            {
                // strjson is cleared so text left by the failed first attempt does not remain once
                // the fallback runs.
                strjson = "";
                folder_obj = this.ExecuteHttpPostRequest(url + "filing-folder", sendingJson, ref strjson);
                if (folder_obj != null)
                {
                    this.m_bNewAPISupported = false;
                }
            }
            // -1 is returned only when no object came back and an error message is present. A null
            // result with an empty m_lastError falls through and returns 0.
            if (folder_obj == null && !string.IsNullOrEmpty(m_lastError))
            {
                Log.TraceExit("return : -1, reason : " + m_lastError);
                return -1;
            }
            if (folder_obj != null && folder_obj.HasValues)
            {
                try
                {
                    // The sid is read only when the stored status is 200. With any other status,
                    // filingfolder keeps its old sid and Database and the method still returns 0.
                    if (this.m_iLastHttpReturnCode == (int)HttpStatusCode.OK)
                    {
                        filingfolder.Database = strDatabase;
                        if (folder_obj["sid"] == null)
                        {
                            var data = folder_obj[JSON_FIELD_LABEL_DATA];
                            if (data != null && data.HasValues)
                            {
                                // A missing or non-numeric sid throws into the catch below, which
                                // returns -1.
                                filingfolder.sid = data["sid"].Value<Int64>();
                            }
                        }
                        else
                        {
                            filingfolder.sid = folder_obj["sid"].Value<Int64>();
                        }
                    }
                }
                catch (Exception e)
                {
                    _lastE = e;
                    m_lastError = e.Message;
                    // A parsing error here is not a WebException, so the status field is set to 0.
                    WebException webex = e.GetBaseException() as WebException;
                    LogResponseErrorMsg(webex);
                    m_iLastHttpReturnCode = webex?.Response is HttpWebResponse ? (int)(webex?.Response as HttpWebResponse).StatusCode : 0;
                    Log.TraceExit(string.Format("requestUrl : {0}, sendJson : {1}, time : {2}, op-id : {3}", url + "filing-folders", sendingJson, (DateTime.Now - startDt).TotalSeconds, m_strOpId));
                    return -1;
                }
            }

            Log.TraceExit(string.Format("requestUrl : {0}, sendJson : {1}, time : {2}, op-id : {3}", url + "filing-folders", sendingJson, (DateTime.Now - startDt).TotalSeconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// Loads the filing folders of a database, optionally for one mailbox owner, and keeps only
        /// enabled ones. After the token check, the method returns 0 even when both requests fail.
        /// filingflds stays null when no data field came back, and is an empty collection when
        /// every folder was filtered out.
        /// </summary>
        public int GetFilingFolders(string strDatabase, string userid, out IWObjects filingflds, ref string strjson)
        {
            Log.TraceEnter();
            DateTime startDt = DateTime.Now;
            filingflds = null;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            JObject responseObj = null;
            if (string.IsNullOrEmpty(strDatabase))
            {
                // An empty database name falls back to m_strPreferredDatabase.
                strDatabase = m_strPreferredDatabase;
            }
            var url = GetV2URL(strDatabase);
            if (m_bNewAPISupported)
            {
                if (string.IsNullOrEmpty(userid))
                {
                    responseObj = ExecuteHttpGetRequest(url + "filing-folders", ref strjson);
                }
                else
                {
                    // A user id switches to the mailbox-owner URL template. The fallback below
                    // uses a separate template for the older endpoint.
                    responseObj = ExecuteHttpGetRequest(url + string.Format(REST_GET_FILING_FOLDERS_WITH_MAILBOXOWNER, userid), ref strjson);
                }
            }

            if (responseObj == null || (!m_bNewAPISupported))
            {
                if (string.IsNullOrEmpty(userid))
                {
                    responseObj = ExecuteHttpGetRequest(url + "filing-folder", ref strjson);
                }
                else
                {
                    responseObj = ExecuteHttpGetRequest(url + string.Format(REST_GET_FILING_FOLDERS_WITH_MAILBOXOWNER_DMS, userid), ref strjson);
                }
                if (responseObj != null)
                {
                    this.m_bNewAPISupported = false;
                }
            }

            JToken fldObjs = null;
            if (responseObj != null && responseObj.HasValues)
            {
                fldObjs = responseObj[JSON_FIELD_LABEL_DATA];
            }

            if (fldObjs != null && fldObjs.HasValues)
            {
                daldaTia.iwObjects.WObjects folders = new daldaTia.iwObjects.WObjects();
                foreach (JToken folderObj in fldObjs.Children())
                {
                    var fld = this.CreateFilingFolderObjectFromJToken(folderObj);

                    // Entries that fail to convert (null) and disabled folders are dropped.
                    if (fld != null && fld.enabled)
                    {
                        folders.AddItem(fld);
                    }
                }
                filingflds = folders;
            }

            Log.TraceExit(string.Format("requestUrl : {0}, time : {1}, op-id : {2}", url + "filing-folders", (DateTime.Now - startDt).TotalSeconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// Maps one folder JSON object onto a new WFilingFolder, copying only the fields present.
        /// Null comes back only for a null or empty token. A conversion error is logged and the
        /// partly filled folder is still returned, with every field after the failing one left
        /// unset.
        /// </summary>
        protected daldaTia.iwObjects.WFilingFolder CreateFilingFolderObjectFromJToken(JToken fldobj)
        {
            if (fldobj == null || !fldobj.HasValues)
            {
                return null;
            }

            daldaTia.iwObjects.WFilingFolder fld = new daldaTia.iwObjects.WFilingFolder();

            try
            {
                fld.ServerName = UrlUtil.GetRelativeUrl(this.ServerUrl, true);
                if (fldobj["folder_id"] != null)
                {
                    fld.folder_id = fldobj["folder_id"].ToString();
                }
                if (fldobj["folder_name"] != null)
                {
                    fld.folder_name = fldobj["folder_name"].ToString();
                }
                if (fldobj["mailbox_folder_id"] != null)
                {
                    fld.folder_entryid = fldobj["mailbox_folder_id"].ToString();
                }
                if (fldobj["sid"] != null)
                {
                    // sid goes through ToString before conversion, so both 42 and "42" parse.
                    // Non-numeric text throws into the catch.
                    fld.sid = Convert.ToInt64(fldobj["sid"].ToString());
                }
                if (fldobj["request_type"] != null)
                {
                    fld.request_type = Convert.ToInt16(fldobj["request_type"].ToString());
                }
                if (fldobj["filing_option"] != null)
                {
                    fld.filing_option = Convert.ToInt16(fldobj["filing_option"].ToString());
                }
                if (fldobj["database"] != null)
                {
                    fld.Database = fldobj["database"].ToString();
                }
                if (fldobj["mailbox_id"] != null)
                {
                    fld.store_entryid = fldobj["mailbox_id"].ToString();
                }
                if (fldobj["enabled"] != null)
                {
                    // Only the exact text "Y" counts as enabled. "y", "N" or a JSON true (which
                    // becomes "True") all give false.
                    if (fldobj["enabled"].ToString().Equals("Y"))
                    {
                        fld.enabled = true;
                    }
                    else
                    {
                        fld.enabled = false;
                    }
                }
                if (fldobj["properties"] != null)
                {
                    string suffix = "";
                    // An object maps each property to "name=value", which reverses the split done
                    // in InsertFilingFolder. Any other shape, such as an array, is read through
                    // its first element. For example, {"class":"DOC"} and [{"class":"DOC"}] both
                    // yield "class=DOC".
                    if (fldobj["properties"] is JObject)
                    {
                        foreach (JProperty pair in fldobj["properties"])
                        {
                            suffix = pair.Name;
                            suffix += "=";
                            // A string value is added without quotes, and a nested object or array
                            // is added as its JSON text.
                            suffix += pair.Value?.ToString();
                            fld.other_properties.AddItem(suffix);
                        }
                    }
                    else
                    {
                        foreach (JProperty pair in fldobj["properties"].First)
                        {
                            suffix = pair.Name;
                            suffix += "=";
                            suffix += pair.Value?.ToString();
                            fld.other_properties.AddItem(suffix);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ExceptionConnection, e, "CreateFilingFolderObjectFromJToken");
            }
            return fld;
        }
    }
}
