using System;
using System.Linq;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.Work.Integration.Objects;

namespace daldaTia.Work.Tools
{
  /// <summary>
  /// The proxy a Word plug-in gets for a document: its profile (when it is a Work document) and
  /// the Word document wrapper, through which the plug-in writes the footer and the custom
  /// document properties from the profile.
  /// </summary>
  public class WWordDocumentProxy : MarshalByRefObject, IWordDocumentProxy
  {
    protected IWDocumentProxy WDocProxy { get; set; }

    protected IWDocument WDocument { get; set; }

    protected IWWordDocument OfficeDocument { get; set; }

    public WWordDocumentProxy(IWDocumentProfile wDoc, object oDoc)
    {
      if(null != wDoc)
      {
        WDocProxy = WDocumentProxy.CreateInstance(wDoc);
        WDocument = (wDoc as WDocumentProfile)?.WDocument;
      }

      OfficeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc) as IWWordDocument;

      if(null == OfficeDocument)
      {
        throw new ArgumentOutOfRangeException("oDoc", "expect Word document object");
      }
    }

    public object GetAttributeValueByID(WSProfileAttributeID attrID)
    {
      return WDocProxy.GetAttributeValueByID(attrID);
    }

    public bool IsWorkDocument => null != WDocProxy;

    /// <summary>
    /// The footer is the document's file name in the caption format of the options.
    /// </summary>
    public bool InsertOrUpdateFooter(bool updateOnly = false)
    {
      string footer = WDocumentManager.GetFormattedFileName(WDocument, WPlugInHost.ThisHost?.WOptions, IWEnumCaptionFormatType.PullDown);
      return ((IWOfficeDocument)OfficeDocument).InsertOrUpdateFooter(footer, updateOnly);
    }

    public IOfficeCustomDocumentProperty AddOrUpdateCustomDocumentProperty(WSProfileAttributeID wAttrID)
    {
      return Wrap(OfficeDocument.AddOrUpdateCustomDocumentProperty(wAttrID, WDocument));
    }

    public bool RemoveCustomDocumentProperty(WSProfileAttributeID wAttrID)
    {
      return OfficeDocument.RemoveCustomDocumentProperty(wAttrID);
    }

    public bool UpdateCustomDocumentProperties()
    {
      return OfficeDocument.UpdateCustomDocumentProperties(WDocument);
    }

    public IOfficeCustomDocumentProperty GetCustomDocumentProperty(WSProfileAttributeID wAttrID)
    {
      return Wrap(OfficeDocument.GetExistingCustomDocumentProperty(wAttrID));
    }

    public IOfficeCustomDocumentProperty[] GetCustomDocumentProperties()
    {
      return OfficeDocument.GetExistingCustomDocumentProperties()?.Select(Wrap).ToArray();
    }

    public bool CustomDocumentPropertyExists => OfficeDocument.CustomDocumentPropertyExists;

    public IOfficeCustomDocumentProperty InsertCustomDocumentPropertyInFooter(WSProfileAttributeID wAttrID)
    {
      return Wrap(OfficeDocument.InsertCustomDocumentPropertyInFooter(wAttrID, WDocument));
    }

    private static IOfficeCustomDocumentProperty Wrap(IWCustomDocumentProperty p)
    {
      return p == null ? null : new CustomDocumentProperty(p);
    }

    /// <summary>A custom document property as plug-ins see it.</summary>
    private sealed class CustomDocumentProperty : MarshalByRefObject, IOfficeCustomDocumentProperty
    {
      private readonly IWCustomDocumentProperty p;

      public CustomDocumentProperty(IWCustomDocumentProperty p)
      {
        this.p = p;
      }

      public WSProfileAttributeID AttributeID => p.AttributeID;
      public string PropertyName => p.PropertyName;
      public object PropertyValue => p.PropertyValue;
      public Type PropertyDataType => p.PropertyValue?.GetType();
    }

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

    public static Func<IWDocumentProfile, object, IWordDocumentProxy> CreateInstance = (wDoc, oDoc) =>
    {
      return new WWordDocumentProxy(wDoc, oDoc);
    };
  }
}
