/*
 * Keeps an ordered list of strings in an ArrayList and exposes it through a COM-visible interface
 * with add, indexed read, count, clear and enumeration.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B116AB65-7E3F-4F81-902A-98D0F2F82F2A")]
    public class WStrings : IWStrings, IEnumerable
    {
        public void AddItem(string str)
        {
            m_strings.Add(str);
        }


        /// <summary>
        /// Returns null instead of throwing when index is negative or not less than Count.
        /// </summary>
        public String ItemByIndex(int index)
        {
            if (index >=0 && index < m_strings.Count)
            {
                return m_strings[index].ToString();
            }
            return null;
        }

        // This member contains the actual strings
        private ArrayList m_strings = new ArrayList();

        // IWStrings.Count
        public Int32 Count
        {
            get { return m_strings.Count; }
        }

        // IWStrings.Empty
        public Boolean Empty
        {
            // True exactly when Count is zero.
            get
            {
                if (m_strings.Count > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        // IWStrings.Clear
        public void Clear()
        {
            m_strings.Clear();
        }

        #region IEnumerable Members

        /// <summary>
        /// Hands out the ArrayList's own enumerator, so adding or clearing while enumerating makes
        /// that enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_strings.GetEnumerator();
        }
        #endregion
    }
}
