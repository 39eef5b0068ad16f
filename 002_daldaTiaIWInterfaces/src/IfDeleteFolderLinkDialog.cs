/*
 * Form that exposes a read-only recursive-delete flag.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IfDeleteFolderLinkDialog : IfiwForm
    {
        Boolean RecursiveDelete { get; }
    }
}
