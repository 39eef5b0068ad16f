/*
 * Orders links by the file-name part of SourceFullName with an ordinal, case-sensitive comparison.
 * Folders are ignored, and "B.docx" sorts before "a.docx".
 */
using daldaTia.IWInterfaces;
using System;
using System.Collections.Generic;

namespace daldaTia.iwObjects
{
    public class WOleLinkSorter : IComparer<IWOleLink>
    {
        //Comparer
        public int Compare(IWOleLink x, IWOleLink y)
        {
            return string.Compare(System.IO.Path.GetFileName(x.SourceFullName), System.IO.Path.GetFileName(y.SourceFullName), StringComparison.Ordinal);
        }
    }
}
