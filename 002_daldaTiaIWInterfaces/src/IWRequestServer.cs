/*
 * Declares the IWDaldaTiaServer a request targets. IWImportFile and IWRequestObjects both inherit
 * it.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("64602400-C341-4BE0-9911-26821877E73C")]
    public interface IWRequestServer
    {
        IWDaldaTiaServer daldaTiaServer { get; set; }
    }
}
