/*
 * Holds one folder search criterion as a plain COM-visible value: a WFolderSearchAttributeID
 * paired with its string value. WFolderSearchParameters creates these in Add and checks them by
 * attribute in Contains.
 */
using System;
using System.Runtime.InteropServices; 

using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [Guid("38ED3C0C-3679-4990-A11E-D4754B27136A")]
    [ComVisible(true)]
    [Serializable]
    public class WFolderSearchParameter : IWFolderSearchParameter
    {
        public WFolderSearchAttributeID Attribute 
        {
            get { return m_attr; }
            set { m_attr = value; }
        }
    
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        private WFolderSearchAttributeID m_attr;
        private string m_value;
    }
}
