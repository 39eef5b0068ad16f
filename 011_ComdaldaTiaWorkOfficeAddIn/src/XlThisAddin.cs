namespace Com.daldaTia.WorkOfficeAddIn
{
  using System;
  using Microsoft.Office.Interop.Excel;
  using Office = Microsoft.Office.Core;
  using Tools = Microsoft.Office.Tools;
  using System.Windows.Forms;
  using Microsoft.Win32;
  using global::daldaTia.iwObjects;
  using global::daldaTia.Work.Tools;
  using Com.daldaTia.IWAddinInterfaces;
  using global::daldaTia.Utilities;

  using global::daldaTia.ExcelVstoAddIn;

  /// <summary>
  /// This class implements code for the Excel AddIn
  /// </summary>
  public partial class XlThisAddin : IDisposable
  {
    /// <summary>
    /// The command extensibility object.
    /// </summary>
    private Com.daldaTia.IWAddinInterfaces.IWAddinCommandExtensibility g_objIWExtensibility;

    /// <summary>
    /// The wrap commands manager.
    /// </summary>
    protected WrapCommandsManager _addinCmdMgr;

    /// <summary>
    /// The Excel application.
    /// </summary>
    private Microsoft.Office.Interop.Excel.Application _application;

    /// <summary>
    /// This will hold the instance of the class.
    /// </summary>
    private static volatile XlThisAddin _instance;

    /// <summary>
    /// The custom task pane collection.
    /// </summary>
    protected Microsoft.Office.Tools.CustomTaskPaneCollection _taskpaneCollection;

    private static readonly object syncRoot = new Object();

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static XlThisAddin Instance
    {
      get
      {
        //thread safety
        lock (syncRoot)
        {
          // The lock is taken on every read, so at most one instance is ever created.
          if (_instance == null)
          {
            _instance = new XlThisAddin();
          }
        }

        return _instance;
      }
    }

    /// <summary>     
    /// Creates the ribbon extensibility object.
    /// </summary>
    /// <returns>IRibbonExtensibility.</returns>
    internal Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
    {
      try
      {
        // Both objects are created once; repeated calls reuse them and return the same ribbon.
        if (null == _ribbon)
        {
          _ribbon = new XlRibbon();
        }
        if (null == g_objIWExtensibility)
        {
          g_objIWExtensibility = new WAddinCommandExtensibility();
        }

        // The ribbon is attached only when the current host is an ExcelPlugInHost, so the cast
        // below is never null here.
        if (WPlugInHost.ThisHost is ExcelPlugInHost)
        {
          (WPlugInHost.ThisHost as ExcelPlugInHost).ExcelRibbon = _ribbon;
        }
      }
      //NOTE: DO NOT rethrow, or everything will crash when the ribbon loads
      catch (Exception ex)
      {
        // The exception is logged and swallowed, so the method still returns whatever _ribbon
        // holds, which is null if the XlRibbon constructor threw.
        WProdCloudLog.PublishException(ExceptionType.EXCEPTION_SERIOUS, ex, "CreateRibbonExtensibilityObject");
      }
      return _ribbon;
    }

    /// <summary>
    /// Creates the ribbon extensibility.
    /// </summary>
    /// <returns>IRibbonExtensibility.</returns>
    protected Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibility()
    {
      return CreateRibbonExtensibilityObject();
    }

    /// <summary>
    /// Gets the command extensibility.
    /// </summary>
    /// <value>The command extensibility.</value>
    internal Com.daldaTia.IWAddinInterfaces.IWAddinCommandExtensibility CommandExtensibility
    {
      get
      {
        return g_objIWExtensibility;
      }
    }
    /// <summary>
    /// Returns the Excel.Application
    /// </summary>
    public Microsoft.Office.Interop.Excel.Application Application
    {
      get
      {
        // The host application is looked up only while no value is cached; a value given to the
        // setter takes precedence.
        if (_application == null)
          _application = Globals.ThisAddIn.Application;

        return _application;
      }
      set
      {
        _application = value;
      }
    }


    /// <summary>
    /// Requests the com add in automation service.
    /// </summary>
    /// <returns>System.Object.</returns>
    public object RequestComAddInAutomationService()
    {
      if (this._addinCmdMgr == null && CreateRibbonExtensibilityObject() != null)
      {
        // The manager is assigned before the host is created, so the host is built only on the
        // first request and later calls return the cached manager.
        _addinCmdMgr = _ribbon.GetWrapCommandsManager();

        WPlugInHostFactory.CreateExcelPlugInHost(_addinCmdMgr.getWOptions(), true);

        if (_ribbon != null)
        {
          (WPlugInHost.ThisHost as ExcelPlugInHost).ExcelRibbon = _ribbon;
        }
      }
      return _addinCmdMgr;
    }

    /// <summary>
    /// Gets the custom task panes.
    /// </summary>
    /// <value>The custom task panes.</value>
    public Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes
    {
      get
      {
        if (Globals.ThisAddIn != null)
        {
          // The collection is re-read on every get while Globals.ThisAddIn exists, so a value
          // given to the setter is returned only when it does not.
          _taskpaneCollection = Globals.ThisAddIn.CustomTaskPanes;
        }
        return _taskpaneCollection;

      }
      set
      {
        _taskpaneCollection = value;
      }
    }

    /// <summary>
    /// Called when [startup].
    /// </summary>
    public void OnStartup()
    {

      _ribbon.OnStartup();

      // In some cases the local WTools object may be gone after dispose
      if ( WPlugInHost.ThisHost != null)
      {
        WPlugInHost.ThisHost.OnStartup(Application);
      }
    }

    /// <summary>
    /// Called when [shutdown].
    /// </summary>
    public void OnShutdown()
    {
      try
      {
        _ribbon.OnShutdown();
        _ribbon.Dispose();
        // Clearing _ribbon makes a later Dispose skip it, so the ribbon is not disposed twice.
        _ribbon = null;

        // With the manager cleared, the next automation request builds a new manager and creates
        // the plug-in host again.
        _addinCmdMgr = null;

        g_objIWExtensibility = null;
      }
      catch{}

    }



    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }


    #endregion

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing && _ribbon != null)
      {
        _ribbon.Dispose();
        _ribbon = null;
      }
    }
  }
}
