/*
 * Hosts plug-ins for Visio. It passes "visio" to the base loader, exposes the running Visio
 * application, and turns a Visio document into a document profile and a proxy. MapToActionDelegate
 * maps SupportedActions values onto seven document events, one per distinct value. Values that do
 * not convert go to the base implementation, as they do for notifications. GetOfficeDocument finds
 * the open document whose full path matches a document's file path, comparing paths without regard
 * to case.
 */
using System;
using System.Reflection;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Office.Interop.Visio;
using Application = Microsoft.Office.Interop.Visio.Application;

namespace daldaTia.Work.Tools
{
  public class VisioPlugInHost : WOfficePlugInHost, IVisioPlugInHost, IVisioPlugInHostNotifications
  {
    public enum SupportedActions
    {
      OnDocumentCreated,
      OnDocumentOpened,
      OnBeforeDocumentSave,
      OnBeforeDocumentSaveAs,
      OnBeforeDocumentClose,
      OnDocumentCloseCanceled,
      OnDocumentSaveAs,
      /// <summary>
      /// An alias with the same value as OnDocumentSaveAs. It therefore maps to DocumentSaveAs and
      /// not to BeforeDocumentSaveAs.
      /// </summary>
      SaveAs = OnDocumentSaveAs,
    };

    public enum SupportedNotifications
    {
      /// <summary>
      /// The only notification value. It is logged as unsupported and maps to no delegate.
      /// </summary>
      OnDummy = 0,
    };

    #region Constructor
    /// <summary>
    /// Does no work of its own; all state comes from the events and the base class.
    /// </summary>
    public VisioPlugInHost()
    {
    }
    #endregion

    #region event declaration
    public event WOfficeEventHandler DocumentCreated;
    public event WOfficeEventHandler DocumentOpened;
    public event WOfficeEventHandler BeforeDocumentSave;
    public event WOfficeEventHandler BeforeDocumentSaveAs;
    public event WOfficeEventHandler BeforeDocumentClose;
    public event WOfficeEventHandler DocumentCloseCanceled;
    /// <summary>
    /// The only Visio event using the save-as handler type; the others use the plain office
    /// handler.
    /// </summary>
    public event WOfficeSaveAsEventHandler DocumentSaveAs;
    #endregion
    #region IVisioPlugInHost implementation
    public object VisioApplication
    {
      get
      {
        // Null when the base Application object is not a Visio Application.
        return Application as Application;
      }
    }
    public IVisioRibbon VisioRibbon { get; set; }

    /// <summary>
    /// Null and non-document arguments both raise ArgumentOutOfRangeException. The profile is
    /// looked up by the document's full path.
    /// </summary>
    public IWDocumentProfile GetWDocument(object oDcument)
    {
      Document document = oDcument as Document;

      if(null == document)
      {
        throw new ArgumentOutOfRangeException("oDcument");
      }

      return GetWDocumentFromPath(document.FullName);
    }

    public IVisioDocumentProxy GetDocumentProxy(object oDocument)
    {
      // A non-document argument throws through GetWDocument before any proxy is built.
      return WVisioDocumentProxy.CreateInstance(GetWDocument(oDocument), oDocument);
    }
    #endregion

    #region WOfficeHostBase implementation
    public override bool LoadPlugIns()
    {
      return LoadPlugIns("visio");
    }

    protected override MulticastDelegate MapToActionDelegate(object actionEnum)
    {
      SupportedActions e;

      try
      {
        // A value that cannot be converted to SupportedActions throws and is delegated to the base
        // implementation.
        e = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
      }
      catch
      {
        return base.MapToActionDelegate(actionEnum);
      }

      MulticastDelegate d = null;

      // Each case returns the event's current invocation list, which is null when nothing is
      // subscribed.
      switch(e)
      {
        case SupportedActions.OnDocumentCreated:
          d = DocumentCreated;
          break;

        case SupportedActions.OnDocumentOpened:
          d = DocumentOpened;
          break;

        case SupportedActions.OnBeforeDocumentSave:
          d = BeforeDocumentSave;
          break;

        case SupportedActions.OnBeforeDocumentSaveAs:
          d = BeforeDocumentSaveAs;
          break;

        case SupportedActions.OnBeforeDocumentClose:
          d = BeforeDocumentClose;
          break;

        case SupportedActions.OnDocumentCloseCanceled:
          d = DocumentCloseCanceled;
          break;

        case SupportedActions.OnDocumentSaveAs:
          d = DocumentSaveAs;
          break;

        default:
          d = null;
          break;
      }

      return d;
    }

    public override object GetOfficeDocument(IWDocument wDoc)
    {
      Log.TraceEnter();

      // A null document returns null at once, before the application or the file is checked.
      if(null == wDoc)
      {
        return null;
      }

      Application oApp = Application as Application;

      if(null == oApp)
      {
        Log.Debug("word application object is null");
        Log.TraceExit();
        return null;
      }

      Microsoft.Office.Interop.Visio.Document oDocument = null;

      try
      {
        string path = wDoc.FilePath;

        // A path that no longer exists on disk returns null without searching open documents.
        if(!IWorkFile.Exists(path))
        {
          Log.Debug(string.Format("file (\"{0}\") does not exist", path));
          Log.TraceExit();
          return null;
        }

        if(oApp.Documents.Count > 0)
        {
          foreach(Microsoft.Office.Interop.Visio.Document d in oApp.Documents)
          {
            // The first document whose full path equals the document path, ignoring case, is
            // returned.
            if(0 == string.Compare(d.FullName, path, true))
            {
              Log.Debug("found matched document in document collection");
              oDocument = d;
              break;
            }
          }
        }
      }
      catch(Exception ex)
      {
        // A failure is logged, and the method returns null unless a match was assigned before the
        // exception.
        Log.PublishException(ExceptionType.LEVEL_4, ex, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
      }

      Log.TraceExit();
      return oDocument;
    }

    protected override MulticastDelegate MapToNotificationDelegate(object notificationEnum)
    {
      SupportedNotifications e;

      try
      {
        e = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
      }
      catch
      {
        return base.MapToNotificationDelegate(notificationEnum);
      }

      MulticastDelegate d = null;

      // Any value that converts is reported as unsupported, so the result is null whenever
      // conversion succeeds.
      Log.Error(string.Format("not supported notification: {0}", e));
      return d;
    }
    #endregion
  }
}
