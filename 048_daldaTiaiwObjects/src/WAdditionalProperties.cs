using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// returns the default implementation of the iWObjects.WAdditionProperties's method and properties
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("39DBA9DF-4DE2-4CA3-BA5C-1106BE0698C9")]
    [DefaultMember("Name")]
    public class WAdditionalProperties : IWAdditionalProperties, IEnumerable
    {
        /// <summary>
        /// Two structures kept in step: the hashtable gives case-insensitive lookup by trimmed,
        /// lowercased name, and the list keeps insertion order for Count and enumeration.
        /// </summary>
        private Hashtable m_arrHash;
        private List<IWAdditionalProperty> m_arr;
        /// <summary>
        /// constructs a new WAdditionalProperties instance
        /// </summary>
        public WAdditionalProperties()
        {
            m_arrHash = new Hashtable();
            m_arr = new List<IWAdditionalProperty>();
        }

        #region IWAdditionalProperties Members

        /// <summary>
        /// returns the count of additional properties
        /// </summary>
        public int Count
        {
            get { return (m_arr.Count); }
        }

        /// <summary>
        /// returns an item using the name of the additional property
        /// </summary>
        /// <param name="name">name of the additional property</param>
        /// <returns>IWAdditional Property</returns>
        public IWAdditionalProperty ItemByName(String name)
        {
            if (String.IsNullOrEmpty(name))
                return (null);

            // Keys are trimmed and lowercased, so " Foo " and "foo" name the same property.
            string strItemName = name.Trim().ToLowerInvariant();
            if (m_arrHash.ContainsKey(strItemName))
                return (m_arrHash[strItemName] as IWAdditionalProperty);
            else
                return (null);
        }

        /// <summary>
        /// adds a new additional property
        /// </summary>
        /// <param name="name">name of the additional property</param>
        /// <param name="value">value of the additional property</param>
        /// <returns>IWAdditionalProperty</returns>
        public IWAdditionalProperty AddItem(String name, String value)
        {
            if (String.IsNullOrEmpty(name))
                return (null);

            string strItemName = name.Trim().ToLowerInvariant();

            // Removing first makes AddItem replace a duplicate name instead of throwing from
            // Hashtable.Add; the replacement moves to the end of the enumeration order.
            RemoveByName(strItemName);  //first remove it.

            // The item keeps the name as passed, with its case and spaces, while only the key is
            // normalized.
            WAdditionalProperty item = new WAdditionalProperty() { Name = name, Value = value };
            m_arrHash.Add(strItemName, item);
            m_arr.Add(item);
            return (item);
        }

        /// <summary>
        /// remove an existing additional property based on the name
        /// </summary>
        /// <param name="name"></param>
        public void RemoveByName(String name)
        {
            if (String.IsNullOrEmpty(name))
                return;

            string strItemName = name.Trim().ToLowerInvariant();
            if (m_arrHash.ContainsKey(strItemName))
            {
                // Must be read before the hashtable entry is removed, since the lookup goes
                // through the hashtable.
                IWAdditionalProperty removedItem = ItemByName(strItemName);
                m_arrHash.Remove(strItemName);
                if (m_arr.Contains(removedItem))
                    m_arr.Remove(removedItem);
            }
        }

        /// <summary>
        /// clears the additional properties
        /// </summary>
        public void Clear()
        {
            m_arrHash.Clear();
            m_arr.Clear();
        }

        /// <summary>
        /// enumerates the collections
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return m_arr.GetEnumerator();
        }

        /// <summary>
        /// returns an item using the profile attribute ID
        /// </summary>
        /// <param name="attrID">profile attribute ID</param>
        /// <returns>IWAdditionalProperty</returns>
        public IWAdditionalProperty ItemByAttributeID(WSProfileAttributeID attrID)
        {
            // Attribute-backed properties are stored under "iMan___" followed by the numeric
            // attribute ID, so they are found through the same name lookup.
            string strName = String.Format("{0}{1}", "iMan___", (int)attrID).ToLowerInvariant();
            return (ItemByName(strName));
        }

        #endregion
    }
}
