/*
 * Event data holding only the name of a deleted file.
 */
using System;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
  public class FileDeletedEventArgs : EventArgs
  {
    #region Public Attributes

    public string FileName { get; set; }

    #endregion
  }
}
