using System;
using Microsoft.Win32;

namespace daldaTia.IWInterfaces
{
    //DO NOT Add ComVisible(true), because this is for static object only.
    public interface IWFormInspector : IWAutomationInspector
    {
        /// <summary>
        /// Get window handle of main form.
        /// </summary>
        IntPtr WindowHandle { get; }
    }
}
