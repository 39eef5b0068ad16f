/*
 * A COM-visible, enumerable list of configuration file infos backed by an ArrayList. Items can be
 * looked up by filename or by index, added singly or appended from another collection, and
 * filtered by category into a new collection that holds the same info objects.
 */
namespace daldaTia.iwObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using daldaTia.IWInterfaces;

    [ComVisible(true)]
    [Guid("A6B4653D-92CB-415E-B245-16B939BDBA1B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class WConfigFileInfos : IWConfigFileInfos, IEnumerable
    {
        ArrayList m_list = new ArrayList();

        #region Constructor
        public WConfigFileInfos() : base() { }

        public WConfigFileInfos(List<IWConfigFileInfo> listInfos)
        {
            // Copies the list's references into a new ArrayList, so later changes to the passed
            // list do not affect this collection.
            m_list = new ArrayList(listInfos);
        }
        #endregion

        #region IWConfigFileInfos Members

        public virtual IWConfigFileInfo ItemByID(string id)
        {
            foreach (IWConfigFileInfo info in m_list)
            {
                // Ordinal, case-sensitive match on filename only; the first match wins when names
                // repeat, and null is returned when none matches.
                if (String.CompareOrdinal(info.filename, id) == 0)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public virtual IWConfigFileInfo Item(int index)
        {
            if (index >= 0 && index < m_list.Count)
                return (IWConfigFileInfo)m_list[index];
            return null;
        }

        public virtual int Count
        {
            get { return m_list.Count; }
        }

        public virtual IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        public virtual void AddItem(IWConfigFileInfo doc)
        {
            // Null items are ignored; duplicates are kept.
            if (doc != null)
                m_list.Add(doc);
        }

        public virtual void AppendWObjects(IWConfigFileInfos colObjects)
        {
            if (colObjects != null && colObjects.Count > 0)
            {
                // Items are added without checking for nulls or duplicates.
                foreach (IWConfigFileInfo info in (IEnumerable)colObjects)
                {
                    m_list.Add(info);
                }
            }
        }
        #endregion

        #region IWConfigFileInfos Members

        public virtual void Clear()
        {
            m_list.Clear();
        }

        #endregion

        #region IWConfigFileInfos Members
        private string GetCategoryFromType(ConfigFileCategory type)
        {
            switch (type)
            {
                case ConfigFileCategory.EMAIL_TEMPLATE:
                    return "email.template";
                case ConfigFileCategory.OFFICE_CONFIG:
                    return "office.config";
                // Any other category maps to "", so FilterByCategory then keeps only infos whose
                // category is exactly the empty string.
                default:
                    return "";
            }
        }
        public IWConfigFileInfos FilterByCategory(ConfigFileCategory type)
        {
            string catType = GetCategoryFromType(type);
            List<IWConfigFileInfo> listInfos = new List<IWConfigFileInfo>();
            foreach (IWConfigFileInfo info in this)
            {
                // Ordinal string equality: OFFICE_CONFIG keeps infos with category "office.config"
                // but not "Office.Config", and a null category never matches.
                if (info.category == catType)
                {
                    listInfos.Add(info);
                }
            }
            return new WConfigFileInfos(listInfos);
        }
        #endregion
    }
}
