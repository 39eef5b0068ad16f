/*
 * Disposable contract that refreshes on demand and returns files older or newer than a threshold
 * in days, sorted by string key, plus empty folders older than a threshold.
 */
using System;
using System.Collections.Generic;

using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    public interface IWRecentFolderIndexer : IDisposable
    {
        void Refresh();

        /// <summary>
        /// skipReadonly defaults to true for both file queries.
        /// </summary>
        SortedList<string, IfIWorkFileInfo> GetFilesOlderThan(double thresholdInDays, bool skipReadonly = true);
        SortedList<string, IfIWorkFileInfo> GetFilesNewerThan(double thresholdInDays, bool skipReadonly = true);
        List<IfIWorkDirectoryInfo> GetEmptyFoldersOlderThan(double thresholdInDays);
    }
}
