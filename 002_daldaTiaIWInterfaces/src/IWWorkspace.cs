/*
 * COM-visible workspace built on IWFolder. It adds settable profile fields: author, class, dates,
 * three custom strings, document type and number, status flags, size, version number and retention
 * days.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("D0E1FC04-57C1-4399-A295-8B6C044C0A2B")]
    public interface IWWorkspace : IWFolder
    {
        string Author { get; set; }
        string Class { get; set; }
        DateTime CreateDate { get; set; }
        string Custom1 { get; set; }
        string Custom2 { get; set; }
        string Custom3 { get; set; }
        string DocType { get; set; }
        /// <summary>
        /// DocNum, Size, VersionNumber and RetainDays are all long, so callers must not narrow them
        /// to int.
        /// </summary>
        long  DocNum { get; set; }
        DateTime FileCreateDate { get; set; }
        DateTime FileEditDate { get; set; }
        bool HasAttachment { get; set; }
        bool InUse { get; set; }
        bool IsCheckedOut { get; set; }
        bool IsExternal { get; set; }
        bool IsHiPaa { get; set; }
        string IWL { get; set; }
        string LastUser { get; set; }
        string Location { get; set; }
        string Operator { get; set; }        
        long Size { get; set; }
        long VersionNumber { get; set; }

        long RetainDays { get; set; }
  
    }
}
