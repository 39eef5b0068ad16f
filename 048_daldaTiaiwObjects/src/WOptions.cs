using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// A WOptions object contains a collection of WOption objects.
    /// </summary>
    [
    Guid("18450EE3-0C33-4666-A1C8-86FF5B4A1FAA"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    ProgId("daldaTia.iwObjects.WOptions")
    ]
    [Serializable()]
    public sealed class WOptions : IWOptions, IEnumerable
    {
        /// <summary>
        /// The list holds insertion order for index access and enumeration. The hashtable maps the
        /// trimmed, lowercased name to the same option. Both must change together.
        /// </summary>
        private ArrayList m_aWSOption;
        private Hashtable m_aWSOptionHash;

        // Constructors
        /// <summary>
        /// Initializes a new instance of the WOptions class.
        /// </summary>
        public WOptions()
        {
            this.m_aWSOption = new ArrayList();
            this.m_aWSOptionHash = new Hashtable();
        }

        // ::::::::::::: IWSOptions methods :::::::::::::
        /// <summary>
        /// Gets a WOption object from this WOptions object specified by an index number.
        /// </summary>
        /// <param name="index">The index number of the requested WOption object.</param>
        /// <returns>The requested WOption object.</returns>
        public IWOption ItemByIndex(int index)
        {
            if (index >= this.m_aWSOption.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }
            return (IWOption)this.m_aWSOption[index];
        }

        /// <summary>
        /// Gets a WOption object from this WOptions object specified by its name.
        /// </summary>
        /// <param name="name">The name of the requested WOption.</param>
        /// <returns>The requested WOption object.</returns>
        public IWOption ItemByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string key = name.Trim().ToLowerInvariant();
            if (this.m_aWSOptionHash.Contains(key))
            {
                return (IWOption)this.m_aWSOptionHash[key];
            }
            return null;
        }

        /// <summary>
        /// Adds a WOption object to this WOptions object.
        /// </summary>
        /// <param name="oWSOption">The WOption object to add to this WOptions object.</param>
        public void Add(IWOption oWSOption)
        {
            if (oWSOption == null || string.IsNullOrEmpty(oWSOption.Name))
            {
                return;
            }

            // The key is trimmed and lowercased, so "Foo " and "foo" collide and the second Add
            // throws CollectionException. A null option or an empty name is ignored.
            string key = oWSOption.Name.Trim().ToLowerInvariant();
            if (this.m_aWSOptionHash.ContainsKey(key))
            {
                throw new CollectionException(CollectionException.CollectionErrors.ObjectAlreadyExists);
            }
            this.m_aWSOption.Add(oWSOption);
            this.m_aWSOptionHash.Add(key, oWSOption);
        }

        /// <summary>
        /// Adds a new WOption object to this WOptions object.
        /// </summary>
        /// <param name="Name">The name of the new WOption object.</param>
        /// <param name="ApplyToAll">A value indicating whether the new WOption object should be applied to all.</param>
        /// <param name="keys">A WOptionKeys object to add to the new WOption object.</param>
        public void Add(string Name, bool ApplyToAll, IWOptionKeys keys)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }
            WOption oWSOption = new WOption();
            // The stored name is trimmed, so Name on the new option can differ from the argument.
            oWSOption.Name = Name.Trim();
            oWSOption.ApplyToAll = ApplyToAll;
            // keys is stored as given and may be null. It replaces the empty collection the
            // WOption constructor made.
            oWSOption.OptionNameValueCollection = keys;
            Add(oWSOption);
        }

        /// <summary>
        /// Removes a WOption object from this WOptions object.
        /// </summary>
        /// <param name="name">The name of the WOption object to remove.</param>
        public void RemoveByName(string name)
        {
            // validate
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            string key = name.Trim().ToLowerInvariant();
            if (this.m_aWSOptionHash.ContainsKey(key))
            {
                // The hash entry goes first. Then the first list option whose trimmed name matches
                // the key ignoring case is removed.
                this.m_aWSOptionHash.Remove(key);
                for (int i = 0; i < this.m_aWSOption.Count; i++)
                {
                    IWOption oWSOption = (IWOption)this.m_aWSOption[i];
                    // String.Compare with ignoreCase true uses the current culture, while the key
                    // was lowercased with the invariant culture.
                    if (String.Compare(oWSOption.Name.Trim(), key, true) == 0)
                    {
                        this.m_aWSOption.Remove(oWSOption);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a WOption object specified by an index number from this WOptions object.
        /// </summary>
        /// <param name="index">The index number of the WOption object to remove.</param>
        public void RemoveByIndex(int index)
        {
            if (index >= this.m_aWSOption.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }
            IWOption oWsOption = this.m_aWSOption[index] as IWOption;
            // The key is rebuilt from the option's name exactly as Add built it, so the hashtable
            // entry is found.
            this.m_aWSOptionHash.Remove(oWsOption.Name.Trim().ToLowerInvariant());
            this.m_aWSOption.RemoveAt(index);
        }

        /// <summary>
        /// Clears all the WOption objects from this WOptions object.
        /// </summary>
        public void Clear()
        {
            if (m_aWSOption != null)
            {
                this.m_aWSOption.Clear();
            }
            if (m_aWSOptionHash != null)
            {
                this.m_aWSOptionHash.Clear();
            }
        }

        // ::::::::::::: IIWSOptions properties :::::::::::::

        /// <summary>
        /// Gets a count of the WOption objects in this WOptions object.
        /// </summary>
        public int Count
        {
            get
            {
                return this.m_aWSOption.Count;
            }
        }

        // ::::::::::::: IEnumerable methods :::::::::::::

        /// <summary>
        /// Returns an interator used to iterate through all the WOption objects in this WOptions object.
        /// </summary>
        /// <returns>An IEnumerator object.</returns>
        public IEnumerator GetEnumerator()
        {
            return this.m_aWSOption.GetEnumerator();
        }
    }
}
