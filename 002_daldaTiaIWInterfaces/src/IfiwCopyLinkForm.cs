/*
 * Form that holds a document link and raises Copy with a sender and a string.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IfiwCopyLinkForm : IfiwForm
    {
        event Action<object, string> Copy;
        string LinkToDocument { get; set; }
    }
}
