using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// The IWObjectBase interface enables you to manage the identification of a WorkWeb Object.
    /// </summary>	
    [ComVisible(true)]
    [Guid("09CF0814-34BD-4DAE-ADEB-D6573FD0C96A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWObjectBase
    {
        #region Properties

        /// <summary>
        /// The ServerName property identifies the WorkWeb Server that the WorkWeb 
        /// object(Document or Folder) belongs to.
        /// </summary>
        string ServerName { get; set; }

        /// <summary>
        /// Gets or Sets the database on which the WorkWeb object resides
        /// </summary>
        string Database { get; set; }

        /// <summary>
        /// Base object's number.
        /// </summary>
        long BaseNumber { get; set; }

        /// <summary>
        /// Base object's version.
        /// </summary>
        long BaseVersion { get; set; }
        #endregion Properties
    }
}
