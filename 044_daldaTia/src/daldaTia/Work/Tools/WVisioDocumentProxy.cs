using System;
using daldaTia.IWInterfaces;
using daldaTia.Work.Integration.Objects;

namespace daldaTia.Work.Tools
{
  /// <summary>
  /// The proxy a Visio plug-in gets for a drawing: its profile (when it is a Work document) and the
  /// Visio document wrapper.
  /// </summary>
  public class WVisioDocumentProxy : MarshalByRefObject, IVisioDocumentProxy
  {
    protected IWDocumentProxy WDocProxy { get; set; }

    protected IWVisioDocument OfficeDocument { get; set; }

    public WVisioDocumentProxy(IWDocumentProfile wDoc, object oDoc)
    {
      if(null != wDoc)
      {
        WDocProxy = WDocumentProxy.CreateInstance(wDoc);
      }

      OfficeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc) as IWVisioDocument;

      if(null == OfficeDocument)
      {
        throw new ArgumentOutOfRangeException("oDoc", "expect Visio document object");
      }
    }

    public object GetAttributeValueByID(WSProfileAttributeID attrID)
    {
      return WDocProxy.GetAttributeValueByID(attrID);
    }

    public bool IsWorkDocument => null != WDocProxy;

    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if(!disposedValue)
      {
        if(disposing)
        {
          WDocProxy?.Dispose();
          WDocProxy = null;
          (OfficeDocument as IDisposable)?.Dispose();
          OfficeDocument = null;
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }

    public static Func<IWDocumentProfile, object, IVisioDocumentProxy> CreateInstance = (wDoc, oDoc) =>
    {
      return new WVisioDocumentProxy(wDoc, oDoc);
    };
  }
}
