/*
 * Declares folder-info storage: insert a CFolderInfo, list folder requests by hashtable filter,
 * and update entries.
 */
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public interface IFolderInfo
    {
        int InsertFolderInfo(CFolderInfo oFolderInfo);

        List<CFolderInfo> GetFoldersRequests(Hashtable htParams);

        bool UpdateFolderInfo(Hashtable htParams);
    }

}
