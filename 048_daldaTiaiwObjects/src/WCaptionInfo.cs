using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// One caption (field label) of the server's caption configuration.
    /// </summary>
    public class WCaptionInfo : IWCaptionInfo
    {
        public string database { get; set; }
        public string id { get; set; }
        public string label { get; set; }
        public int locale { get; set; }
    }

    /// <summary>
    /// The caption configuration file as the server sends it: {"data":[...]}.
    /// </summary>
    public class WCaptionInfoList
    {
        public List<WCaptionInfo> data { get; set; }
    }

    /// <summary>
    /// The captions of a server, looked up by id (ignoring case).
    /// </summary>
    public class WCaptionInfos : IWCaptionInfos
    {
        private readonly List<IWCaptionInfo> _items = new List<IWCaptionInfo>();

        public WCaptionInfos()
        {
        }

        public WCaptionInfos(IEnumerable<WCaptionInfo> items)
        {
            if (items != null)
                _items.AddRange(items.Where(i => i != null));
        }

        public int Count => _items.Count;

        public IWCaptionInfo Item(int index) => _items[index];

        public IWCaptionInfo ItemByID(string id) =>
            _items.FirstOrDefault(i => string.Equals(i.id, id, StringComparison.OrdinalIgnoreCase));

        public IWCaptionInfo ItemByID(IWEnumCaptionID id) => ItemByID(id.ToString());

        public void AddItem(IWCaptionInfo capInfo) => _items.Add(capInfo);

        public string GetLabelByID(string id, string defaultCaption = null)
        {
            string label = ItemByID(id)?.label;
            return string.IsNullOrEmpty(label) ? defaultCaption : label;
        }

        public string GetLabelByID(IWEnumCaptionID id, string defaultCaption = null) => GetLabelByID(id.ToString(), defaultCaption);

        public void Clear() => _items.Clear();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
