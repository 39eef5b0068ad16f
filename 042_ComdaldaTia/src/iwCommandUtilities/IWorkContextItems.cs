/*
 * Wraps a named context-item collection so callers can read, add, replace and remove entries by
 * name. Typed reads fall back to a default when a name is absent. Either constructor fixes the
 * backing collection for the object's lifetime, and the static factory delegates can be reassigned
 * to supply other implementations. Add, Remove and Dump catch every exception, so the caller never
 * sees their errors. The session list and the offline-mode check read fixed keys through Item, and
 * RemoveSearchContextItems clears a fixed set of search-related keys one by one.
 */
using daldaTia.IWInterfaces;
using SolleNix.Extension.CoAuthor;
using System;
using System.Diagnostics;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkContextItems : IfIWorkContextItems
    {
        /// <summary>
        /// Replaceable factory whose default wraps a new, empty collection through the
        /// parameterless constructor.
        /// </summary>
        public static Func<IfIWorkContextItems> NewInstance { get; set; } = () => { return new IWorkContextItems(); };

        /// <summary>
        /// Replaceable factory that wraps an existing collection, so entries added or removed
        /// through the wrapper change that same collection.
        /// </summary>
        public static Func<IWContextItems, IfIWorkContextItems> CreateInstance { get; set; } =
            (o) => { return new IWorkContextItems(o); };

        private readonly IWContextItems _contexts;

        public IWorkContextItems()
        {
            _contexts = new global::daldaTia.iwObjects.WContextItems();
        }

        public IWorkContextItems(IWContextItems o)
        {
            _contexts = o;
        }

        public object Context
        {
            get { return _contexts; }
        }

        public void Add(string item, object obj)
        {
            try
            {
                _contexts.Add(item, obj);
            }
            catch { }
        }

        public void Dump()
        {
            try
            {
                // Writes one trace line per item as "name: value", with an empty value when the
                // object is null, then a total line. An exception stops the output part-way with
                // no message.
                foreach (IWContextItem item in _contexts)
                    Trace.WriteLine(string.Format("{0}: {1}", item.Name, item.Object?.ToString()));
                Trace.WriteLine(string.Format("Total {0} context items.", _contexts.Count));
            }
            catch { }
        }

        public IfIWorkSession[] GetSessions()
        {
            var sessions = new System.Collections.Generic.List<IfIWorkSession>();
            // Only the one entry under this key is considered, so the result holds zero or one
            // session. An entry of any other type gives an empty array.
            var singleton = Item("SelectedIManSession");
            if (singleton != null && singleton is IfIWorkSession)
                sessions.Add(singleton as IfIWorkSession);
            return sessions.ToArray();
        }

        public bool IsOffSiteMode()
        {
            bool offsite = false;
            // A missing entry gives 1, so absence counts as connected. Only 2 and 3 report
            // offsite. For example, a stored string "3" converts to 3 and returns true.
            int appModeValue = Item<int>("IManExt.AppMode", 1 /*CONNECTED*/);
            switch (appModeValue)
            {
                case 2 /*DISCONNECTED*/:
                case 3 /*WORKOFFLINE*/:
                    offsite = true;
                    break;
                default: break;
            }
            return offsite;
        }

        public object Item(string item)
        {
            return _contexts.ObjectByName(item);
        }

        public T Item<T>(string item)
        {
            return Item<T>(item, default(T));
        }

        public T Item<T>(string item, T defaultValue)
        {
            var value = Item(item);
            if (value == null)
                return defaultValue;
            // Convert.ChangeType converts rather than casts, so a stored "3" read as int gives 3.
            // A value that cannot convert throws FormatException or InvalidCastException, whereas
            // a missing entry returns the default.
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Remove(string item)
        {
            try
            {
                _contexts.RemoveByName(item);
            }
            catch { }
        }

        public void RemoveSearchContextItems()
        {
            Remove("IManExtSearch.SearchString");
            Remove("SDSearchCmd.ScopeObject");
            Remove("SerializedSearchParameters");
            Remove("SerializedFolderSearchParameters");
            Remove("CheckedOutDocuments");
            Remove("Worklist");
            Remove("IManStrings");
            Remove("IManExtSearch.WESClient");
            Remove("DaldaTia.ProfileList");
            Remove("SearchTerms");
        }

        public void Set(string item, object value)
        {
            // Removing first means an existing name is replaced rather than added a second time.
            // Because both calls swallow errors, a failing Add after a successful Remove leaves
            // the name absent.
            Remove(item);
            Add(item, value);
        }
    }
}
