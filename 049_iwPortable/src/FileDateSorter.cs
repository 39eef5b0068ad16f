/*
 * Orders files by last access time, most recent first, by comparing the second file to the first.
 */
using System.Collections.Generic;
using System.IO;

namespace iwPortable
{
    public class FileDateSorter : Comparer<FileInfo>
    {
        public override int Compare(FileInfo d1, FileInfo d2)
        {
            return d2.LastAccessTime.CompareTo(d1.LastAccessTime);
        }
    }
}
