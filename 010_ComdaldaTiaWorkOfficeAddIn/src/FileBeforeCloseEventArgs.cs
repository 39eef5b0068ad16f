/*
 * Event data for a file about to close: the add-in file, its Office application, and a skip-save
 * flag.
 */
using System;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
  public class FileBeforeCloseEventArgs : EventArgs
  {
    #region Public Attributes

    public IWAddinFile AddinFile { get; set; }

    public IWOfficeApplication OfficeApplication { get; set; }

    public Boolean SkipSaveOnClose { get; set; } = false;

    #endregion
  }
}
