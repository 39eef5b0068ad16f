/*
 * Declares a COM-visible file import request that inherits its target server from IWRequestServer.
 * It takes a file path, lock option, command list, target folder and reference document, and
 * exposes the imported IWDocument read-only. CommandList is an untyped ArrayList, so element types
 * are not checked at compile time.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("1A9E01C8-8DD8-4D6C-9844-19DFCFE047B7")]
    public interface IWImportFile : IWRequestServer
    {
        string FileFullName { get; set; }
        IWEnumFileLockOption LockOption { get; set; }
        ArrayList CommandList { get; set; }

        IWFolder TargetFolder { get; set; }
        IWDocument ReferenceDocument { get; set; }

        bool SwitchServer { get; set; }
        IWDocument ImportedDocument { get; }
    }
}
