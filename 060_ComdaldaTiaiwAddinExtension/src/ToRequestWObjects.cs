using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// A list fetched for the backstage view, with the time it was fetched.
    /// </summary>
    public interface IWRequestResult : IWObjects
    {
        DateTime UpdatedTime { get; }
    }

    internal class WRequestResult : WObjects, IWRequestResult
    {
        public DateTime UpdatedTime { get; set; }
    }

    /// <summary>
    /// Background loader of the backstage view's lists: queued requests (recent documents, recent
    /// workspaces, my favorites, my workspaces) are fetched from the preferred server by
    /// MonitorRequestObjects, and their results are kept per object type, filter and online mode.
    /// </summary>
    internal class ToRequestWObjects : IDisposable
    {
        private const int NUMBEROFDAYS = 30;
        private const int MAXNUMBEROFITEMS = 40;

        private class Request
        {
            internal IWEnumBrowseObjectType Type;
            internal List<string> Filters;
            internal bool Online;
        }

        private readonly BlockingCollection<Request> _requests = new BlockingCollection<Request>();
        private readonly ConcurrentDictionary<string, WRequestResult> _cache = new ConcurrentDictionary<string, WRequestResult>();

        private static string TypeKey(IWEnumBrowseObjectType type, bool online)
        {
            return (int)type + "|" + online;
        }

        private static string Key(IWEnumBrowseObjectType type, List<string> filters, bool online)
        {
            return TypeKey(type, online) + "|" + (filters == null ? "" : string.Join(",", filters));
        }

        internal bool TryAddRequest(IWEnumBrowseObjectType type, List<string> filters, bool online)
        {
            if (_requests.IsAddingCompleted)
                return false;
            // A copy: the caller's filter list is shared and may change while the request waits.
            return _requests.TryAdd(new Request { Type = type, Filters = filters == null ? null : new List<string>(filters), Online = online });
        }

        /// <summary>
        /// Runs the queued requests one by one until CompleteAdding is called.
        /// </summary>
        internal void MonitorRequestObjects()
        {
            foreach (Request request in _requests.GetConsumingEnumerable())
            {
                try
                {
                    IWObjects objects = Fetch(WServerMgr.Instance.PreferredServer, request);
                    if (objects == null)
                        continue;
                    var result = new WRequestResult { UpdatedTime = DateTime.Now };
                    result.AppendWObjects(objects);
                    _cache[Key(request.Type, request.Filters, request.Online)] = result;
                    _cache[TypeKey(request.Type, request.Online)] = result;
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.AddIn, e, "MonitorRequestObjects");
                }
            }
        }

        private static IWObjects Fetch(IWDaldaTiaServer server, Request request)
        {
            // Offline lists live on this machine: the view reads them itself.
            return request.Online ? global::daldaTia.iwCommands.WRequestOnlineObjectsCmd.FetchList(server, request.Type, request.Filters, NUMBEROFDAYS, MAXNUMBEROFITEMS, 0) : null;
        }

        internal IWRequestResult GetRequestResult(IWEnumBrowseObjectType type, List<string> filters, bool online)
        {
            WRequestResult result;
            return _cache.TryGetValue(Key(type, filters, online), out result) ? result : null;
        }

        /// <summary>
        /// When the list of that type was last fetched; DateTime.MinValue if never.
        /// </summary>
        internal DateTime GetLastUpdatdTime(IWEnumBrowseObjectType type, bool online)
        {
            WRequestResult result;
            return _cache.TryGetValue(TypeKey(type, online), out result) ? result.UpdatedTime : DateTime.MinValue;
        }

        internal void TryRemoveCache(IWEnumBrowseObjectType type, bool online)
        {
            string prefix = TypeKey(type, online);
            WRequestResult removed;
            foreach (string key in _cache.Keys)
            {
                if (key == prefix || key.StartsWith(prefix + "|"))
                    _cache.TryRemove(key, out removed);
            }
        }

        internal void ClearCache()
        {
            _cache.Clear();
        }

        internal void CompleteAdding()
        {
            _requests.CompleteAdding();
        }

        public void Dispose()
        {
            _requests.Dispose();
        }
    }
}
