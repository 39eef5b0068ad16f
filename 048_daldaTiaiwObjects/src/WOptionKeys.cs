using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// A WOptionKeys object contains a collection of WContextItem objects.
    /// </summary>
    [
    Guid("372C8634-70E4-4DE2-BD0C-F19370FA8CB3"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    ProgId("daldaTia.iwObjects.WOptionKeys")
    ]
    [Serializable()]
    public sealed class WOptionKeys : IWOptionKeys
    {
        /// <summary>
        /// Two stores are kept in step. The list keeps insertion order for index access and
        /// enumeration, and the hashtable maps the lowercased name to the same item. Every add and
        /// remove must update both.
        /// </summary>
        private ArrayList m_aWSItem = new ArrayList();
        private Hashtable m_aWSItemHash = new Hashtable();

        // Constructors
        public WOptionKeys()
        {

        }

        /// <summary>
        /// Keys that differ only by case make the second Add throw CollectionException. Null or
        /// empty keys are skipped.
        /// </summary>
        public WOptionKeys(Dictionary<string, string> settings)
        {
            if (settings != null)
            {
                foreach (string key in settings.Keys)
                {
                    this.Add(key, settings[key]);
                }
            }
        }

        // ::::::::::::: IWOptionKeys methods :::::::::::::
        /// <summary>
        /// Gets a WContextItem object from this WOptionKeys object specified by an index number.
        /// </summary>
        /// <param name="index">The index number of the requested WContextItem object.</param>
        /// <returns>The requested WContextItem object.</returns>
        public IWContextItem ItemByIndex(int index)
        {
            if (index >= this.m_aWSItem.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }
            return (IWContextItem)this.m_aWSItem[index];
        }

        /// <summary>
        /// Gets a WContextItem object from this WOptionKeys object specified by its name.
        /// </summary>
        /// <param name="name">The name of the requested WContextItem object.</param>
        /// <returns>The requested WContextItem object.</returns>
        public IWContextItem ItemByName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            // Lookups trim and lowercase the name, so " Foo " finds an item added as "foo".
            string key = name.Trim().ToLowerInvariant();
            if (this.m_aWSItemHash.Contains(key))
            {
                return (IWContextItem)this.m_aWSItemHash[key];
            }
            return null;
        }

        /// <summary>
        /// Gets an object specified by id name.
        /// </summary>
        /// <param name="name">The name of the object.</param>
        /// <returns>The value of the object.</returns>
        public object ValueByName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            string key = name.Trim().ToLowerInvariant();
            // A missing name yields null, the same as an item whose value is null.
            return (this.m_aWSItemHash[key] as IWContextItem)?.Object;
        }

        /// <summary>
        /// Adds a WContextItem object to this WOptionKeys object. Also adds the WContextItem object
        /// name and the WContextItem object value to this WOptionKeys object.
        /// </summary>
        /// <param name="oWSOptionKey">
        /// In -	The WContextItem object to be added to this WOptionKeys object.
        /// </param>
        public void Add(IWContextItem oWSOptionKey)
        {
            if (oWSOptionKey == null || string.IsNullOrEmpty(oWSOptionKey.Name))
            {
                return;
            }

            // The hash key is the lowercased name. A second item whose name matches ignoring case
            // throws. A null item or an empty name is ignored without error.
            string key = oWSOptionKey.Name.ToLowerInvariant();
            if (this.m_aWSItemHash.ContainsKey(key))
            {
                throw new CollectionException(CollectionException.CollectionErrors.ObjectAlreadyExists);
            }
            this.m_aWSItem.Add(oWSOptionKey);
            this.m_aWSItemHash.Add(key, oWSOptionKey);
        }

        /// <summary>
        /// Adds a new WContextItem object to this WOptionKeys object. Also adds the new WContextItem object
        /// name and the new WContextItem object value to this WOptionKeys object.
        /// </summary>
        /// <param name="name">
        /// In -	The name of the WContextItem object to be added to this WOptionKeys collection.
        /// </param>
        /// <param name="Value">
        /// In -	The value of the WContextItem object to be added to this WOptionKeys collection.
        /// </param>
        public void Add(string name, Object Value)
        {
            // An empty name is ignored silently rather than rejected.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            WContextItem oWSOptionKey = new WContextItem(name, Value);
            Add(oWSOptionKey);
        }

        /// <summary>
        /// Removes a WContextItem object from this WOptionKeys object.
        /// </summary>
        /// <param name="name">The name of the WContextItem object to remove.</param>
        public void RemoveByName(string name)
        {
            // validate
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            string key = name.Trim().ToLowerInvariant();
            if (this.m_aWSItemHash.ContainsKey(key))
            {
                // The hash entry is removed first. Then the first list item whose name equals the
                // key, ignoring case, is removed, so both stores drop the same item.
                this.m_aWSItemHash.Remove(key);
                for (int i = 0; i < this.m_aWSItem.Count; i++)
                {
                    IWContextItem oWsItem = this.m_aWSItem[i] as IWContextItem;
                    if (String.Compare(oWsItem.Name, key, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        this.m_aWSItem.Remove(oWsItem);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a WContextItem object specified by an index number from this WOptionKeys object.
        /// </summary>
        /// <param name="index">The index number of the WSOption object to remove.</param>
        public void RemoveByIndex(int index)
        {
            if (index >= this.m_aWSItem.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }
            IWContextItem oWsItem = this.m_aWSItem[index] as IWContextItem;
            // The hash key is rebuilt from the item's name the same way Add built it, so the
            // matching entry is found.
            this.m_aWSItemHash.Remove(oWsItem.Name.ToLowerInvariant());
            this.m_aWSItem.RemoveAt(index);
        }

        /// <summary>
        /// Clears all the WOption objects from this WOptions object.
        /// </summary>
        public void Clear()
        {
            if (m_aWSItemHash != null)
            {
                this.m_aWSItemHash.Clear();
            }
            if (m_aWSItem != null)
            {
                this.m_aWSItem.Clear();
            }
        }

        // ::::::::::::: IWOptionKeys properties :::::::::::::

        /// <summary>
        /// Gets a count of the WOption objects in this WOptions object.
        /// </summary>
        public int Count
        {
            get
            {
                return this.m_aWSItem.Count;
            }
        }

        // ::::::::::::: IEnumerable methods :::::::::::::

        /// <summary>
        /// Returns an interator used to iterate through all the WContextItem objects in this
        /// WOptionKeys object.
        /// </summary>
        /// <returns>An IEnumerator object.</returns>
        public IEnumerator GetEnumerator()
        {
            return this.m_aWSItem.GetEnumerator();
        }
    }
}
