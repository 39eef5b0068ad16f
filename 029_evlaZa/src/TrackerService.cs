/*
 * Creates a task on a tracker REST API from a tracker job and reports whether the API accepted it.
 * Create holds replaceable factory delegates for the service and the task.
 * TrackerService.CreateTask validates its inputs, builds a Task through Create.NewTask, checks it
 * with IsValid, serializes it to JSON and posts it through ExecuteHttpPostRequest. That method
 * stores the HTTP status in m_nLastErrorCode, which CreateTask reads to judge success and
 * GetLastErrorCode later returns and resets. The request creation, posting and error logging
 * methods are protected virtual, so a subclass can replace the network layer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using dalveMexObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace evlaZa
{
    public static class Create
    {
        /// <summary>
        /// Settable delegate, so callers can swap in another ITrackerService implementation; the
        /// default just passes both strings to the TrackerService constructor.
        /// </summary>
        public static Func<string, string, ITrackerService> NewTrackerService { get; set; } = (string trackerUrl, string authToken) =>
        {
            return new TrackerService(trackerUrl, authToken);
        };
        /// <summary>
        /// Maps job fields onto a new Task: TrackerId becomes context_id, and DocumentId and the
        /// assignee are wrapped in WorkObject and TaskAssignee. Because this delegate can be
        /// reassigned, CreateTask checks the result for null.
        /// </summary>
        public static Func<ITrackerJob, string, ITask> NewTask { get; set; } = (ITrackerJob trackerJob, string taskAssignee) =>
        {
            return new Task()
            {
                context_type = trackerJob.ContextType,
                parent_type = trackerJob.ParentType,
                context_id = trackerJob.TrackerId,
                umid = trackerJob.Umid,
                level = trackerJob.Level,
                work_object = new WorkObject(trackerJob.DocumentId),
                assignee = new TaskAssignee(taskAssignee)
            };
        };
    }

    public interface ITask
    {
        int context_type { get; set; }
        int parent_type { get; set; }
        string context_id { get; set; }
        string umid { get; set; }
        int level { get; set; }
        TaskAssignee assignee { get; set; }
        WorkObject work_object { get; set; }
        bool IsValid();
    }
    /// <summary>
    /// Serialized as a nested object holding only work_id inside the task's assignee field.
    /// </summary>
    public class TaskAssignee
    {
        public TaskAssignee(string assigneeWorkId)
        {
            work_id = assigneeWorkId;
        }
        public string work_id { get; set; }
    }
    public class WorkObject
    {
        public WorkObject(string documentId)
        {
            w_id = documentId;
        }
        public string w_id { get; set; }
    }
    /// <summary>
    /// JsonConvert serializes these property names unchanged, so renaming one changes the JSON
    /// field the tracker API receives.
    /// </summary>
    public class Task : ITask
    {
        public int context_type { get; set; }
        public int parent_type { get; set; }
        public string context_id { get; set; }
        public string umid { get; set; }
        public int level { get; set; }
        public TaskAssignee assignee { get; set; }
        public WorkObject work_object { get; set; }
        /// <summary>
        /// Requires every string field to be non-empty, both nested objects to be present and level
        /// to be at least 1; context_type and parent_type are not checked, so a level of 0 fails
        /// while any type values pass.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(context_id) && !string.IsNullOrEmpty(umid) && work_object != null && !string.IsNullOrEmpty(work_object.w_id) && assignee != null && !string.IsNullOrEmpty(assignee.work_id) && 1 <= level;
        }
    }
    

    public interface ITrackerService
    {
        bool CreateTask(ITrackerJob trackerJob, string taskAssignee);
        int GetLastErrorCode();
        string TrackerApiUrl { get; set; }
        string AuthToken { get; set; }
    }

    public class TrackerService : ITrackerService
    {
        /// <summary>
        /// Property the API's JSON response must carry with a non-empty value for a create to count
        /// as successful.
        /// </summary>
        private const string TASK_ID_TOKEN = "_id";
        private const string X_AUTH_TOKEN_HEADER = "X-Auth-Token";
        /// <summary>
        /// Added only when the job supplies a CreateAt value.
        /// </summary>
        private const string X_CREATE_AT_HEADER = "x-create-at";
        private const string CONTENT_TYPE_APPLICATION_JSON = "application/json; charset=utf8";

        public string TrackerApiUrl { get; set; }
        public string AuthToken { get; set; }
        /// <summary>
        /// Holds -1 when no status has been recorded, 0 after a WebException with no response, and
        /// otherwise the HTTP status code of the last request.
        /// </summary>
        protected int m_nLastErrorCode = -1;

        public TrackerService(string trackerApiUrl, string authToken)
        {
            TrackerApiUrl = trackerApiUrl;
            AuthToken = authToken;
        }

        /// <summary>
        /// Read-and-reset: a second call with no request in between returns -1.
        /// </summary>
        public int GetLastErrorCode()
        {
            int nTheLastErrorCode = m_nLastErrorCode;
            m_nLastErrorCode = -1;
            return nTheLastErrorCode;
        }

        /// <summary>
        /// Checks run in order and only the first failure is logged; TrackerId and Level are not
        /// checked here and are left to ITask.IsValid.
        /// </summary>
        private bool ValidateInputs(ITrackerJob trackerJob, string taskAssignee)
        {
            bool bSuccess = false;
            if (string.IsNullOrEmpty((TrackerApiUrl)))
            {
                Log.Debug("Invalid input: TrackerApiUrl");
            }
            else if (string.IsNullOrEmpty(AuthToken))
            {
                Log.Debug("Invalid input: AuthToken");
            }
            else if (trackerJob == null)
            {
                Log.Debug("Invalid input: trackerJob");
            }
            else if (string.IsNullOrEmpty(taskAssignee))
            {
                Log.Debug("Invalid input: taskAssignee");
            }
            else if (string.IsNullOrEmpty(trackerJob.CustomerId))
            {
                Log.Debug("Invalid customerId");
            }
            else if (string.IsNullOrEmpty(trackerJob.LibraryId))
            {
                Log.Debug("Invalid libraryId");
            }
            else if (string.IsNullOrEmpty(trackerJob.Umid))
            {
                Log.Debug("Invalid umid");
            }
            else if (string.IsNullOrEmpty(trackerJob.DocumentId))
            {
                Log.Debug("Invalid documentId");
            }
            else
            {
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns true only when the last recorded status is 200 and the response JSON has a
        /// non-empty _id; any exception, including one from the NewTask delegate or serialization,
        /// yields false.
        /// </summary>
        public bool CreateTask(ITrackerJob trackerJob, string taskAssignee)
        {
            Log.TraceEnter();
            bool bSuccess = false;
            try
            {
                if (ValidateInputs(trackerJob, taskAssignee))
                {
                    string customerId = trackerJob.CustomerId;
                    string libraryId = trackerJob.LibraryId;
                    ITask newTask = Create.NewTask(trackerJob, taskAssignee);
                    if (newTask == null)
                    {
                        Log.Debug("Failed to create new ITask object");
                    }
                    else if (!newTask.IsValid())
                    {
                        Log.Debug("ITask object is not valid");
                    }
                    else
                    {
                        // With TrackerApiUrl "base", customer "c1" and library "l1" this gives
                        // "base/customers/c1/libraries/l1/tasks"; a trailing slash on the base URL
                        // is kept, giving a double slash.
                        string url = string.Format("{0}/customers/{1}/libraries/{2}/tasks", TrackerApiUrl, customerId, libraryId);
                        string strBody = JsonConvert.SerializeObject(newTask);
                        if (string.IsNullOrEmpty(strBody))
                        {
                            Log.Debug("Invalid requestBody");
                        }
                        else
                        {
                            Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(trackerJob?.CreateAt))
                            {
                                requestHeaders.Add(X_CREATE_AT_HEADER, trackerJob.CreateAt);
                            }
                            JObject jsonResult = ExecuteHttpPostRequest(url, strBody, requestHeaders);
                            // A null result or a missing _id gives false, and so does any status
                            // other than 200, such as 201, even when _id is present.
                            bSuccess = ((int)HttpStatusCode.OK == m_nLastErrorCode) && (!string.IsNullOrEmpty(jsonResult?[TASK_ID_TOKEN]?.ToString()));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bSuccess = false;
                WProdCloudLog.PublishException(ExceptionType.TRACE, e, e.ToString());
            }
            Log.TraceExit();
            return bSuccess;
        }

        /// <summary>
        /// Returns the parsed response object, or null when the URL or body is empty, no request
        /// could be created, a stream is null, the response body is empty, or an exception occurs.
        /// The status is stored only after a response is read or in the WebException handler.
        /// </summary>
        protected virtual JObject ExecuteHttpPostRequest(string strUrl, string requestBody, Dictionary<string, string> requestHeaders)
        {
            Log.TraceEnter();
            DateTime tNow = DateTime.Now;

            string strResult = "";
            JObject oResult = null;
            WebRequest request = null;

            try
            {
                if (!string.IsNullOrEmpty(strUrl) && !string.IsNullOrEmpty(requestBody))
                {
                    request = CreateWebRequest(strUrl);
                    if (null != request)
                    {
                        request.Method = "POST";
                        request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                        // The auth token header is added before the caller's extra headers.
                        request.Headers.Add(X_AUTH_TOKEN_HEADER, AuthToken);

                        Stream stream = null;
                        if (null != requestHeaders)
                        {
                            foreach (var header in requestHeaders)
                            {
                                request.Headers.Add(header.Key, header.Value);
                            }
                        }
                        byte[] bodyBuffer = Encoding.UTF8.GetBytes(requestBody);
                        // Length is the UTF-8 byte count, not the character count; for example "é"
                        // is one character but two bytes.
                        request.ContentLength = bodyBuffer.Length;
                        stream = request.GetRequestStream();
                        if (stream == null)
                        {
                            Log.TraceExit("Request stream is null");
                        }
                        else
                        {
                            stream.Write(bodyBuffer, 0, bodyBuffer.Length);
                            // The request stream is closed before GetResponse is called, so the
                            // whole body is written before the response is awaited.
                            stream.Close();

                            WebResponse response = request.GetResponse();
                            stream = response.GetResponseStream();
                            if (stream == null)
                            {
                                Log.TraceExit("Response stream is null");
                            }
                            else
                            {
                                using (StreamReader stReader = new StreamReader(stream))
                                {
                                    strResult = stReader.ReadToEnd();
                                }
                                // The status is stored before parsing. If JObject.Parse then
                                // throws, for example on a JSON array, the generic catch returns
                                // null while the status stays at 200, and CreateTask reports
                                // failure.
                                m_nLastErrorCode = (int)((HttpWebResponse)response).StatusCode;
                                response.Close();
                                oResult = (!string.IsNullOrEmpty(strResult)) ? JObject.Parse(strResult) : null;

                                Log.TraceExit(string.Format("url : {0}, inputJson : {1}, time : {2} ms", strUrl, requestBody, (DateTime.Now - tNow).TotalMilliseconds));
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                WProdCloudLog.PublishException(ExceptionType.TRACE, e, "Post request : url : " + strUrl + ", json : " + requestBody + ", response : " + strResult);

                LogResponseErrorMsg(e);

                // The status comes from the error response when one exists; failures without a
                // response, such as a connection that never completes, record 0.
                m_nLastErrorCode = ((null != e.Response) ? (int)((HttpWebResponse)e.Response).StatusCode : 0);

                // Aborts the request only after a 401 response.
                if (m_nLastErrorCode == 401 && null != request)
                {
                    request.Abort();
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.TRACE, e, "Post request : url : " + strUrl + ", json : " + requestBody + ", response : " + strResult);
            }
            Log.TraceExit();
            return oResult;
        }

        /// <summary>
        /// Returns null when the string is empty or cannot be parsed as a URI, because the inner
        /// catch discards the parse exception. Other creation errors are logged and also give null.
        /// </summary>
        protected virtual WebRequest CreateWebRequest(string requestString)
        {
            WebRequest request = null;
            try
            {
                Uri requestUri = null;

                if (!string.IsNullOrEmpty(requestString))
                {
                    try
                    {
                        requestUri = new Uri(requestString);
                    }
                    catch
                    {
                    }
                }

                if (null != requestUri)
                {
                    request = WebRequest.Create(requestUri);
                    request.Proxy = imWebRequest.GetSystemWebProxy();
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.TRACE, e, e.ToString());
            }
            return request;
        }

        /// <summary>
        /// Logs the error response body at Info level with its status code and returns true only
        /// when that happens. It returns false for a null exception, a missing response, a 401
        /// (whose body is never read) or a failure while reading.
        /// </summary>
        protected virtual bool LogResponseErrorMsg(WebException e)
        {
            if (e == null)
            {
                return false;
            }

            if (e.Response == null)
            {
                return false;
            }

            var httpStatusCode = ((HttpWebResponse)e.Response).StatusCode;

            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                return false;
            }

            try
            {
                Stream stream = e.Response.GetResponseStream();
                if (stream != null)
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        string responseStr = streamReader.ReadToEnd();

                        Log.Info(string.Format("({0}) : {1}", httpStatusCode, responseStr));
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.TRACE, ex, ex.ToString());
            }

            return false;
        }
    }
}
