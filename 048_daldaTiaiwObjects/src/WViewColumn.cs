using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Class represents each column of view
    /// </summary>
    public class WViewColumn : IWViewColumn
    {
        //- == Constructor == ------------------------------

        /// <summary>
        /// Constructor that takes in attribute id and width
        /// </summary>
        /// <param name="attID">
        /// attribute id which represents the displayed column
        /// </param>
        /// <param name="width">
        /// width of the displayed column
        /// </param>
        public 
            WViewColumn(WSProfileAttributeID attID, int width)
        {
            // Both values are fixed here and exposed read-only, so a column cannot change after it
            // is built.
            AttributeID = attID;
            Width = width;
        }

        //- == Properties == -------------------------------

        #region Properties

        /// <summary>
        /// WSprofile attribute id
        /// </summary>
        public WSProfileAttributeID AttributeID
        { 
            get;
        }

        /// <summary>
        /// Displayed column width
        /// </summary>
        public int Width
        { 
            get;
        }

        #endregion
    }
}
