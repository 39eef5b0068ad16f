/*
 * Declares a COM-visible interface that combines three base interfaces and exposes a settable file
 * name, read-only results and a settable operation setting.
 */
using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
  [ComVisible(true)]

  [Guid("09E416F4-9678-486F-A731-861318E42C40")]
  public interface IWAddinReOpenDriveFile : IWAddinBaseInterface2, IWCommand, IWCmdException
  {
    string FileName { get; set; }
    
    string ReturnedFileName { get; }

    IWAddinFile ReturnedAddinFile { get; }

    string Request2ClosedFileName { get; }

    IWEnumAttemptFileOperation AttemptFileOperation { get; set; }
  }
}
