using System;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// This class is used to record what caused the WPropertySorting event.
    /// 
    /// In Document Data Sheet view, there are two columns - Attribute and Value, user can click one column header to sort the rows
    /// according to the meta data in this column.
    /// This event will be fired whenever user clicks one column header.
    /// </summary>
    public class WPropertySortingEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="attrID">The attribute ID based on which the sorting happens.
        /// Example, user clicked Attribute column header, then the Value column is re-arranged.</param>
        /// <param name="order">The sorting order [SortOrder.ASC or SortOrder.DESC].</param>
        public WPropertySortingEventArgs(WSProfileAttributeID attrID, SortOrder order)
        {
            // Both values are set only here; handlers read them but cannot alter the sort request.
            AttributeID = attrID;
            SortOrder = order;
        }

        /// <summary>
        /// The attribute ID based on which the sorting happens.
        /// </summary>
        public WSProfileAttributeID AttributeID { get; private set; }

        /// <summary>
        /// The sorting order.
        /// </summary>
        public SortOrder SortOrder { get; private set; }
    }
}
