/*
 * Keeps a map from lower-cased link source names to items that record a snapshot of the source
 * document and whether the link follows the latest version. The map is serialized to and from JSON
 * using the keys items, source_full_name, source_snapshot and link_to_latest_version. Parse
 * rebuilds a map from JSON and keeps only valid items. Each public method takes _lock and calls a
 * matching Internal method that adds, updates, removes, or fills an IWOleLink from the map. Each
 * add, update or removal clears Saved, while a freshly parsed map starts with Saved true.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace daldaTia.iwObjects
{
    public class WOleLinkMap : IWOleLinkMap
    {
        public const string PUBLISHED_CUSTOM_PROPERTY_NAME = "daldaTiaOleLinkMap";

        /// <summary>
        /// Root object of the JSON form: a single array under "items".
        /// </summary>
        [DataContract]
        public class WOleLinkMapData
        {
            [DataMember(Name = "items")]
            public WOleLinkMapItem[] Items { get; set; }
        }

        [DataContract]
        public class WOleLinkMapItem
        {
            [DataMember(Name = "source_full_name")]
            public string SourceFullName { get; set; }

            [DataMember(Name = "source_snapshot")]
            public WOleLinkSourceSnapshot SourceSnapshot { get; set; }

            /// <summary>
            /// Initialized to true; AddOrUpdate and Update overwrite it through GetBooleanValue.
            /// </summary>
            [DataMember(Name = "link_to_latest_version")]
            public bool LinkToLatestVersion { get; set; } = true;

            /// <summary>
            /// Through AddOrUpdate, throws ArgumentNullException for an empty name or a null
            /// document.
            /// </summary>
            public WOleLinkMapItem(string sourceFullName, IWDocument wdocSource, bool? linkToLatest)
            {
                AddOrUpdate(sourceFullName, wdocSource, linkToLatest);
            }

            /// <summary>
            /// Keeps the existing snapshot object and refreshes it from the document, so links that
            /// FillupLink pointed at that snapshot see the new data.
            /// </summary>
            public void AddOrUpdate(string sourceFullName, IWDocument wdocSource, bool? linkToLatest)
            {
                if (string.IsNullOrEmpty(sourceFullName))
                {
                    throw new ArgumentNullException("sourceFullName");
                }

                if (wdocSource == null)
                {
                    throw new ArgumentNullException("wdocSource");
                }

                this.SourceFullName = sourceFullName;
                if (SourceSnapshot == null)
                {
                    SourceSnapshot = new WOleLinkSourceSnapshot(wdocSource);
                }
                else
                {
                    SourceSnapshot.Update(wdocSource);
                }
                this.LinkToLatestVersion = GetBooleanValue(linkToLatest);
            }

            /// <summary>
            /// Checks the name, but only LinkToLatestVersion changes; SourceFullName and the
            /// snapshot stay as they were.
            /// </summary>
            public void Update(string sourceFullName, bool? linkToLatest)
            {
                if (string.IsNullOrEmpty(sourceFullName))
                {
                    throw new ArgumentNullException("sourceFullName");
                }

                this.LinkToLatestVersion = GetBooleanValue(linkToLatest);
            }

            /// <summary>
            /// Null and true both give true; only an explicit false gives false.
            /// </summary>
            private bool GetBooleanValue(bool? input)
            {
                return input == null || input == true;
            }

            /// <summary>
            /// Requires a source name and a snapshot with a non-empty DocId. Parse and
            /// InternalAddOrUpdateLink leave out items that fail this.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    if (string.IsNullOrEmpty(SourceFullName))
                    {
                        return false;
                    }

                    if (string.IsNullOrEmpty(SourceSnapshot?.DocId))
                    {
                        return false;
                    }
                    return true;

                }
            }

            /// <summary>
            /// Calls InvalidateDateModified on the snapshot and does nothing when there is no
            /// snapshot; converted links get this call.
            /// </summary>
            public void MarkForUpdate()
            {
                this.SourceSnapshot?.InvalidateDateModified();
            }
        }

        #region Constructors and parsers 

        /// <summary>
        /// Never returns null: input that yields no items gives an empty map. Entries are keyed by
        /// the lower-cased SourceFullName. If two items differ only in case, Dictionary.Add throws
        /// on the second; the catch logs it and moves on, keeping the first.
        /// </summary>
        public static IWOleLinkMap Parse(string jsonInput)
        {
            WOleLinkMap wLinkMap = new WOleLinkMap();
            WOleLinkMapData data = WRestJsonConvert.FromJsonString<WOleLinkMapData>(jsonInput);
            if (data?.Items != null)
            {
                if (data.Items.Any())
                {
                    foreach (WOleLinkMapItem item in data.Items)
                    {
                        try
                        {
                            // ignore any invalid items via IsValid method
                            if (item.IsValid)
                            {
                                wLinkMap.LinkMap.Add(item.SourceFullName.ToLowerInvariant(), item);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Warn("ignored bad item in OLE link map data", ex);
                        }
                    }
                }
            }
            return wLinkMap;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Returns an empty string instead of JSON when the map has no items, so an empty map
        /// publishes nothing.
        /// </summary>
        public string ToJsonString()
        {
            // this must be sync process
            string json = String.Empty;
            lock (this._lock)
            {
                // only publish when there are items
                if (LinkMap.Any())
                {
                    json = WRestJsonConvert.ToJsonString(new WOleLinkMapData()
                    {
                        Items = LinkMap.Values.ToArray()
                    });
                }
            }
            return json;
        }

        /// <summary>
        /// This method is called when a document is opended or saved as. 
        /// </summary>
        /// <param name="wdocSource">the link source object can be difference from 
        /// opened Document object if sourceFullName is an empty file that is in
        /// the instance list</param>
        public bool AddOrUpdateLink(string sourceFullName, IWDocument wdocSource, bool? linkToLatest)
        {
            bool ret = false;
            lock (this._lock)
            {
                // Passing false leaves the item unmarked; AddConvertedLink passes true.
                ret = InternalAddOrUpdateLink(sourceFullName, wdocSource, linkToLatest, false);
            }
            return ret;
        }

        /// <summary>
        /// Same as AddOrUpdateLink, but it also calls MarkForUpdate on the new or existing item.
        /// </summary>
        public bool AddConvertedLink(string sourceFullName, IWDocument wdocSource, bool? linkToLatest)
        {
            bool ret = false;
            lock (this._lock)
            {
                ret = InternalAddOrUpdateLink(sourceFullName, wdocSource, linkToLatest, true);
            }
            return ret;
        }

        /// <summary>
        /// Fill up IWOleLink with latest data from LinkMap
        /// </summary>
        /// <returns>return true if the LinkMap has the item for the link</returns>
        public bool FillupLink(ref IWOleLink link)
        {
            bool ret = false;
            lock (this._lock)
            {
                // Throws ArgumentNullException when the link or its SourceFullName is null or
                // empty. Otherwise it returns whether the lower-cased name is in the map.
                ret = InternalFillupLink(ref link);
            }
            return ret;
        }

        /// <summary>
        /// Keeps only entries whose key matches the lower-cased SourceFullName of a link in
        /// activeLinks. A null or empty array leaves the map untouched instead of clearing it.
        /// </summary>
        public void RemoveStaleLinks(IWOleLink[] activeLinks)
        {
            lock (this._lock)
            {
                InternalRemoveStaleLinks(activeLinks);
            }
        }

        public void RemoveAllLinks()
        {
            lock (this._lock)
            {
                InternalRemoveAllLinks();
            }
        }

        public bool Any()
        {
            bool ret = false;
            lock (this._lock)
            {
                ret = LinkMap.Any();
            }
            return ret;
        }

        /// <summary>
        /// True after construction or Parse. Each change clears it, and nothing in this class sets
        /// it back.
        /// </summary>
        public bool Saved { get; set; } = true;

        /// <summary>
        /// Keys are lower-cased source names, which makes lookups case-insensitive.
        /// </summary>
        private Dictionary<string, WOleLinkMapItem> LinkMap { get; set; } = new Dictionary<string, WOleLinkMapItem>();

        #endregion

        #region private members

        /// <summary>
        /// Shared by every public method; the Internal methods assume it is already held.
        /// </summary>
        private readonly object _lock = new Object();

        private bool InternalAddOrUpdateLink(string sourceFullName, IWDocument wdocSource, bool? linkToLatest, bool converted)
        {
            Log.TraceEnter();
            // A null document, an empty document ID or an empty name returns false and changes
            // nothing.
            if (string.IsNullOrEmpty(sourceFullName) || string.IsNullOrEmpty(wdocSource?.ID))
            {
                Log.TraceExit("aborted, reason: empty SourceFullName or doc ID");
                return false;
            }

            bool ret;
            // Lower-casing makes "C:\A.docx" and "c:\a.docx" the same entry.
            string key = sourceFullName.ToLowerInvariant();
            if (!LinkMap.ContainsKey(key))
            {
                WOleLinkMapItem item = new WOleLinkMapItem(sourceFullName, wdocSource, linkToLatest);
                ret = item.IsValid;
                if (ret)
                {
                    if (converted)
                    {
                        // MarkForUpdate runs before the item is stored, so a converted link enters
                        // the map already marked.
                        item.MarkForUpdate();
                    }
                    LinkMap.Add(key, item);
                    Saved = false;
                }

                Log.TraceExit(string.Format("add new: {0}", ret));
                return true;
            }

            WOleLinkMapItem linkMapItem = LinkMap[key];
            // The entry is updated in place. Its stored SourceFullName takes the casing of the new
            // name, while the key stays lower-cased.
            linkMapItem.AddOrUpdate(sourceFullName, wdocSource, linkToLatest);
            if (converted)
            {
                linkMapItem.MarkForUpdate();
            }
            Saved = false;

            Log.TraceExit("updated");
            return true;
        }

        private bool InternalFillupLink(ref IWOleLink link)
        {
            if (string.IsNullOrEmpty(link?.SourceFullName))
            {
                throw new ArgumentNullException("link" , "empty LinkSource");
            }

            Log.TraceEnter();
            string key = link.SourceFullName.ToLowerInvariant();
            bool ret = LinkMap.ContainsKey(key);
            if (ret)
            {
                WOleLinkMapItem item = LinkMap[key];
                // A match in the map marks the link as Daldatia and points it at the document ID
                // from the snapshot.
                link.LinkType = EnumOleLinkType.Daldatia;
                // WObject.FromID builds the source object from the snapshot's document ID. The
                // snapshot object itself is shared with the map item, not copied.
                link.LinkSourceObject = WObject.FromID(item.SourceSnapshot.DocId);
                link.LinkToLatestVersion = item.LinkToLatestVersion;
                link.LinkSourceSnapshot = item.SourceSnapshot;
            }

            Log.TraceExit(string.Format("{0}", ret));
            return ret;
        }

        private void InternalRemoveStaleLinks(IWOleLink[] activeLinks)
        {
            Log.TraceEnter();
            if (activeLinks == null || !activeLinks.Any())
            {
                Log.TraceExit("empty activeLinks");
                return;
            }

            List<string> keys = new List<string>();
            foreach (IWOleLink link in activeLinks)
            {
                // A null link or name adds a null entry, which matches no map key.
                keys.Add(link?.SourceFullName?.ToLowerInvariant());
            }

            // checking all current saved links 
            var remove = new List<string>();
            // Keys to remove are collected first because a Dictionary cannot be changed while its
            // Keys are being enumerated.
            foreach (string key in this.LinkMap.Keys)
            {
                if (!keys.Contains(key))
                {
                    remove.Add(key);
                }
            }

            if (remove.Any())
            {
                foreach (string key in remove)
                {
                    this.LinkMap.Remove(key);
                }

                Saved = false;
            }

            Log.TraceExit();
        }

        private void InternalRemoveAllLinks()
        {
            Log.TraceEnter();
            // Saved changes only when there was something to remove.
            if (this.LinkMap.Any())
            {
                LinkMap.Clear();
                Saved = false;
            }

            Log.TraceExit();
        }

        #endregion
    }
}
