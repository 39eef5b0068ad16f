/*
 * Declares two IDispatch-only COM interfaces with fixed Guids: IWOfficeTaskPane returns the pane
 * HTML as a string, and IWOfficeTaskPaneEvents is a sink with OnPaneLoaded, both at DispId 1.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    Guid("65b17771-f977-4204-bf6c-eaf418ec4069")]
    public interface IWOfficeTaskPane
    {
        [DispId(1)]
        string GetDaldaTiaPaneHTML();
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    Guid("7b60f5d3-134a-4cfe-a02d-50d66d453cd8")]
    public interface IWOfficeTaskPaneEvents
    {
        [DispId(1)]
        void OnPaneLoaded(object sender);
    }
}
