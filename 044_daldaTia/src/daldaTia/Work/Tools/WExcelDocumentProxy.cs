/*
 * Pairs an optional document profile with a required Excel document wrapper and exposes them as
 * one proxy. The constructor wraps the profile through the WDocumentProxy factory when one is
 * given, and builds the Excel wrapper through WOfficeDocumentFactory. IsWorkDocument reports
 * whether a profile was present, and attribute lookups go through that profile. Dispose releases
 * both wrappers once, in order. Deriving from MarshalByRefObject lets the proxy be used across
 * application domains by reference.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.Work.Integration.Objects;

namespace daldaTia.Work.Tools
{
  public class WExcelDocumentProxy : MarshalByRefObject, IExcelDocumentProxy
  {
    protected IWDocumentProxy WDocProxy { get; set; }

    protected IWExcelDocument OfficeDocument { get; set; }

    #region constructor/destructor
    public WExcelDocumentProxy(IWDocumentProfile wDoc, object oDoc)
    {
      // A null profile is allowed and leaves WDocProxy null, which makes IsWorkDocument false.
      if(null != wDoc)
      {
        WDocProxy = WDocumentProxy.CreateInstance(wDoc);
      }

      OfficeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc) as IWExcelDocument;

      // The factory result must be an Excel document; anything else, including a null oDoc that
      // yields no wrapper, raises ArgumentOutOfRangeException.
      if(null == OfficeDocument)
      {
        throw new ArgumentOutOfRangeException("oDoc", "expect Excel document object");
      }
    }
    #endregion

    #region IWDocumentProxy implementation
    /// <summary>
    /// Requires IsWorkDocument to be true, because WDocProxy is null otherwise.
    /// </summary>
    public object GetAttributeValueByID(WSProfileAttributeID attrID)
    {
      return WDocProxy.GetAttributeValueByID(attrID);
    }
    #endregion

    #region IDisposable pattern
    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if(!disposedValue)
      {
        // Both wrappers are disposed and cleared, so a second Dispose call does nothing.
        if(disposing)
        {
          if(WDocProxy != null)
          {
            WDocProxy.Dispose();
            WDocProxy = null;
          }

          if(OfficeDocument != null)
          {
            ((IDisposable)OfficeDocument).Dispose();
            OfficeDocument = null;
          }
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }
    #endregion

    #region IExcelDocumentProxy
    public bool IsWorkDocument
    {
      get
      {
        return null != WDocProxy;
      }
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// A replaceable factory used by ExcelPlugInHost.GetDocumentProxy. It inherits the
    /// constructor's rule that oDoc must be an Excel document.
    /// </summary>
    public static Func<IWDocumentProfile, object, IExcelDocumentProxy> CreateInstance = (wDoc, oDoc) =>
    {
      return new WExcelDocumentProxy(wDoc, oDoc);
    };
    #endregion
  }
}
