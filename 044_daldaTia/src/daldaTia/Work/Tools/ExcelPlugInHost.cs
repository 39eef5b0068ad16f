/*
 * Hosts plug-ins for Excel. It passes "excel" to the base loader, exposes the running Excel
 * application, and turns a workbook object into the document profile and proxy used elsewhere. The
 * two Map overrides turn an enum value into the delegate behind the matching event, and values
 * that do not convert to this class's enums go to the base implementation. GetOfficeDocument works
 * the other way: it finds the open workbook whose full path matches a document's file path,
 * looking in protected view first.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;

namespace daldaTia.Work.Tools
{
  public class ExcelPlugInHost : WOfficePlugInHost, IExcelPlugInHost, IExcelPlugInHostNotifications
  {
    #region event declaration
    public enum SupportedActions
    {
      OnNewWorkbook,
      OnWorkbookOpen,
      OnWorkbookBeforeSave,
      OnWorkbookAfterSave,
      OnWorkbookBeforeClose,
      OnWorkbookBeforePrint,
      OnWorkbookSaveAs,
      /// <summary>
      /// An alias with the same value as OnWorkbookSaveAs, so either name maps to the
      /// WorkbookSaveAs event.
      /// </summary>
      SaveAs = OnWorkbookSaveAs,
    };

    /// <summary>
    /// Holds only a placeholder. MapToNotificationDelegate logs any value that converts as
    /// unsupported and returns null.
    /// </summary>
    public enum SupportedNotifications
    {
      OnDummy = 0,
    };

    public event WOfficeEventHandler NewWorkbook;

    public event WOfficeEventHandler WorkbookOpen;

    public event WOfficeEventHandler WorkbookBeforeSave;

    public event WWorkbookAfterSaveEventHandler WorkbookAfterSave;

    public event WOfficeEventHandler WorkbookBeforeClose;

    public event WOfficeEventHandler WorkbookBeforePrint;

    public event WOfficeSaveAsEventHandler WorkbookSaveAs;
    #endregion

    #region IExcelPlugInHost implementation

    /// <summary>
    /// Null when the base Application object is not an Excel Application.
    /// </summary>
    public object ExcelApplication => Application as Application;

    public IExcelRibbon ExcelRibbon { get; set; }

    /// <summary>
    /// Both null and non-workbook arguments raise ArgumentOutOfRangeException. The profile is then
    /// looked up by the workbook's full path.
    /// </summary>
    public IWDocumentProfile GetWDocument(object oWorkbook)
    {
      Workbook workbook = oWorkbook as Workbook;

      if(null == workbook)
      {
        throw new ArgumentOutOfRangeException("oWorkbook");
      }

      return GetWDocumentFromPath(workbook.FullName);
    }

    public IExcelDocumentProxy GetDocumentProxy(object oWorkbook)
    {
      // Throws through GetWDocument for a non-workbook argument. A null profile still produces a
      // proxy, whose IsWorkDocument is then false.
      return WExcelDocumentProxy.CreateInstance(GetWDocument(oWorkbook), oWorkbook);
    }
    #endregion

    #region WOfficeHostBase implementation
    public override bool LoadPlugIns()
    {
      return LoadPlugIns("excel");
    }

    protected override MulticastDelegate MapToActionDelegate(object actionEnum)
    {
      SupportedActions e;

      try
      {
        // A value that cannot be converted to SupportedActions throws here and is handed to the
        // base implementation.
        e = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
      }
      catch
      {
        return base.MapToActionDelegate(actionEnum);
      }

      MulticastDelegate d;

      // Each case returns the event's current invocation list, which is null when nothing is
      // subscribed.
      switch(e)
      {
        case SupportedActions.OnNewWorkbook:
          d = NewWorkbook;
          break;

        case SupportedActions.OnWorkbookOpen:
          d = WorkbookOpen;
          break;

        case SupportedActions.OnWorkbookBeforeSave:
          d = WorkbookBeforeSave;
          break;

        case SupportedActions.OnWorkbookAfterSave:
          d = WorkbookAfterSave;
          break;

        case SupportedActions.OnWorkbookBeforeClose:
          d = WorkbookBeforeClose;
          break;

        case SupportedActions.OnWorkbookBeforePrint:
          d = WorkbookBeforePrint;
          break;

        case SupportedActions.OnWorkbookSaveAs:
          d = WorkbookSaveAs;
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
      Application oApp = Application as Application;

      if(null == oApp)
      {
        Log.Debug("excel application object is null");
        Log.TraceExit();
        return null;
      }

      Workbook oWorkbook = null;

      try
      {
        string path = wDoc.FilePath;

        if(!IWorkFile.Exists(path))
        {
          Log.Debug(System.String.Format("file (\"{0}\") does not exist", path));
          Log.TraceExit();
          return null;
        }

        // Protected-view windows are searched first. A workbook found there skips the Workbooks
        // collection search below.
        if(oApp.ProtectedViewWindows.Count > 0)
        {
          foreach(ProtectedViewWindow w in oApp.ProtectedViewWindows)
          {
            // Paths compare case-insensitively, so C:\Docs\A.xlsx matches c:\docs\a.xlsx.
            if((w.Workbook != null) && (0 == System.String.Compare(w.Workbook.FullName, path, true)))
            {
              Log.Debug("found matched workbook in protected view mode");
              oWorkbook = w.Workbook;
              break;
            }
          }
        }

        if((null == oWorkbook) && (oApp.Workbooks.Count > 0))
        {
          foreach(Workbook wb in oApp.Workbooks)
          {
            if(0 == System.String.Compare(wb.FullName, path, true))
            {
              Log.Debug("found matched workbook in workbook collection");
              oWorkbook = wb;
              break;
            }
          }
        }
      }
      catch(Exception ex)
      {
        // A COM or lookup failure is logged, and the method returns whatever match was assigned
        // before the failure, otherwise null.
        Log.PublishException(ExceptionType.LEVEL_4, ex, System.String.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
      }

      Log.TraceExit();
      return oWorkbook;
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

      // Every value that converts to SupportedNotifications is unsupported, so the result is
      // always null.
      Log.Error(String.Format("not supported notification: {0}", e));
      return d;
    }
    #endregion

    #region Helper methods
    /// <summary>
    /// Releases the COM reference when o is not null; any exception from the release is ignored.
    /// </summary>
    void StaticComRelease(object o)
    {
      try
      {
        if(o != null)
        {
          Marshal.ReleaseComObject(o);
        }
      }
      catch
      {
      }
    }
    #endregion
  }
}
