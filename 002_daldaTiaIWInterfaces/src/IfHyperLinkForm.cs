/*
 * Hyperlink form in which the target and the selection flag are write-only, while the link text
 * can be read and written.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IfHyperLinkForm : IfiwForm
    {
        Boolean SelectionInDocument { set; }
        string HyperlinkText { get; set; }
        string Hyperlink { set; }
        void HyperLinkFormInitialize();
    }
}
