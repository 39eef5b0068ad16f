/*
 * Gathers files, keeps about the 300 most recent, and turns the kept files into portable document
 * records on demand. Add filters each file against a write-time threshold and lets the list grow
 * past 400 before SortAndTruncate sorts it with FileDateSorter and cuts it back. ToList and
 * ToFileList build both result lists together once and reuse them until another file is accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using daldaTia.Utilities;

namespace iwPortable
{
    public class iwRecentDocumentsSet
    {
        /// <summary>
        /// Threshold for accepting files once 300 are held. It starts at the default minimum date,
        /// so the comparison in AddToArray never lowers it before the first truncation.
        /// </summary>
        private DateTime oldestMember;
        private int total_count;
        private bool sorted;
        private List<FileInfo> wArray = new List<FileInfo>();
        private IComparer<FileInfo> dateSorter = new FileDateSorter();
        private const int MAX_SIZE = 300;
        private const int BATCH_SIZE = 100;
        private bool _finalized;
        private List<iwPortableDocument> _returnArray;
        private List<string> _fileSet;

        public int Count
        {
            get { return wArray.Count; }
        }

        public void Add(FileInfo fi)
        {
            Log.TraceEnter();
            // Until 300 are held, every file is kept; after that, only files written later than
            // the threshold. Before any truncation that threshold is the minimum date, so nearly
            // every file is still accepted until the count reaches 401.
            if (this.wArray.Count < MAX_SIZE)
            {
                AddToArray(fi);
            }
            else if (fi.LastWriteTime > oldestMember)
            {
                AddToArray(fi);
            }

            if (this.wArray.Count > 400)
            {
                SortAndTruncate();

            }

            // Counts every call, including files that were not kept.
            total_count++;
            Log.TraceExit();
        }

        private void AddToArray(FileInfo fi)
        {
            Log.TraceEnter();
            wArray.Add(fi);
            // Accepting a file invalidates both the sort order and any lists already built.
            sorted = false;
            _finalized = false;
            if (fi.LastWriteTime < oldestMember)
            {
                oldestMember = fi.LastWriteTime;
            }
            Log.TraceExit();
        }

        private void SortAndTruncate()
        {
            Log.TraceEnter();
            if (!sorted)
            {
                wArray.Sort(dateSorter);
                // For example, 401 entries are sorted, the first 300 are kept, and the threshold
                // becomes the write time of the 300th.
                if (wArray.Count > MAX_SIZE)
                {
                    wArray = wArray.GetRange(0, MAX_SIZE);
                    FileInfo last = wArray[MAX_SIZE - 1];
                    oldestMember = last.LastWriteTime;
                }
                sorted = true;
            }

            Log.TraceExit();
        }

        private void CreateLists()
        {
            Log.TraceEnter();
            _returnArray = new List<iwPortableDocument>();
            _fileSet = new List<string>();
            SortAndTruncate();
            iwPortableDocument doc;
            foreach (FileInfo fi in wArray)
            {
                // A file that is not recognized as a document is left out of the documents, but
                // its path still goes into the file list, so the two lists can differ in length.
                if (Utils.getIWPortableDocument(fi.FullName, fi.Directory, out doc))
                {
                    _returnArray.Add(doc);
                }

                _fileSet.Add(fi.FullName);

            }

            // Stays true until AddToArray accepts another file, so later calls reuse these lists.
            _finalized = true;


            Log.TraceExit();
        }

        public List<iwPortableDocument> ToList()
        {
            if (!_finalized)
            {
                CreateLists();
            }

            return _returnArray;
        }

        public List<string> ToFileList()
        {
            if (!_finalized)
            {
                CreateLists();

            }

            return _fileSet;
        }

        private int TotalCount
        {
            get { return total_count; }
        }

    }
}
