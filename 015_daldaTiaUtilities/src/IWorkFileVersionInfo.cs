/*
 * Wraps a FileVersionInfo behind IfIWorkFileVersionInfo and exposes only its FileVersion string;
 * IWorkProcessModule builds instances through the readonly CreateInstance.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    // https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.fileversioninfo?view=netframework-4.7.2#methods
    public class IWorkFileVersionInfo : IfIWorkFileVersionInfo
    {
        private FileVersionInfo FileVersionInfo { get; set; }

        public IWorkFileVersionInfo(FileVersionInfo info)
        {
            FileVersionInfo = info;
        }
        public static readonly Func<FileVersionInfo, IfIWorkFileVersionInfo> CreateInstance = (info) =>
        {
            return new IWorkFileVersionInfo(info);
        };

        /// <summary>
        /// Null when the file has no version resource.
        /// </summary>
        public string FileVersion { get { return FileVersionInfo.FileVersion; } }
    }
}
