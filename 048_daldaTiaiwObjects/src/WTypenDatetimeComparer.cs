/*
 * Orders documents and folders for sorting, mostly newest first. Non-documents sort before
 * documents. Two folders are grouped by type, then ordered by workspace activity date, edit date
 * or name. Two documents are ordered by checkout date when both are checked out, otherwise by edit
 * date.
 */
#region NameSpaces

using System;
using System.Collections;
using System.Globalization;
using daldaTia.IWInterfaces;
#endregion

namespace daldaTia.iwObjects {
    /// <summary>
    /// This class takes care of Document and Folder Comparision
    /// inputParams : IWDocument or IWFolder
    /// </summary>
    public class WTypenDatetimeComparer : IComparer  {

        IComparer _comparer = new Comparer(CultureInfo.CurrentCulture);

        public int Compare(object x, object y) {
            IWDocument doc1 = x as IWDocument;
            IWDocument doc2 = y as IWDocument;

            if(doc1 == null && doc2 == null) {
                // folder check.
                IWFolder folder1 = x as IWFolder;
                IWFolder folder2 = y as IWFolder;
                if(folder1 != null) {
                    if(folder2 != null) {
                        // The arguments are swapped, so folder types sort in descending
                        // case-insensitive order.
                        int r = string.Compare(folder2.Folder_Type, folder1.Folder_Type, true);// Added for general file path grouping
                        if(r != 0)
                            return r;
                            //if folder is of type 'workspace' sort based on Activity Date
                        else if(((folder1 as IWWorkspace) != null) && ((folder2 as IWWorkspace) != null) && ((folder1 as IWWorkspace).ActivityDate != DateTime.MinValue) &&
                            ((folder2 as IWWorkspace).ActivityDate != DateTime.MinValue))
                            return _comparer.Compare((folder2 as IWWorkspace).ActivityDate.ToUniversalTime(), (folder1 as IWWorkspace).ActivityDate.ToUniversalTime());
                        else if(folder1.EditDate != DateTime.MinValue && folder2.EditDate != DateTime.MinValue)
                            return _comparer.Compare(folder2.EditDate.ToUniversalTime(), folder1.EditDate.ToUniversalTime());
                        else
                            return string.Compare(folder1.Name, folder2.Name, true);
                    }
                    else
                        return 0;
                }
                // Reached when x is not a folder; such pairs compare equal, as does a folder x
                // paired with a non-folder y above.
                return 0;
            }
            else if(doc1 == null)
                return -1;
            else if(doc2 == null)
                return 1;

            // Both documents must be checked out with both dates set; otherwise the edit date
            // decides.
            if(doc1.IsCheckedOut && doc2.IsCheckedOut) {
                if(doc1.checkout_date != DateTime.MinValue && doc2.checkout_date != DateTime.MinValue) {
                    return _comparer.Compare(doc2.checkout_date.ToUniversalTime(), doc1.checkout_date.ToUniversalTime());
                }
            }
            // Swapped arguments put the later edit first: if doc1 was edited after doc2, the
            // result is negative and doc1 sorts ahead.
            return _comparer.Compare(doc2?.EditDate.ToUniversalTime(), doc1?.EditDate.ToUniversalTime());
        }
    }
}
