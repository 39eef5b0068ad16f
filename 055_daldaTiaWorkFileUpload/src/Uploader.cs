/*
 * Uploads local files to a remote share through a REST client, shows each upload's state in a
 * secure-send panel, and then builds either a server-side secure email or a local HTML page that
 * lists the uploaded documents. Create normalizes the base URL and wires the panel's remove,
 * try-again, open and copy-link events back to the handlers here. AddAttachments and AddFiles
 * register uploads in the shared task collection under ParentID, which must be set first, and then
 * run them with progress sent to the panel. Calls that fail for lack of an auth token ask the JWT
 * callback for a new share token and retry once. Dispose releases the panel and clears the tasks.
 */
using iwSecureSend;
using daldaTia.Share.Rest;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;

namespace daldaTia.Work.FileUpload
{
    /// <summary>
    /// Instances come only from Create, because the private constructor alone leaves restClient
    /// unset and the panel events unwired.
    /// </summary>
    public class Uploader : IUploader, IDisposable
    {
        /// <summary>
        /// OnFileClicked removes this suffix from baseUrl to reach the web front end, so a base URL
        /// ending in "api/v2/" loses exactly that part.
        /// </summary>
        private string api_version = @"api/v2/";
        private string baseUrl = null;
        /// <summary>
        /// Tasks are looked up by id; for uploads started by AddFiles the id is the full local file
        /// path, which is also the panel row id.
        /// </summary>
        private UploadTasks tasks = new UploadTasks();
        /// <summary>
        /// Only RefreshToken calls this, and it hands the result to the REST client in exchange for
        /// a share token.
        /// </summary>
        private Func<string> getJWTToken = null;
        private IRestClient restClient = null;
        private TaskCompletionSource<string> createDraftEmail = null;
        /// <summary>
        /// Maps a file extension to the offset string put into the {PicturePosition} placeholder.
        /// Lookups are exact and case-sensitive, so "PDF" is not found and falls back to the
        /// "generic" entry in CreateHtmlFile.
        /// </summary>
        private readonly Dictionary<string, string> pictures = new Dictionary<string, string>
        {
            { "ai", "-1932px" },
            { "docx", "-1512px" },
            { "xlsx", "-1596px" },
            { "pptx", "-1092px" },
            { "vsdx", "-2184px" },
            { "doc", "-1512px" },
            { "xls", "-1596px" },
            { "ppt", "-1092px" },
            { "pdf", "-924px" },
            { "vsd", "-2184px" },
            { "txt", "-1428px" },
            { "zip", "-1680px" },
            { "png", "-1008px" },
            { "mp3", "-672px" },
            { "jpeg", "-420px" },
            { "jpg", "-420px" },
            { "gif", "-252px" },
            { "tif", "-1344px" },
            { "html", "-336px" },
            { "htm", "-336px" },
            { "bmp", "-84px" },
            { "rtf", "-1176px" },
            { "rar", "-1764px" },
            { "eml", "-2100px" },
            { "psd", "-2016px" },
            { "mov", "-588px" },
            { "generic", "-168px" }   // default for unknown file types
        };
        private readonly object parentIdLock = new object();

        /// <summary>
        /// The expiry date is fixed when the panel is created: now plus the configured number of
        /// days. GetExpirationDate and CreateSecureMessage later read the user's expiry, sharing
        /// and watermark choices back from this panel.
        /// </summary>
        public UserControl Control { get; } = new SecureSendPanel()
        {
            ExpirationDate = DateTime.Now.AddDays(Settings.SecureSendDaysToExpire),
            AllowSharing = !Settings.SecureSendRestrictAccess,
        };

        public event EventHandler<FileUploadEventArgs> TasksUpdated;

        private static readonly ILog LOG = LogManager.GetLogger("Worklog");

        private Uploader(string baseUrl, Func<string> getToken)
        {
            this.baseUrl = baseUrl;
            getJWTToken = getToken;
        }

        /// <summary>
        /// A null or whitespace URL throws UriFormatException. A missing trailing slash is added,
        /// so "host/api/v2" becomes "host/api/v2/", which the api_version replacement in
        /// OnFileClicked depends on.
        /// </summary>
        static public IUploader Create(string baseUrl, Func<string> getToken, bool supportWatermark = false, long iMaxShareExpiryTime = -1)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new UriFormatException("baseUrl cannot be null or empty");
            }

            if (baseUrl[baseUrl.Length - 1] != '/')
            {
                baseUrl += "/";
            }

            var restClient = new iwRestClient(baseUrl);

            var upload = new Uploader(baseUrl, getToken)
            {
                restClient = restClient,
            };

            // The panel's events are the only route by which its buttons reach this uploader.
            var panel = upload.Control as IiwSecureSendPanel;

            panel.OnAttachmentRemove += upload.OnAttachmentRemove;
            panel.OnTryAgain += upload.OnTryAgain;
            panel.OnFileClicked += upload.OnFileClicked;
            panel.OnCopyLink += upload.OnCopyLink;
            panel.AllowAddWatermark = supportWatermark;
            panel.MaxShareExpiryTime = iMaxShareExpiryTime;

            return upload;
        }

        /// <summary>
        /// This is the share folder that new uploads go to. AddFiles refuses a blank value, and
        /// OnTryAgain replaces it with the ParentID of a successfully retried document.
        /// </summary>
        public string ParentID { get; set; }

        public IUploadTasks Tasks
        {
            get { return tasks; }
        }

        public TaskStatus Status
        {
            get
            {
                return tasks.Status;
            }
        }

        /// <summary>
        /// Puts the row back on the panel and reruns the existing task with fresh progress
        /// reporting. Any exception marks the row failed and is logged, not rethrown, so callers
        /// get null on failure.
        /// </summary>
        public async Task<Document> Retry(string id)
        {
            Document result = null;

            var task = tasks.Find(id);

            try
            {
                UI_AddAttachment(id, task.FileName, task.FileSize);
                var progress = new Progress<FileUploadEventArgs>(ReportProgress);
                result = await task.StartAsync(restClient, progress);
                UI_Uploaded(id);
            }
            catch (Exception e)
            {
                UI_Failed(id);
                LOG.Error($"failed to retry", e);
            }

            return result;
        }

        /// <summary>
        /// Builds the email only when the last task has an uploaded result; otherwise it returns
        /// null. After an Unauthorized error it refreshes the token and calls once more, and a
        /// second failure propagates to the caller.
        /// </summary>
        public string CreateSecureMessage(string emailId, string subject, string to, string cc, string bcc, string body)
        {
            string emailLink = null;

            if (tasks.Count > 0 && tasks.Last()?.Result != null)
            {
                var panel = (IiwSecureSendPanel)Control;

                try
                {
                    emailLink = restClient?.CreateEmail(emailId, subject, to, cc, bcc, body, GetExpirationDate(), panel.AllowSharing, panel.AddWatermark);
                }
                catch (Exception e) when (Unauthorized(e))
                {
                    RefreshToken(restClient);
                    emailLink = restClient?.CreateEmail(emailId, subject, to, cc, bcc, body, GetExpirationDate(), panel.AllowSharing, panel.AddWatermark);
                }
            }

            return emailLink;
        }

        public string CreateHtmlFile(string sender,
                                     string template,
                                     string linkTemplate,
                                     string directory)
        {
            var genericpicture = pictures["generic"];
            // All() is true for an empty collection, so the method returns null both when there
            // are no tasks and when no task has uploaded.
            if (tasks.All(x => x.Result == null))
            {
                return null;
            }

            // A blank template falls back to a copy embedded in the assembly; the same applies to
            // linkTemplate below.
            if (string.IsNullOrWhiteSpace(template))
            {
                using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("daldaTia.Work.FileUpload.EmailTemplate.htm")))
                {
                    template = sr.ReadToEnd();
                }
            }

            if (string.IsNullOrWhiteSpace(linkTemplate))
            {
                using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("daldaTia.Work.FileUpload.AttachmentTemplate.htm")))
                {
                    linkTemplate = sr.ReadToEnd();
                }
            }

            string secureAttachments = string.Empty;
            string linkyo = string.Empty;
            string library = string.Empty;
            // Each uploaded document appends one copy of linkTemplate before Replace runs on the
            // whole string. Earlier copies have no placeholders left by then, so only the new copy
            // is filled in.
            foreach (var t in tasks)
            {
                var result = t.Result;
                if (result != null)
                {
                    secureAttachments += linkTemplate;
                    secureAttachments = secureAttachments.Replace("{FileName}", result.name);
                    secureAttachments = secureAttachments.Replace("{FileSize}", FormatFileSize(result.size));
                   
                    try
                    {
                        // A null extension uses "generic". An extension missing from the table
                        // throws KeyNotFoundException, which the catch turns into the generic
                        // picture as well.
                        var picture = pictures[result.extension ?? "generic"];
                        secureAttachments = secureAttachments.Replace("{PicturePosition}", picture ?? genericpicture);
                    }
                    catch (KeyNotFoundException)
                    {
                        secureAttachments = secureAttachments.Replace("{PicturePosition}", genericpicture);
                    }

                    // These values are overwritten on every pass, so the link and library of the
                    // last uploaded document end up in the template.
                    linkyo = result.Link;
                    library = result.library;
                }
            }

            // A blank sender is replaced by the Windows user name of the current process.
            if (!string.IsNullOrWhiteSpace(sender))
            {
                template = template.Replace("{SenderName}", sender);
            }
            else
            {
                template = template.Replace("{SenderName}", System.Environment.UserName);
            }

            template = template.Replace("{SecureAttachments}", secureAttachments);
            template = template.Replace("{BASEURL/UPLOAD_REQUEST_TOKEN}", linkyo);
            template = template.Replace("{ShareLibrary}", library);

            var encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(template);

            // The file name is fixed and FileMode.Create truncates, so each call overwrites the
            // previous page. A null directory writes to the temp folder.
            var filePath = Path.Combine(directory ?? Path.GetTempPath(), "Attachments.html");
            using (FileStream sourceStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                sourceStream.Write(bytes, 0, bytes.Length);
            }

            return filePath;
        }

        /// <summary>
        /// Only an id that splits into exactly two parts on '/' is deleted on the share; any other
        /// id returns 0 without a REST call. The finally block removes the row and the task in
        /// every case, even when the call throws.
        /// </summary>
        public async Task<int> RemoveAttachment(string id)
        {
            var parts = id.Split('/');

            try
            {
                // remove an uploaded file from share
                if (parts.Length == 2)
                {
                    var doc = tasks.Find(id).Result;
                    return await restClient.RemoveAttachment(doc);
                }
                else
                {
                    return 0;
                }
            }
            catch(Exception e)
            {
                // Only the missing-token ArgumentException triggers one refresh and retry; any
                // other exception, or a second failure, goes back to the caller.
                if (e is ArgumentException ex && ex.ParamName == "xAuthToken")
                {
                    RefreshToken(restClient);
                    if (parts.Length == 2)
                    {
                        var doc = tasks.Find(id).Result;
                        return await restClient.RemoveAttachment(doc);
                    }
                }

                throw;
            }
            finally
            {
                UI_RemoveAttachment(id);
                tasks.RemoveTask(id);
            }
        }

        /// <summary>
        /// ParentID is captured before the first attempt and restored before AddFiles runs again
        /// over the whole collection. Exceptions other than the missing-token one, including
        /// AddFiles' own ParentID check, are swallowed here.
        /// </summary>
        public async Task AddAttachments(ICollection<string> files)
        {
            var parent = ParentID;
            try
            {
                await AddFiles(files);
            }
            catch(Exception e)
            {
                if (e is ArgumentException a && a.ParamName == "xAuthToken")
                {
                    RefreshToken(restClient);
                    ParentID = parent;
                    await AddFiles(files);
                }
            }
        }

        /// <summary>
        /// All rows and tasks are registered before any upload starts, so the panel lists every
        /// file at once. FileInfo.Length throws for a missing file before any upload begins.
        /// </summary>
        public async Task AddFiles(ICollection<string> files)
        {
            if (string.IsNullOrWhiteSpace(ParentID))
            {
                throw new ArgumentException("ParentID is not set", nameof(ParentID));
            }

            var taskList = new List<IUploadTask>();

            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                UI_AddAttachment(file, fileInfo.Name, fileInfo.Length);
                var upload = tasks.Add<UploadTask>(ParentID, file);
                taskList.Add(upload);
            }

            // Uploads run one at a time. A failed file is logged and the remaining files still
            // upload, except after a missing token, which goes to the caller to refresh it.
            foreach (var task in taskList)
            {
                // Progress<T> captures the synchronization context that exists when it is
                // constructed, so reports are posted to the thread that called AddFiles.
                Progress<FileUploadEventArgs> progress = new Progress<FileUploadEventArgs>(ReportProgress);
                try
                {
                    await task.StartAsync(restClient, progress);
                    UI_Uploaded(task.File);
                } catch(Exception e)
                {
                    UI_Failed(task.File);
                    LOG.Error($"failed to upload \"{task.File}\"", e);
                    if (e is ArgumentException a && a.ParamName == "xAuthToken")
                    {
                        throw;
                    }
                }
            }
        }

        protected virtual void OnTasksUpdated(object sender, FileUploadEventArgs e)
        {
            TasksUpdated?.Invoke(sender, e);
        }

        /// <summary>
        /// Builds the front-end URL from the document's library and ParentID and opens it with
        /// Process.Start. Failures are only logged.
        /// </summary>
        private void OnFileClicked(object sender, string id)
        {
            try
            {
                var task = tasks.Find(id);
                if (task != null)
                {
                    var url = baseUrl.Replace(api_version, string.Empty);
                    Process.Start(url + "#" + task.Result?.library + "/doc/" + task.Result?.ParentID);
                }
            }
            catch (Exception e)
            {
                LOG.Error(nameof(OnFileClicked), e);
            }
        }

        /// <summary>
        /// Before retrying, the task is pointed at the current ParentID, so the file goes to the
        /// folder now in use. The try/catch is needed because an exception escaping an async void
        /// handler would not reach any caller.
        /// </summary>
        private async void OnTryAgain(object sender, string id)
        {
            try
            {
                var task = tasks.Find(id);
                if (task != null)
                {
                    task.ParentID = ParentID;
                }

                UI_Pending(id);
                var doc = await Retry(id);
                if (doc != null)
                {
                    ParentID = doc.ParentID;
                }
            }
            catch (Exception e)
            {
                UI_Failed(id);
                LOG.Error($"failed to upload {id}", e);
            }
        }

        /// <summary>
        /// Same reason as OnTryAgain: this handler is async void, so every exception has to be
        /// caught and logged here.
        /// </summary>
        private async void OnAttachmentRemove(object sender, string id)
        {
            try
            {
                await RemoveAttachment(id);
            }
            catch (Exception e)
            {
                LOG.Error($"failed to remove {id}", e);
            }
        }

        /// <summary>
        /// Nothing happens for a pending or failed upload, because those have no link to copy.
        /// </summary>
        private void OnCopyLink(object sender, string id)
        {
            var doc = tasks.Find(id)?.Result;
            if (!string.IsNullOrWhiteSpace(doc?.Link))
            {
                Clipboard.SetText(doc?.Link);
            }
        }

        private void ReportProgress(FileUploadEventArgs value)
        {
            Trace.WriteLine($"Uploading progress {Path.GetFileName(value.File)} {value.ProgressPercentage}%");
            // Reports are posted to the UI thread and one can arrive after its upload has ended;
            // it must not take the row back from uploaded or failed to the progress bar.
            var status = tasks.Find(value.File)?.Status;
            if (status != TaskStatus.RanToCompletion && status != TaskStatus.Faulted && status != TaskStatus.Canceled)
            {
                UI_UpdateProgress(value.File, value.ProgressPercentage);
            }
        }

        /// <summary>
        /// These panel calls run directly on the caller's thread, unlike UI_Uploaded, UI_Failed and
        /// UI_Pending, which go through Control.Invoke.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UI_AddAttachment(string id, string fileName, long fileSize)
        {
            ((IiwSecureSendPanel)Control).AddAttachment(id, fileName, fileSize);
        }

        [ExcludeFromCodeCoverage]
        private void UI_RemoveAttachment(string id)
        {
            ((IiwSecureSendPanel)Control).RemoveAttachment(id);
        }

        [ExcludeFromCodeCoverage]
        private void UI_UpdateProgress(string id, int percentProgress)
        {
            ((IiwSecureSendPanel)Control).UpdateProgress(id, percentProgress);
        }

        [ExcludeFromCodeCoverage]
        private void UI_Uploaded(string id)
        {
            var panel = (IiwSecureSendPanel)Control;
            Control.Invoke(new Action(() => panel.Uploaded(id)));
        }

        /// <summary>
        /// Invoke throws when the control has no window handle, so the handle is checked first. Any
        /// remaining exception is swallowed, so reporting a failure from a catch block cannot throw
        /// again.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UI_Failed(string id)
        {
            var panel = (IiwSecureSendPanel)Control;
            if (Control.IsHandleCreated)
            {
                try
                {
                    Control.Invoke(new Action(() => panel.Failed(id)));
                }
                catch { }
            }
        }

        [ExcludeFromCodeCoverage]
        private void UI_Pending(string id)
        {
            var panel = (IiwSecureSendPanel)Control;
            Control.Invoke(new Action(() => panel.Pending(id)));
        }

        /// <summary>
        /// Uses 23:59:59 on the chosen day, converts it to UTC and returns milliseconds since the
        /// Unix epoch. For a local zone at UTC+2, day D becomes 21:59:59 UTC on D. Kinds other than
        /// Utc are treated as local time.
        /// </summary>
        private long GetExpirationDate()
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var date = ((IiwSecureSendPanel)Control).ExpirationDate.Date;
            date = date.Date + new TimeSpan(23, 59, 59);
            DateTime dt = date.ToUniversalTime();
            return Convert.ToInt64((dt - epoch).TotalMilliseconds);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Control.Dispose();
                tasks.RemoveAll();
            }
        }

        /// <summary>
        /// The thresholds are binary and values are rounded to two decimals: 500 gives "500 Bytes",
        /// 1536 gives "1.5 KB" and 1073741824 gives "1 GB". The decimal separator follows the
        /// current culture.
        /// </summary>
        private string FormatFileSize(long source)
        {
            var bytes = Convert.ToDouble(source);
            if (bytes >= Math.Pow(1024, 3))
                return string.Format("{0} GB", Math.Round((bytes / Math.Pow(1024, 3)), 2));
            else if (bytes >= Math.Pow(1024, 2))
                return string.Format("{0} MB", Math.Round((bytes / Math.Pow(1024, 2)), 2));
            else if (bytes >= 1024)
                return string.Format("{0} KB", Math.Round((bytes / (1024)), 2));
            else
                return string.Format("{0} Bytes", bytes);
        }

        /// <summary>
        /// Every caller ignores the returned token. A failure is logged and yields null, and the
        /// caller's retry then fails on its own.
        /// </summary>
        private string RefreshToken(IRestClient iRestClient)
        {
            try
            {
                return iRestClient?.GetAuthToken(getJWTToken());
            }
            catch (Exception e)
            {
                LOG.Error($"failed to refresh Share token", e);
            }

            return null;
        }

        /// <summary>
        /// This check accepts both the missing-token ArgumentException and an HTTP 401
        /// WebException. RemoveAttachment and AddAttachments test only the first kind.
        /// </summary>
        bool Unauthorized(Exception e)
        {
            if ((e as ArgumentException)?.ParamName == "xAuthToken")
            {
                return true;
            }

            if (e is WebException ex)
            {
                if (ex.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
