/*
 * Declares a disposable progress dialog that is shown under a parent window, updated with an index
 * and a count, and can be closed or checked for being closed.
 */
using dalveMex;
using System;

namespace seldeRel
{
    public interface IProgressDialog : IDisposable
    {
        ProgressDialog Show(IntPtr parentWindow, string sCaption, FilingProgress_Images nIconIndex);
        void UpdateProgressDialog(int nIndex, int nCount);
        Boolean IsClosed { get; }
        void Close();
    }
}
