/*
 * Keeps an on-disk cache of web client resources under the WebCache folder so they can be read
 * back later through GetCachedData. CacheFiles drives one sync: signed zip packages are refreshed
 * by comparing HTTP Last-Modified dates and are staged through a ".download" temp file, while JSON
 * data files and one REST result are refreshed once they are older than 12 hours. The current-user
 * registry holds each package's last refresh time and the host of the last synced server.
 * GetCachedData and IsCachedFile build names from that stored host, so they find only files
 * written by a sync against the same server. CacheFiles logs failures instead of throwing them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Web.Script.Serialization;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.IO.Packaging;
using System.Security.Cryptography.X509Certificates;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace iwZipHttpServer
{
    public static class CacheManager
    {
        /// <summary>
        /// Trimmed from base URLs and offline paths, so both separator styles are handled.
        /// </summary>
        private static readonly char[] slashes = new char[] { '/', '\\' };
        /// <summary>
        /// Default data paths cached on every sync; "{locale}" is replaced with the current UI
        /// culture name in CacheDataFile.
        /// </summary>
        private static readonly string[] dataToDownload = new string[] { "work/web/startup/init-data", "work/web/startup/strings?locale={locale}", "work/web/startup/session-info" };
        /// <summary>
        /// Format arguments are the customer ID and the library name; CacheRESTCalls passes
        /// "default" as the library.
        /// </summary>
        private static readonly string GET_VISIBLE_FIELDS = "work/api/v2/customers/{0}/libraries/{1}/forms/visible-fields?form_type=edit_document";
        private static readonly string webCacheDir = Path.Combine(daldaTia.Utilities.SysWorkFolder.Root, "WebCache");

        private const string PATH_DELIMITER = "/";
        /// <summary>
        /// Holds one value per package file name, each the culture-formatted time of its last
        /// successful refresh.
        /// </summary>
        private const string rootKey = @"Software\daldaTia\Work\10.0\Client\Office\WebCache\LastFileSynchTime";
        /// <summary>
        /// Holds "LastServerSynched", the lowercased host that the cached JSON names are suffixed
        /// with.
        /// </summary>
        private const string webCacheKey = @"Software\daldaTia\Work\10.0\Client\Office\WebCache";

        /// <summary>
        /// Runs a full sync in order: packages, data files, the REST call, and then the synced host
        /// is recorded. Recording the host last means readers keep using the previous host's files
        /// until this sync has finished. Any exception, such as a null token or an unparsable
        /// RestHostUrl, ends the sync and is published rather than rethrown.
        /// </summary>
        public static void CacheFiles(IiClientV2 client)
        {
            try
            {
                string basepath = client.RestHostUrl;
                string token = client.Token as string;

                Log.Debug(string.Format("CacheFiles: start, {0}", basepath));

                // The token may arrive as a JSON-quoted string; the surrounding quotes are
                // stripped before it is sent as the X-Auth-Token header.
                token = token.TrimEnd('"').TrimStart('"');

                // For files to download, download only if new version available
                foreach (string file in FilesToDownload.GetFilenamesToDownload())
                {
                    CacheFile(basepath, file, token);
                }

                // for data files, download if not available or too old
                foreach (string file in GetOfflineUris(basepath, token))
                {
                    CacheDataFile(basepath, file, token);
                }

                CacheRESTCalls(client, basepath);

                SetLastServerSynched(GetServerFromBasePath(basepath));

                Log.Debug("CacheFiles: end");
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Level_2, ex, "CacheFiles");
            }
        }

        /// <summary>
        /// Caches the edit-document visible-fields layout for the default library, unless a copy
        /// under 12 hours old exists. The result is written only when the client reports success,
        /// so a failed call leaves any older file in place.
        /// </summary>
        private static void CacheRESTCalls(IiClientV2 client, string basePath)
        {
            // form layout
            string filename = GetLocalFileName(string.Format(GET_VISIBLE_FIELDS, client.CustomerID, "default"), basePath);
            if (!IsFileCached(filename))
            {
                string result = string.Empty;
                if (client.GetVisibleFields(out result) == (int)ECWS2.TECError.EC_Success)
                {
                    File.WriteAllText(filename, result);
                }
            }
        }
        
        /// <summary>
        /// Merges the default data paths with those the server lists. Exact duplicates and the two
        /// locale-specific string paths are left out, because only one locale's copy can be stored
        /// under a given name.
        /// </summary>
        private static string[] GetOfflineUris(string basePath, string token)
        {
            // startup/strings and daldatia/strings are locale-specific.  Can only cache one version.
            List<string> offlineFilesToDownload = new List<string>(dataToDownload);

            List<string> serverOfflineUris = GetOfflineUrisFromServer(basePath, token);
            List<string> skip = new List<string>(new string[] { "daldatia/strings", "startup/strings" });

            foreach (string url in serverOfflineUris)
            {
                if (!skip.Contains(url) && !offlineFilesToDownload.Contains(url))
                {
                    offlineFilesToDownload.Add(url);
                }
            }

            return offlineFilesToDownload.ToArray();
        }

        /// <summary>
        /// Reads the server's offline URL list, expected as a JSON object whose "data" member is an
        /// array. Each entry has its leading slashes removed, so "/a/b" becomes "a/b". On any
        /// failure the error is logged and the entries collected so far, possibly none, are
        /// returned.
        /// </summary>
        private static List<string> GetOfflineUrisFromServer(string basepath, string token)
        {
            List<string> urlArray = new List<string>() { };

            string offlineUrlsLink = basepath.TrimEnd(slashes) + "/daldatia/offline-urls";

            WebClient wc = new WebClient() { Proxy = imWebRequest.GetSystemWebProxy() };
            wc.Headers.Add("X-Auth-Token", token);

            try
            {
                byte[] bytes = wc.DownloadData(offlineUrlsLink);
                string response = Encoding.Default.GetString(bytes);
                JavaScriptSerializer js = new JavaScriptSerializer();

                Dictionary<string, object> offlineObject = (Dictionary<string, object>)js.DeserializeObject(response);
                object[] data = (object[])offlineObject["data"];

                foreach (object p in data)
                {
                    urlArray.Add(p.ToString().TrimStart(slashes));
                }
            }
            catch (Exception e)
            {
                Log.Error("GetOfflineUrls error:", e);
            }
            finally
            {
                TryDispose(wc);
            }

            return urlArray;
        }

        /// <summary>
        /// Get cached data file.
        /// </summary>
        /// <param name="filename">Uses forward slashes.  Required.  Example: startup/init-data</param>
        /// <returns>returns cached data file</returns> 
        public static Stream GetCachedData(string filename)
        {
            Log.TraceEnter();
            Stream fileStream = null;
            string lastServer = GetLastServerSynched();
            string cacheFilePath = Path.Combine(webCacheDir, RemoveInvalidFilePathChars(filename) + "." + lastServer + ".json");
            if (IsPathInCacheDir(cacheFilePath) && File.Exists(cacheFilePath))
            {
                fileStream = new FileStream(cacheFilePath, FileMode.Open);
            }
            Log.TraceExit();
            return fileStream;
        }

        public static bool IsCachedFile(string filename)
        {
            // A missing registry value already yields an empty string, and the null guard also
            // covers a null result.
            string lastServer = GetLastServerSynched() ?? String.Empty;
            string cacheFilePath = Path.Combine(webCacheDir, RemoveInvalidFilePathChars(filename) + "." + lastServer + ".json");
            return IsPathInCacheDir(cacheFilePath) && File.Exists(cacheFilePath);
        }

        /// <summary>
        /// Resolves the full path and requires it to start with the cache folder plus a separator.
        /// The separator keeps a sibling folder such as "WebCacheX" from matching. Paths that
        /// GetFullPath rejects count as outside.
        /// </summary>
        private static bool IsPathInCacheDir(string path)
        {
            try
            {
                string baseDir = Path.GetFullPath(webCacheDir).TrimEnd(slashes) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true without a request when the local file is missing. Otherwise it sends a HEAD
        /// request and returns true only for status 200 with a Last-Modified later than the local
        /// write time. Request errors are logged and give false, so the existing copy is kept.
        /// </summary>
        private static bool IsRemoteFileNewer(string uri, string localFilePath, string token, out DateTime remoteFileDateTime)
        {
            bool ret = false;
            remoteFileDateTime = DateTime.Now;
            WebResponse response = null;
            HttpWebResponse hwr = null;

            if (!File.Exists(localFilePath))
            {
                ret = true;
            }
            else
            {
                try
                {
                    FileInfo localFile = new FileInfo(localFilePath);

                    WebRequest request = WebRequest.Create(uri);
                    request.Method = "HEAD";
                    request.Headers.Add("X-Auth-Token", token);
                    request.Proxy = imWebRequest.GetSystemWebProxy();
                    response = request.GetResponse();
                    hwr = (HttpWebResponse)response;
                    remoteFileDateTime = hwr.LastModified;
                    ret = HttpStatusCode.OK == hwr.StatusCode && DateTime.Compare(hwr.LastModified, localFile.LastWriteTime) > 0;
                }
                catch (Exception e)
                {
                    Log.Error("HEAD file check error", e);
                }
                finally
                {
                    TryDispose(response);
                    TryDispose(hwr);
                }
            }
            return ret;
        }

        /// <summary>
        /// Disposes through IDisposable when the object is not null, and publishes any exception
        /// from Dispose instead of throwing it.
        /// </summary>
        private static void TryDispose(object obj)
        {
            try
            {
                if (obj != null)
                {
                    ((IDisposable)obj).Dispose();
                    obj = null;
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Level_2, e, "baseResponseHandler::TryDispose");
            }
        }

        /// <summary>
        /// Replaces any earlier temp file with a fresh download. The file's write time is then set
        /// to the server's Last-Modified, so later newer-than comparisons measure server dates
        /// rather than download time. A 404 is logged at debug level and other web errors are
        /// logged. Only a non-web exception sets errorFlag.
        /// </summary>
        private static void DownloadFileToTemp(string uri, string tempFile, string token, out bool errorFlag)
        {
            errorFlag = false;
            FileUtils.EnsureDirectoryExists(webCacheDir);
            if (File.Exists(tempFile))
            {
                FileUtils.TryFileDelete(tempFile);
            }

            WebClient wc = new WebClient() { Proxy = imWebRequest.GetSystemWebProxy() };
            wc.Headers.Add("X-Auth-Token", token);

            try
            {
                wc.DownloadFile(uri, tempFile);
                var serverFileDate = DateTime.Parse(wc.ResponseHeaders.Get("Last-Modified"));
                File.SetLastWriteTime(tempFile, serverFileDate);
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                HttpStatusCode? statusCode = response?.StatusCode;
                if (statusCode != null && statusCode == HttpStatusCode.NotFound)
                {
                    Log.Debug("download path not exist on server - " + uri);
                }
                else
                {
                    Log.Error("Download file error:", ex);
                }
            }
            catch (Exception e)
            {
                Log.Error("Download file error:", e);
                errorFlag = true;
            }
            finally
            {
                TryDispose(wc);
            }
        }

        private static void TryCopyTempToCacheIfNewer(string tempFile, string cacheFile, out bool errorFlag)
        {
            // A temp file that exists but fails the signature check is deleted here; a missing
            // temp file passes.
            errorFlag = !CheckDigitalSignature(tempFile);

            // go ahead and try to copy temp to cache regardless (might not have permission to write to cache before)
            if (!errorFlag && FileUtils.IsSourceFileNewer(tempFile, cacheFile))
            {
                errorFlag = !FileUtils.TryFileMove(tempFile, cacheFile);
            }
        }

        /// <summary>
        /// Handles one package, named by the last segment of its URL. Nothing runs while the cached
        /// copy exists and its registry refresh time is under 12 hours old. The refresh time is
        /// rewritten only when the recovery, download and move steps all report no error. A failed
        /// run is therefore retried on the next sync.
        /// </summary>
        private static void CacheFile(string basePath, string url, string token)
        {
            string filename = Path.GetFileName(url);
            string cacheFile = Path.Combine(webCacheDir, filename);

            if (!File.Exists(cacheFile) || NeedToCheckFile(filename))
            {
                try
                {
                    bool downloadFlagError = false;
                    bool copyTempToCacheFlagError = false;
                    string tempFile = Path.Combine(webCacheDir, filename + ".download");
                    // try to recover from error that happened to cacheFile
                    TryCopyTempToCacheIfNewer(tempFile, cacheFile, out bool tryCopyFlagError);

                    // check which one is newer between cachefile and downloadfile
                    string localFile = FileUtils.IsSourceFileNewer(tempFile, cacheFile) ? tempFile : cacheFile;
                    string uri = basePath.TrimEnd(slashes) + "/" + url;
                    if (IsRemoteFileNewer(uri, localFile, token, out DateTime remoteFileDateTime))
                    {
                        DownloadFileToTemp(uri, tempFile, token, out downloadFlagError);
                        TryCopyTempToCacheIfNewer(tempFile, cacheFile, out copyTempToCacheFlagError);
                    }

                    if (!tryCopyFlagError && !downloadFlagError && !copyTempToCacheFlagError)
                    {
                        // After attempts at updated cache file, save new lastsynctime
                        SetLastRefreshDateTime(filename);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("CacheFile Error", e);
                }
            }
        }

        private static string GetServerFromBasePath(string basePath)
        {
            Uri uri = new Uri(basePath);
            return uri.Host.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// True only when the file exists and was last written under 12 hours ago; at 12 hours or
        /// more it counts as stale.
        /// </summary>
        private static bool IsFileCached(string file)
        {
            Log.TraceEnter();
            bool isCached = false;

            if (File.Exists(file))
            {
                FileInfo localFile = new FileInfo(file);
                isCached = (DateTime.Now - localFile.LastWriteTime).TotalHours < 12;
            }

            Log.TraceExit();
            return isCached;
        }

        /// <summary>
        /// Flattens a request path into a single file name: "a/b?c" becomes "a.b_c".
        /// </summary>
        private static string RemoveInvalidFilePathChars(string filename)
        {
            return filename.Replace("/", ".").Replace("?", "_");
        }

        /// <summary>
        /// Downloads one data path when its local copy is missing or at least 12 hours old, and
        /// writes the bytes over that copy. With culture "en-US",
        /// "work/web/startup/strings?locale={locale}" is fetched with that query. It is stored as
        /// "work.web.startup.strings.&lt;host&gt;.json" because the query is dropped from the name.
        /// Failures are logged and leave any old file in place.
        /// </summary>
        private static void CacheDataFile(string basePath, string file, string token)
        {
            FileUtils.EnsureDirectoryExists(webCacheDir);

            file = file.Replace("{locale}", System.Globalization.CultureInfo.CurrentUICulture.Name);

            string filename = GetLocalFileName(file, basePath);

            if (!IsFileCached(filename))
            {
                try
                {
                    Uri uri = new Uri(basePath.TrimEnd('/') + "/" + file);

                    using (WebClient wc = new WebClient())
                    {
                        wc.Proxy = imWebRequest.GetSystemWebProxy();
                        wc.Headers.Add("X-Auth-Token", token);
                        byte[] data = wc.DownloadData(uri);
                        File.WriteAllBytes(filename, data);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("CacheDataFile Error: " + file, e);
                }
            }
        }

        /// <summary>
        /// Builds the cache path for a request without its query string and suffixed with the
        /// server host. Copies of the same data from different servers therefore do not overwrite
        /// each other.
        /// </summary>
        private static string GetLocalFileName(string request, string basePath)
        {
            // remove query params as we don't want to cache duplicates for the same requested data w/ different callback numbers
            string requestWOutQueryParams = TruncateQueryParams(request);
            return Path.Combine(webCacheDir, RemoveInvalidFilePathChars(requestWOutQueryParams) + "." + GetServerFromBasePath(basePath) + ".json");
        }

        /// <summary>
        /// Keeps the text before the first "?"; a request without one is returned unchanged.
        /// </summary>
        private static string TruncateQueryParams(string request)
        {
            string truncated = request;
            if (request.Contains("?"))
            {
                truncated = request.Split('?')[0];
            }
            return truncated;
        }

        /// <summary>
        /// Defaults to true, so a missing key, a missing value, or a parse or read error all lead
        /// to a check. It is false only when the stored time is within the last 12 hours. The value
        /// is parsed with the current culture, matching how SetLastRefreshDateTime wrote it.
        /// </summary>
        private static bool NeedToCheckFile(string filename)
        {
            bool retValue = true;
            Object value;
            RegistryKey root = null;

            try
            {
                root = Registry.CurrentUser.OpenSubKey(rootKey, true);

                if (root != null)
                {
                    value = root.GetValue(filename);
                    if (value != null)
                    {
                        DateTime lastAccessed = DateTime.Parse(value.ToString(), System.Threading.Thread.CurrentThread.CurrentCulture);
                        retValue = (DateTime.Now - lastAccessed).TotalHours > 12;
                    }
                }

            }
            catch (Exception e)
            {
                Log.Error("Register read error: " + rootKey + @"\" + filename, e);
            }
            finally
            {
                TryDispose(root);
            }
            return retValue;
        }

        /// <summary>
        /// Returns the value as a string, or an empty string when the key or value is absent or the
        /// read fails.
        /// </summary>
        private static string GetRegistryKey(string rootKeyName, string valueName)
        {
            string value = string.Empty;
            Object objValue;
            RegistryKey root = null;

            try
            {
                root = Registry.CurrentUser.OpenSubKey(rootKeyName, true);

                if (root != null)
                {
                    objValue = root.GetValue(valueName);
                    if (objValue != null)
                    {
                        value = objValue.ToString();
                    }
                }

            }
            catch (Exception e)
            {
                Log.Error("Register read error: " + rootKeyName + @"\" + valueName, e);
            }
            finally
            {
                TryDispose(root);
            }
            return value;
        }

        /// <summary>
        /// Creates the key under the current user if it does not exist yet. Write failures are
        /// logged and not rethrown.
        /// </summary>
        private static void SetRegistryKey(string rootKeyName, string valueName, string value)
        {
            RegistryKey root = null;

            try
            {
                root = Registry.CurrentUser.OpenSubKey(rootKeyName, true);
                if (root == null)
                {
                    root = Registry.CurrentUser.CreateSubKey(rootKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (root != null)
                {
                    root.SetValue(valueName, value);
                }

            }
            catch (Exception e)
            {
                Log.Error("Registry write error: " + rootKeyName + @"\" + valueName, e);
            }
            finally
            {
                TryDispose(root);
            }
        }

        private static void SetLastRefreshDateTime(string filename)
        {
            SetRegistryKey(rootKey, filename, DateTime.Now.ToString(Thread.CurrentThread.CurrentCulture));
        }

        private static void SetLastServerSynched(string basePath)
        {
            SetRegistryKey(webCacheKey, "LastServerSynched", basePath);
        }

        private static string GetLastServerSynched()
        {
            return GetRegistryKey(webCacheKey, "LastServerSynched");
        }

        /// <summary>
        /// Returns false only for an existing file that fails the signature test, and that file is
        /// deleted. A missing file returns true.
        /// </summary>
        private static bool CheckDigitalSignature(string localFile)
        {
            bool isLocalFileSigned = true;

            // Check for remote file already downloaded, verify digital signature
            if (File.Exists(localFile) && !IsFileDigitallySigned(localFile))
            {
                Log.Error("Detected Downloaded Zip File Missing Digital Signature - Deleting");
                FileUtils.TryFileDelete(localFile);
                isLocalFileSigned = false;
            }

            return isLocalFileSigned;
        }

        /// <summary>
        /// Opens the file read-only as an Open Packaging Conventions package. It returns true only
        /// when three conditions hold: the package is signed, every signature verifies with result
        /// Success, and the first signer's certificate passes X509Certificate2.Verify. That
        /// certificate's subject must also match the expected CN and O names. Unsigned packages,
        /// non-package files and any exception give false.
        /// </summary>
        public static bool IsFileDigitallySigned(string localFile)
        {
            Log.TraceEnter();
            bool isDigitallySigned = false;

            try
            {
                using (Package package = Package.Open(localFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    PackageDigitalSignatureManager dsm = new PackageDigitalSignatureManager(package);
                    if (dsm.IsSigned)
                    {
                        VerifyResult verifyResult = dsm.VerifySignatures(false);
                        // Only the first signature's signer is checked for certificate chain and
                        // subject.
                        PackageDigitalSignature signature = dsm.Signatures[0];
                        bool isTrusted = ((X509Certificate2)signature.Signer).Verify();

                        Log.Debug("Zip Signed by: " + signature.Signer.Subject);
                        Log.Debug("Issued by: " + signature.Signer.Issuer);
                        Log.Debug("Verification: " + verifyResult.ToString());
                        Log.Debug("Trusted Signature: " + isTrusted.ToString());

                        // validate subject / issuer
                        bool isSubjectValid = Regex.IsMatch(signature.Signer.Subject, @"(CN=daldaTia LLC).*(O=daldaTia LLC)");

                        isDigitallySigned = isTrusted && isSubjectValid && "Success" == verifyResult.ToString();
                        Log.Debug("isDigitallySigned:" + isDigitallySigned);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("No digital signature found on downloaded file", ex);
            }

            Log.TraceExit();
            return isDigitallySigned;
        }
    }

    /// <summary>
    /// Exposes the static cache lookups through the ICacheManager interface for code that needs an
    /// instance.
    /// </summary>
    public class CacheManagerInstance : ICacheManager
    {
        public Stream GetCachedData(string filename)
        {
            return CacheManager.GetCachedData(filename);
        }

        public bool IsCachedFile(string filename)
        {
            return CacheManager.IsCachedFile(filename);
        }
    }

}
