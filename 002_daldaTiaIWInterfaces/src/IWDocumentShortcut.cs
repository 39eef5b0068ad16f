/*
 * Extends the document profile with Target properties naming another object by database, number,
 * ID, name, type and workspace type. TargetDocument_Number is Int64, matching IWDocument.DocNum's
 * long.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true), GuidAttribute("9276D013-9154-42C9-9A5F-996933109A60")]
    public interface IWDocumentShortcut: IWDocument, IWObject
    {
        string TargetDatabase{get; set; }
        string TargetDoc_Type { get; set; }
        Int64 TargetDocument_Number { get; set; }
        string TargetID { get; set; }
        string TargetName { get; set; }
        string TargetType { get; set; }
        WSTypes TargetWSType { get; set; }
    }
}
