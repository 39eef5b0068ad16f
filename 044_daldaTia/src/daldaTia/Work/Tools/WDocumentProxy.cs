/*
 * Wraps a non-null document profile and forwards attribute lookups to it by ID. Dispose only sets
 * a flag and never touches the wrapped profile. CreateInstance is a replaceable static factory
 * that other proxies, such as the Excel one, call to build this wrapper.
 */
using System;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
  public class WDocumentProxy : IWDocumentProxy, IDisposable
  {
    public IWDocumentProfile Document { get; protected set; }

    #region constructor/destructor
    /// <summary>
    /// Rejects null, so Document is never null after construction.
    /// </summary>
    public WDocumentProxy(IWDocumentProfile wDoc)
    {
      if(null == wDoc)
      {
        throw new ArgumentNullException("wDoc");
      }

      Document = wDoc;
    }
    #endregion

    #region IWDocumentProxy
    public object GetAttributeValueByID(WSProfileAttributeID attrID)
    {
      return Document.GetAttributeValueByID(attrID);
    }
    #endregion

    #region IDisposable pattern
    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if(!disposedValue)
      {
        // Holds no resources of its own; the flag only makes repeated calls do nothing.
        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// A public mutable field, so whatever factory is stored here is what WExcelDocumentProxy uses.
    /// </summary>
    public static Func<IWDocumentProfile, IWDocumentProxy> CreateInstance = wDoc =>
    {
      return new WDocumentProxy(wDoc);
    };
    #endregion
  }
}
