using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// to check the DocumentHistory and the corresponding methods
    /// </summary>
    [ComVisible(true)]
    [Guid("01B7792D-AF49-4F71-B314-0FFC85B531B6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WDocumentHistory")]
    public class WDocumentHistory : IWDocumentHistory, IWDocumentHistory2
    {
        #region IWDocumentHistory Members

        /// <summary>
        /// returns the activity_code of document history object
        /// </summary>
        public IWDocumentHistoryType activity_code
        { get; set; }

        /// <summary>
        /// returns the application of document history object
        /// </summary>
        public string application
        { get; set; }

        /// <summary>
        /// returns the comments ot the document history object
        /// </summary>
        public string comments
        { get; set; }

        /// <summary>
        /// returns the location of document history object
        /// </summary>
        public string location
        { get; set; }

        /// <summary>
        /// returns the pages printed
        /// </summary>
        public int pages_printed
        { get; set; }

        /// <summary>
        /// returns the duration of collaboration of both the edit and view
        /// </summary>
        public long duration
        { get; set; }

        /// <summary>
        /// returns the user iD/namae of document history usser
        /// </summary>
        public string user
        { get; set; }

        #endregion
    }
}
