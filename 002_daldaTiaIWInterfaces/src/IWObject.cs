using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// The IWObject interface enables you to manage the identification of a WorkWeb Object.
    /// WorkWeb Objects can be a documents, folders, shortcut or subshortcuts.	
    /// </summary>
    [ComVisible(true)]
    [Guid("811B47D4-D7CA-4DB0-8C4B-A4C47B4264EC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWObject
    {
        #region Properties

        /// <summary>
        /// The ID property identifies the WorkWeb object.
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// The InternalID property retreives the internal ID of the WorkWeb object.
        /// </summary>
        string InternalID { get; }

        /// <summary>
        /// The ObjectType property specifies the type of WorkWeb object
        /// enumWSObjectType: Document, folder, shortcut, subshortcut
        /// </summary>
        WSTypes ObjectType { get; }

        /// <summary>
        /// Effective security rights of current user
        /// </summary>
        WSAccessRights EffectiveRights { get; }

        /// <summary>
        /// Gets or Sets the database on which the WorkWeb object resides
        /// </summary>
        string Database { get; set; }

        /// <summary>
        /// Deprecated in v3
        /// Returns the parent server
        /// </summary>
        IWDaldaTiaServer Server { get; }

        /// <summary>
        /// The ServerName property identifies the WorkWeb Server that the WorkWeb 
        /// object(Document or Folder) belongs to.
        /// </summary>
        string ServerName { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Compares identity with another object, not its contents.
        /// </summary>
        bool HasSameID(IWObject wObject);

        #endregion Methods
    }
}
