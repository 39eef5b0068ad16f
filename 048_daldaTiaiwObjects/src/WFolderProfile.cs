using System;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// returns the default implmentation of the iWObjects.FolderProfile's method and properties
    /// </summary>
    public class WFolderProfile : IWFolderProfile
    {
        /// <summary>
        /// Plain data holder with no validation; every property accepts and returns null as given.
        /// </summary>
        private string m_strName;
        private string m_strOwner;
        private string m_strDefaultSecurity;
        private string m_strDescription;
        /// <summary>
        /// Defaults to DateTime.MinValue until set, which callers can read as "never edited".
        /// </summary>
        private DateTime m_editdate;

        #region IWFolderProfile Members

        /// <summary>
        /// identifies the property of who has ownership on this folder profile
        /// </summary>
        public string Owner
        {
            get { return (m_strOwner); }
            set { m_strOwner = value; }
        }

        /// <summary>
        /// identifies the folder's default security name
        /// </summary>
        public string DefaultSecurity
        {
            get { return (m_strDefaultSecurity); }
            set { m_strDefaultSecurity = value; }
        }

        /// <summary>
        /// returns the name of the folder profile
        /// </summary>
        public string Name
        {
            get { return (m_strName); }
            set { m_strName = value; }
        }

        /// <summary>
        /// returns the description of the folder profile 
        /// </summary>
        public string Description
        {
            get { return (m_strDescription); }
            set { m_strDescription = value; }
        }

        /// <summary>
        /// returns the last edited date of the folder profile
        /// </summary>
        public DateTime EditDate
        {
            get { return (m_editdate); }
            set { m_editdate = value; }
        }

        #endregion
    }
}
