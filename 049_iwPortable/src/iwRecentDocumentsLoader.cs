/*
 * Finds recently written or created files in a root folder and its immediate subfolders, publishes
 * them as the shared recent-documents list and returns their file list. Deeper subfolders are not
 * visited.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json;

namespace iwPortable
{
    public class iwRecentDocumentsLoader : iwLoader
    {
        /// <summary>
        /// When true, the 30-day write-time limit is skipped for every file whose extension is
        /// allowed.
        /// </summary>
        private bool TEST_MODE = false;

        public List<string> scanForRecentDocuments(string rootPath, ref iwThreadSafeList<iwPortableDocument> _recentDocuments)
        {
            Log.TraceEnter();
            Log.Debug("iwPortable cache - Starting scan for top 300 files");
            DateTime now = DateTime.Now;
            iwRecentDocumentsSet iwrds = new iwRecentDocumentsSet();
            iwDocFilters m = new iwDocFilters("", "");
            if (Directory.Exists(rootPath))
            {
                scanFolder(rootPath, m, ref iwrds);
                // StopRequested is checked between folders and between files; after a stop, the
                // partial set is still published and returned.
                foreach (string directory in Directory.EnumerateDirectories(rootPath))
                {
                    if (StopRequested) { break; }
                    scanFolder(directory, m, ref iwrds);
                }
            }
            _recentDocuments.Set(iwrds.ToList());

            TimeSpan ts = DateTime.Now - now;
            Log.Debug("iwPortable cache - Top 300 files found in " + ts.Seconds.ToString() + " seconds");
            Log.TraceExit();
            return iwrds.ToFileList();
        }

        private void scanFolder(string folder, iwDocFilters filters, ref iwRecentDocumentsSet wRecentDocs)
        {
            Log.TraceEnter();
            DirectoryInfo directoryInfo = new DirectoryInfo(folder);
            DateTime d = DateTime.Now;
            
            foreach (string file in Directory.EnumerateFiles(folder))
            {
                if (StopRequested) { break; }
                FileInfo f = new FileInfo(file);
                // Days counts whole days, so a file written 29 days and 23 hours ago passes and
                // one written 30 days ago does not; a future timestamp gives a negative value and
                // passes. Extensions are compared lower-cased with their dot, such as ".tmp".
                TimeSpan ts = d - f.LastWriteTime;

                //Some editors leave extra lock files around, need to skip them
                if (((ts.Days < 30) || TEST_MODE) && !excludedExtensions.Contains(f.Extension.ToLower(CultureInfo.InvariantCulture)))
                {
                    wRecentDocs.Add(f);
                }
                else
                {
                    // A file with an old write time still qualifies if it was created within the
                    // last 30 days, for example a fresh copy of an old file.
                    if (((d - f.CreationTime).Days < 30) && !excludedExtensions.Contains(f.Extension.ToLower(CultureInfo.InvariantCulture)))
                    {
                        wRecentDocs.Add(f);
                    }
                }
            }
            Log.TraceExit();
        }
    }
}
