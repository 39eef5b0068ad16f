/*
 * Declares a COM-visible open document: its full name, a read-only flag, a settable Saved flag and
 * Activate.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("185D1AFA-05DD-4696-9A03-1E2E2E48B63C")]
    public interface IWIntegratedDocument
    {
        string FullName { get; }
        bool IsReadOnly { get; }
        bool Saved { get; set; }
        void Activate();
    }
}
