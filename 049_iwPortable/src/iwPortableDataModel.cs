/*
 * Serves documents, workspaces and folders from the file system and the shared iwPortableCache as
 * JSON strings. Each public method first normalises the incoming id with StripLeadingBang and, for
 * path lookups, ReplaceForwardslash. It then fetches a list or a single item, pages lists with
 * ApplyPaging and serializes through one shared JsonSerializerSettings. Lists are wrapped as data
 * plus total_count, or as data.results plus total_count in the v2 format, with total_count being
 * the size before paging. GetInstance lazily builds one shared instance, and disposing it also
 * disposes the cache.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace iwPortable
{
    //used for desktop deep integration
    public class iwPortableDataModel : IPortableDataModel, IDisposable
    {
        #region variables & instance

        /// <summary>
        /// Taken from iwPortableCache.GetInstance in the constructor; every list query except
        /// clients goes through it.
        /// </summary>
        private iwPortableCache cache;
        /// <summary>
        /// Shared by every serialization in the class, so the date format and null handling set in
        /// the constructor apply to all JSON output.
        /// </summary>
        private JsonSerializerSettings _settings = new JsonSerializerSettings();
        protected bool _disposed = false;

        public iwPortableDataModel()
        {
            // Set the datetime serializer to be ISO8601 compliant (https://en.wikipedia.org/wiki/ISO_8601)
            _settings.DateFormatString = @"yyyy'-'MM'-'dd'T'HH':'mm':'ssK";
            // Null properties are omitted, so a wrapper whose data was never assigned (folder or
            // workspace not found) serializes without a data field.
            _settings.NullValueHandling = NullValueHandling.Ignore;
            cache = iwPortableCache.GetInstance();
        }

        private static iwPortableDataModel _instance;
        /// <summary>
        /// Creates the instance on first call and returns the same object afterwards until
        /// ResetInstance clears it.
        /// </summary>
        public static iwPortableDataModel GetInstance()
        {
            if (_instance == null)
                _instance = new iwPortableDataModel();
            return _instance;
        }

        //Used by iwCommandutilities test harness
        public static void ResetInstance()
        {
            // Only drops the reference; the previous instance is not disposed here, so the next
            // GetInstance builds a fresh one alongside it.
            _instance = null;
        }

        #endregion

        #region destructor and IDisposable

        /// <summary>
        /// Finalizer path: passes false so only the settings reference is cleared and the cache, a
        /// managed object, is left alone.
        /// </summary>
        ~iwPortableDataModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The managed cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _settings = null;
            if (!_disposed)
            {
                // Only an explicit Dispose touches the cache; the finalizer skips it because
                // referenced managed objects may already be finalized.
                if (disposing)
                {
                    if (cache != null)
                    {
                        cache.Dispose();
                        // Called after disposing so the cache's static accessor does not keep
                        // handing out the disposed object.
                        iwPortableCache.ResetCache();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Produces the v2 shape, with the list nested one level deeper as data.results.
        /// </summary>
        private string formatAsJSONDataResults<T>(List<T> wArray, int total_count = 0)
        {
            Log.TraceEnter();
            iwDataWrapper returnValue = new iwDataWrapper();
            iwResultsWrapper warray = new iwResultsWrapper();
            // A zero count, the default, means the caller passed no total, so the list's own
            // length is used; an empty list therefore reports 0.
            if (total_count == 0)
                total_count = wArray.Count;
            returnValue.data = warray;
            warray.results = wArray;
            returnValue.total_count = total_count;
            string sRetval = JsonConvert.SerializeObject(returnValue, _settings);
            Log.TraceExit();
            return sRetval;
        }

        /// <summary>
        /// Produces the older shape, with the list placed directly under data.
        /// </summary>
        private string formatAsJSONData<T>(List<T> wArray, int total_count = 0)
        {
            Log.TraceEnter();
            iwDataWrapper returnValue = new iwDataWrapper();
            if (total_count == 0)
                total_count = wArray.Count;
            returnValue.data = wArray;
            returnValue.total_count = total_count;
            string sRetval = JsonConvert.SerializeObject(returnValue, _settings);
            Log.TraceExit();
            return sRetval;
        }

        public string getRecentDocumentsAsJSONData(iwDocFilters filters, bool v2ResultsFormat = false)
        {
            Log.TraceEnter();
            var start = DateTime.Now;

            // Filtering happens in the cache; this method only pages and formats the result.
            var wArray = cache.getRecentDocumentsAsArray(filters);

            int total_count;
            wArray = ApplyPaging(wArray, filters.limit, filters.offset, out total_count);

            string sRetval = v2ResultsFormat ? formatAsJSONDataResults(wArray, total_count) : formatAsJSONData(wArray, total_count);

            Log.Debug("PortableDataModel.getRecentDocuments returning " + sRetval);

            DateTime end = DateTime.Now;
            TimeSpan duration = end - start;
            if (Log.IsDebugEnabled)
                Log.Debug("Recent documents json data returned in " + duration.Seconds.ToString() + " seconds");

            Log.TraceExit();
            return sRetval;
        }

        public string getRecentMattersAsJSONData(iwPaging paging, bool v2ResultsFormat = false)
        {
            Log.TraceEnter();
            // Always queries with a new, default iwWorkspaceFilters, so callers cannot narrow
            // recent matters here; searchWorkSpacesAsJSONData is the filtered variant.
            var wArray = cache.getRecentMattersAsArrayFiltered(new iwWorkspaceFilters());

            int total_count;
            wArray = ApplyPaging(wArray, paging.limit, paging.offset, out total_count);

            string sRetval = v2ResultsFormat ? formatAsJSONDataResults(wArray, total_count) : formatAsJSONData(wArray, total_count);
            Log.Debug("PortableDataModel.getRecentMattersAsJSONData returning " + sRetval);
            Log.TraceExit();
            return sRetval;
        }

        public string getRecentClientsAsJSONData()
        {
            //We don't currently do clients
            var searchText = string.Empty;
            // Always yields an empty list, so the JSON carries an empty data array with
            // total_count 0.
            var wArray = getRecentClientsAsArray(searchText);
            string sRetval = formatAsJSONData(wArray);
            Log.Debug("PortableDataModel.getRecentClients returning " + sRetval);
            return sRetval;
        }

        private List<iwPortableClient> getRecentClientsAsArray(string searchText)
        {
            var returnValue = new List<iwPortableClient>();

            //We don't currently do this

            return returnValue;

        }

        /// <summary>
        /// Returns the slice [offset, offset+limit) clipped to the list end, and reports the
        /// unpaged size through total_count.
        /// </summary>
        private List<T> ApplyPaging<T>(List<T> wArray, int filters_limit, int filters_offset, out int total_count)
        {
            Log.TraceEnter();
            total_count = wArray.Count;
            // An offset past the last index yields an empty page; an empty input list always lands
            // here because 0 > -1.
            if (filters_offset > (wArray.Count - 1))
                wArray = new List<T>();
            else if (wArray.Count > filters_limit || filters_offset > 0)
            {
                // Example with 10 items: offset 2 and limit 3 gives 5 < 10, so 3 items (indices 2
                // to 4); offset 8 and limit 5 gives 13 >= 10, so 10 - 8 = 2 items.
                var count = (((filters_offset + filters_limit) < wArray.Count) ? filters_limit : wArray.Count - filters_offset);
                wArray = wArray.GetRange(filters_offset, count);
            }
            Log.TraceExit();
            return wArray;
        }

        public string getWorkspaceContentsAsJSONData(string workspace_id, iwDocFilters filters, bool v2ResultsFormat = false)
        {
            Log.TraceEnter();
            int total_count;
            List<iwPortableDocument> wArray = null;
            // When documents are excluded, the cache is not queried and the result is an empty
            // list with total_count 0.
            if (filters.exclude_docs)
            {
                wArray = new List<iwPortableDocument>();
                total_count = 0;
            }
            else
            {
                // Only the prefix is stripped here; slash conversion is left to callers such as
                // searchDocumentsAsJSONData.
                workspace_id = StripLeadingBang(workspace_id);
                //If the workspace doesn't exist we return an empty array
                wArray = cache.getWorkspaceContentsAsArray(workspace_id, filters);
                wArray = ApplyPaging(wArray, filters.limit, filters.offset, out total_count);
            }

            string sRetval = v2ResultsFormat ? formatAsJSONDataResults(wArray, total_count) : formatAsJSONData(wArray, total_count);
            Log.Debug("PortableDataModel.getWorkspaceContents returning " + sRetval);
            Log.TraceExit();
            return sRetval;
        }

        /// <summary>
        /// Unlike getFolderAsJSONData, reports a missing directory as BadRequest with empty
        /// jsonData rather than serializing an empty wrapper.
        /// </summary>
        public HttpStatusCode TryGetFolderAsJSONData(string id, out string jsonData)
        {
            Log.TraceEnter();
            HttpStatusCode retval = HttpStatusCode.BadRequest;
            jsonData = string.Empty;
            id = StripLeadingBang(id);
            id = ReplaceForwardslash(id);
            iwDataFolderWrapper rval = new iwDataFolderWrapper();
            if (Directory.Exists(id))
            {
                iwPortableWorkspaceFolder wsFolder = new iwPortableWorkspaceFolder(new DirectoryInfo(id));
                rval.data = wsFolder;
                jsonData = JsonConvert.SerializeObject(rval, _settings);
                retval = HttpStatusCode.OK;
            }
            Log.TraceExit();
            return retval;
        }

        public string getFolderAsJSONData(string id)
        {
            Log.TraceEnter();
            id = StripLeadingBang(id);
            id = ReplaceForwardslash(id);
            iwDataFolderWrapper rval = new iwDataFolderWrapper();
            if (Directory.Exists(id))
            {
                iwPortableWorkspaceFolder wsFolder = new iwPortableWorkspaceFolder(new DirectoryInfo(id));
                rval.data = wsFolder;
            }
            Log.TraceExit();
            return JsonConvert.SerializeObject(rval, _settings);
        }


        private string StripLeadingBang(string value)
        {
            // The prefix match ignores case, so "Offline!C:\docs" becomes "C:\docs".
            if (value.ToLower().StartsWith("offline!"))
                value = value.Substring("offline!".Length);
            return value;
        }

        private string ReplaceForwardslash(string value)
        {
            // Leaves URLs unchanged, along with values that have no '/' or are null (the
            // null-conditional makes the comparison false), so only slash paths are rewritten.
            if (UrlUtil.IsValidURL(value) || !(value?.IndexOf('/') >= 0))
            {
                return value;
            }
            // On Windows "C:/a/b" becomes "C:\a\b", so the Directory.Exists and File.Exists checks
            // that follow can succeed.
            return value.Replace('/', Path.DirectorySeparatorChar);
        }

        public string getWorkspaceAsJSONData(string workspace_id)
        {
            Log.TraceEnter();
            workspace_id = StripLeadingBang(workspace_id);
            workspace_id = ReplaceForwardslash(workspace_id);
            var rval = new iwDataWorkspaceWrapper();
            if (Directory.Exists(workspace_id))
            {
                // Builds the workspace directly from the directory rather than from the cache; a
                // missing directory yields a wrapper with no data.
                iwPortableWorkspace wsFolder = new iwPortableWorkspace(new DirectoryInfo(workspace_id), null);
                rval.data = wsFolder;
            }
            Log.TraceExit();
            return JsonConvert.SerializeObject(rval, _settings);
        }

        private iwPortableDocument getIWPortableDocumentFromPath(string doc_id)
        {
            Log.TraceEnter();
            iwPortableDocument retval = null;
            // Returns null for a missing file; otherwise the document is built with the file's
            // parent directory as its workspace.
            if (File.Exists(doc_id))
            {
                FileInfo d = new FileInfo(doc_id);
                DirectoryInfo w = d.Directory;
                Utils.getIWPortableDocument(doc_id, w, out retval);
            }
            Log.TraceExit();
            return retval;
        }

        public string getVersionsAsJSONData(string doc_id)
        {
            Log.TraceEnter();
            var rtVal = string.Empty;
            doc_id = StripLeadingBang(doc_id);
            doc_id = ReplaceForwardslash(doc_id);
            // Versions are not tracked separately: the list holds only the document itself, and a
            // missing file yields an empty string rather than JSON.
            var doc = getIWPortableDocumentFromPath(doc_id);
            if (doc != null)
            {
                var versions = new List<iwPortableDocument>();
                versions.Add(doc);
                rtVal = formatAsJSONData(versions);
            }

            Log.TraceExit();
            return rtVal;
        }

        public string getDocumentAsJSONData(string doc_id)
        {
            Log.TraceEnter();
            // Stays empty when the file is not found, so callers get an empty string instead of a
            // JSON object.
            var rtVal = string.Empty;
            doc_id = StripLeadingBang(doc_id);
            doc_id = ReplaceForwardslash(doc_id);
            var doc = getIWPortableDocumentFromPath(doc_id);
            if (doc != null)
            {
                rtVal = JsonConvert.SerializeObject(new iwDataDocumentWrapper(doc), _settings);
            }

            Log.TraceExit();
            return rtVal;
        }

        public string searchDocumentsAsJSONData(string workspace_id, iwDocFilters filters, bool v2ResultsFormat = false)
        {
            Log.TraceEnter();

            workspace_id = StripLeadingBang(workspace_id);
            workspace_id = ReplaceForwardslash(workspace_id);

            string sRetval;

            //v5.x.x apps will put the workspace_id into the URL and then call searchDocuments instead of getSearchDocuments - deal with that here
            if (Directory.Exists(workspace_id))
                sRetval = getWorkspaceContentsAsJSONData(workspace_id, filters, v2ResultsFormat);
            else
            {
                var wArray = cache.searchDocuments(filters);

                int total_count;
                wArray = ApplyPaging(wArray, filters.limit, filters.offset, out total_count);

                sRetval = v2ResultsFormat ? formatAsJSONDataResults(wArray, total_count) : formatAsJSONData(wArray, total_count);
            }
            Log.TraceExit();
            return sRetval;
        }

        public string searchWorkSpacesAsJSONData(iwWorkspaceFilters wsParams, iwPaging paging)
        {
            Log.TraceEnter();
            var wArray = cache.getRecentMattersAsArrayFiltered(wsParams);

            int total_count;
            wArray = ApplyPaging(wArray, paging.limit, paging.offset, out total_count);

            // Always uses the v2 data.results shape; this method has no flag to choose the older
            // format.
            string sRetval = formatAsJSONDataResults(wArray, total_count);
            Log.Debug("PortableDataModel.searchWorkSpacesAsJSONData2 returning " + sRetval);
            Log.TraceExit();
            return sRetval;
        }
    }
}
