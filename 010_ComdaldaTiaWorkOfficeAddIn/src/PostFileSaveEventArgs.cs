/*
 * Event data bundling the pre-save add-in file, a virtual document, fixed-format export settings
 * and the Office application.
 */
using System;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
  public class PostFileSaveEventArgs : EventArgs
  {
    #region Public Attributes

    public IWAddinFile PreSaveFile { get; set; }

    public IWDocument VirtualDocument { get; set; }

    public IExportAsFixedFormatParams FixedFormatParams { get; set; }

    public IWOfficeApplication OfficeApplication { get; set; }

    /// <summary>
    /// Defaults to false until set.
    /// </summary>
    public Boolean Cancel { get; set; } = false;

    #endregion
  }
}
