/*
 * Describes a grid column whose AttributeID follows its Property string: setting Property parses
 * that string as a WSProfileAttributeID name, and Caption is looked up from the resulting ID.
 */
using System;
using daldaTia.IWInterfaces;

namespace dalveMex
{
    public class GridColumn
    {
        public WSProfileAttributeID AttributeID { get; set; }

        public string Property {
            get => m_sProperty;
            set {
                m_sProperty = value;
                SetAttributeIDByPropertyName();
            }
        }

        public int Width { get; set; }

        public string Caption => EMMUtilities.GetCaption(AttributeID);

        private string m_sProperty = string.Empty;

        public GridColumn() {}

        private void SetAttributeIDByPropertyName()
        {
            // A name that does not parse leaves AttributeID as it was.
            if (Enum.TryParse(Property, out WSProfileAttributeID attributeID))
            {
                AttributeID = attributeID;
            }
        }
    }
}
