using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// This class is used to record what caused the WPropertiesSelectionChanged event.
    /// 
    /// In Document Data Sheet view, there are two columns - Attribute and Value, if user selects one row, the Value is
    /// highlighted with background color.
    /// </summary>
    public class WPropertiesSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor. Attribute ID, the attribute changed.
        /// </summary>
        /// <param name="attrID">Attribute ID, the attribute changed.</param>
        public WPropertiesSelectionChangedEventArgs(WSProfileAttributeID attrID)
        {
            // The ID is fixed at construction; the private setter keeps handlers from changing
            // which attribute is reported.
            AttributeID = attrID;
        }

        /// <summary>
        /// The attribute ID whose value has been highlighted as selected.
        /// </summary>
        public WSProfileAttributeID AttributeID { get; private set; }

    }
}
