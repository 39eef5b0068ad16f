/*
 * Declares a disposable Windows Forms error banner holding a reason and file picker details. The
 * host adds it to or removes it from a ControlCollection and handles its RequestRefresh and
 * RequestClose events.
 */
using System;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IWFilePickerErrorBannerControl : IDisposable
    {
        string Reason { get; set; }
        string FilePickerUrl { get; set; }
        string FilePickerClassName { get; set; }
        void AddToControls(Control.ControlCollection controls);
        void RemoveFromControls(Control.ControlCollection controls);
        void Focus();
        event EventHandler RequestRefresh;
        event EventHandler RequestClose;
    }
}
