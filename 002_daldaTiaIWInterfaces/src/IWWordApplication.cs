/*
 * Host document-application hooks for counting and closing files, for a conversion-confirmation
 * option, and for comparing two files with parsed options.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWWordApplication
    {
        bool ConfirmConversionsOption { get; set; }
        int GetFileCount(Boolean includeProtectedFile);
        /// <summary>
        /// CanCompare takes the same two paths as Compare, so callers can test a pair before
        /// comparing it.
        /// </summary>
        bool CanCompare(string filePathOriginal, string filePathRevised); //Add for comparison task
        //Add for comparison task
        Boolean Compare(string filePathOriginal, string filePathRevised);
        bool CloseFile(string fileName);
        void ParseCompareOptions(string options);
    }
}
