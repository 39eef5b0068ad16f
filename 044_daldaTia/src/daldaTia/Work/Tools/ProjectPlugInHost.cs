/*
 * Hosts plug-ins for Microsoft Project. It passes "project" to the base loader, exposes the
 * running Project application, and turns a project object into a document profile and a proxy.
 * MapToActionDelegate converts an action value to SupportedActions and returns the delegate behind
 * the matching event. Values that fail conversion go to the base, as they do in
 * MapToNotificationDelegate. GetOfficeDocument finds the open project whose full path matches a
 * document's file path, searching only the Projects collection.
 */
using System;
using System.Reflection;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using Microsoft.Office.Interop.MSProject;
using Application = Microsoft.Office.Interop.MSProject.Application;

namespace daldaTia.Work.Tools
{
  public class ProjectPlugInHost : WOfficePlugInHost, IProjectPlugInHost, IProjectPlugInHostNotifications
  {
    #region event declaration
    public enum SupportedActions
    {
      OnNewProject,
      OnProjectOpen,
      OnProjectAfterSave,
      OnProjectBeforeClose,
      OnProjectBeforePrint,
      OnProjectBeforeSave,
      /// <summary>
      /// An alias with the same value as OnProjectBeforeSave, so SaveAs maps to the
      /// ProjectBeforeSave event.
      /// </summary>
      SaveAs = OnProjectBeforeSave,
    };

    public enum SupportedNotifications
    {
      /// <summary>
      /// The only notification value. It is logged as unsupported and maps to no delegate.
      /// </summary>
      OnDummy = 0,
    };

    public event WOfficeEventHandler ProjectOpen;

    public event WOfficeEventHandler NewProject;

    /// <summary>
    /// Uses the save-as handler type, as ProjectBeforeSave does, unlike the other project events.
    /// </summary>
    public event WOfficeSaveAsEventHandler ProjectAfterSave;

    public event WOfficeEventHandler ProjectBeforeClose;

    public event WOfficeEventHandler ProjectBeforePrint;

    public event WOfficeSaveAsEventHandler ProjectBeforeSave;
    #endregion

    #region IProjectPlugInHost implementation

    public object ProjectApplication => Application as Application;

    public IProjectRibbon ProjectRibbon { get; set; }

    public IWDocumentProfile GetWDocument(object oProject)
    {
      // Null and non-project arguments both fail this type pattern and raise
      // ArgumentOutOfRangeException.
      if(!(oProject is Project project))
      {
        throw new ArgumentOutOfRangeException("oProject");
      }

      return GetWDocumentFromPath(project.FullName);
    }

    public IProjectDocumentProxy GetDocumentProxy(object oProject)
    {
      // A non-project argument throws through GetWDocument before any proxy is built.
      return WProjectDocumentProxy.CreateInstance(GetWDocument(oProject), oProject);
    }
    #endregion

    #region WOfficeHostBase implementation
    public override bool LoadPlugIns()
    {
      return LoadPlugIns("project");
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

      MulticastDelegate d;

      // Each case returns the event's current invocation list, which is null when nothing is
      // subscribed.
      switch(e)
      {
        case SupportedActions.OnNewProject:
          d = NewProject;
          break;

        case SupportedActions.OnProjectOpen:
          d = ProjectOpen;
          break;

        case SupportedActions.OnProjectAfterSave:
          d = ProjectAfterSave;
          break;

        case SupportedActions.OnProjectBeforeClose:
          d = ProjectBeforeClose;
          break;

        case SupportedActions.OnProjectBeforePrint:
          d = ProjectBeforePrint;
          break;

        case SupportedActions.OnProjectBeforeSave:
          d = ProjectBeforeSave;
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
      // Null when the base Application object is not a Project Application.
      Application oApp = Application as Application;

      if(null == oApp)
      {
        Log.Debug("word application object is null");
        Log.TraceExit();
        return null;
      }

      Project oProject = null;

      try
      {
        string path = wDoc.FilePath;

        if(!IWorkFile.Exists(path))
        {
          Log.Debug(string.Format("file (\"{0}\") does not exist", path));
          Log.TraceExit();
          return null;
        }

        if(oApp.Projects.Count > 0)
        {
          foreach(Project p in oApp.Projects)
          {
            // The first project whose full path equals the document path, ignoring case, is
            // returned.
            if(0 == string.Compare(p.FullName, path, true))
            {
              Log.Debug("found matched document in document collection");
              oProject = p;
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
      return oProject;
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

      // Any value that converts is reported as unsupported, so this method returns null whenever
      // conversion succeeds.
      Log.Error(string.Format("not supported notification: {0}", e));
      return d;
    }
    #endregion
  }
}
