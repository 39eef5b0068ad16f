using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Lightweight reference to a document version.
    /// </summary>
    [ComVisible(true)]
    [Guid("06F593B5-B541-4D12-8063-7EB9F9A43C4E")]
    public interface IWPartialDocument : IWObject
    {
        string IWL { get; set; }
        IWEnumDocumentType DocumentType { get; set; }
        long DocNum { get; set; }
        long VersionNumber { get; set; }
        IWObject ParentObject { get; set; }
        string Parent_ID { get; set; }
        //if the document version is 0, return the original file; otherwise, return a phantom copy.
        IWDocument GetWDocument { get; }
        /// <summary>
        /// When true, the reference follows the latest version.
        /// </summary>
        bool AlwaysLatest { get; set; }
    }
}
