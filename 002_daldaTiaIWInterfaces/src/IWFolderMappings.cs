using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;


namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Folder mappings for one server folder. FolderName and Folder describe that shared folder.
    /// </summary>
    [ComVisible(true)]
    [Guid("16712D04-086C-4B47-82BB-97C65BF555EB")]
    public interface IWFolderMappings : IEnumerable
    {
        int Count { get; }
        /// <summary>
        /// check if any folder mappings against the Outlook folder
        /// </summary>
        bool ContainsEMFolder(string strFolderid);

        /// <summary>
        /// remove specific folder mapping
        /// </summary>
        void Remove(string strFolderid);


        /// <summary>
        /// Folder name, used for UI presentation
        /// </summary>
        string FolderName { get; }

        /// <summary>
        /// Folder Object - with contents
        /// </summary>
        IWFolder Folder { get; set; }
    }
}
