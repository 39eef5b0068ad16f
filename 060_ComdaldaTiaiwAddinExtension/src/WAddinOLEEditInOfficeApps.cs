/*
 * Four COM-registered add-in commands for link handling in a host application: insert link, edit
 * links, import links and replace links. Each derives from WAddinBaseCommand and implements
 * IWAddinFilesHandler. The host first assigns the current document through ActiveFile, then reads
 * AttemptFileOperation, SelectedFiles and SelectedCommandIndex. Enabled gates the command on the
 * host name, the active file, the server connection, the open document count and whether the host
 * is embedded in another container. Execute repeats the file and container checks, requires that
 * MiscUtil resolve a document from the active file, and clears the selected-file list. If an
 * exception escapes the checks it is logged, shown in a themed error box, and Execute returns -1.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;


namespace Com.daldaTia.iwAddinExtension
  {
  #region WAddinInsertLink

  /// <summary>
  /// Insert-link command, registered under a fixed Guid and ProgId so COM clients can create it.
  /// ClassInterfaceType.None exposes no generated class interface, so callers reach it only through
  /// the interfaces it implements. Its attempted operation is open-for-insert-link, and it is the
  /// only command here whose SelectionType can be reassigned.
  /// </summary>
  [ComVisible(true)]
  [Guid("D9363320-E0E5-4e43-92A6-2B3ECC5CAAD4")]
  [ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertLink")]
  [ClassInterface(ClassInterfaceType.None)]
  [Serializable]
  class WAddinInsertLink : Com.daldaTia.iwAddinObjects.WAddinBaseCommand, Com.daldaTia.IWAddinInterfaces.IWAddinFilesHandler
    {
    #region "variables"

    /// <summary>
    /// Starts as single selection; the SelectionType setter lets the host replace it.
    /// </summary>
    private IWEnumSelectionType _selectionType;
    /// <summary>
    /// Reported through SelectedCommandIndex; nothing in this class changes it from 0.
    /// </summary>
    private int _selectedCmdIdx = 0;
    private IWEnumAttemptFileOperation _enumAttFileOps;
    /// <summary>
    /// Supplied by the host through ActiveFile. While it is null, Enabled returns false (unless the
    /// host-name check passes first) and Execute shows the no-document message and returns -1.
    /// </summary>
    private IWAddinFile _wsFile = null;
    /// <summary>
    /// Left null until an entry must be added, so SelectedFiles can return null to the host.
    /// </summary>
    private WAddinFiles _aFiles = null;
    private MiscUtil _miscUtil;

    #endregion
    /// <summary>
    /// constructor
    /// </summary>
    public WAddinInsertLink()
      {
      // The same helper serves both the supported-host test in Enabled and the document lookup in
      // Execute.
      _miscUtil = new MiscUtil();
      Name = "Com.daldaTia.iwAddinExtension.WAddinInsertLink";
      CommandType = IWCommandType.IW_CMD_TYPE_INSTRDOC;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_INSERTLINK;
      Screentip = "";
      Label = Properties.LocalizedResources.LABEL_INSERTLINK;
      // Chained assignment gives Description and Supertip the same localized text.
      Description = Supertip = Properties.LocalizedResources.SUPERTIP_WSINSERTLINK;
      _selectionType = IWEnumSelectionType.IW_CMD_ONE_SELECT;
      _selectedCmdIdx = 0;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_INSERTLINK;
      }

    #region "command properties"
    public override IWEnumSelectionType SelectionType
      {
      get
        {
        return _selectionType;
        }
      set
        {
        _selectionType = value;
        }
      }

    /// <summary>
    /// This is a read only property.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // The host name is lower-cased with the invariant culture before the substring test, so
        // any capitalisation matches. A matching host is enabled before the file, connection,
        // document-count and container checks are reached.
        if (ApplicationName.ToLowerInvariant().Contains("visio"))
          return true;

        // Without an active file, or without a server connection, the command cannot act, so it is
        // disabled.
        if (_wsFile == null || ConnectionMode == IWEnumConnectionMode.IW_EN_NO_SERVER_CONNECTION)
          return false;

        // Since && binds tighter than ||, this reads as unsupported OR (object present AND zero
        // documents). A null ApplicationObject therefore skips the document count and does not
        // disable the command by itself. A supported host with 0 open documents gives true &&
        // (true && true) negated only on the first part, so the second part decides and the
        // command is disabled.
        if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject) || ApplicationObject != null && BaseOfficeAppPatcher.GetDocumentCount(ApplicationObject, false, false) == 0)
          return false;

        // An instance embedded in another container is disabled even when every earlier check
        // passed.
        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          return false;

        // The base class has the final say only after all local conditions allow the command.
        return base.Enabled;
      }
    }

    #endregion

    #region "command method override"

    /// <summary>
    /// IWAddinFilesHandler.ActiveFile setter/getter
    /// </summary>
    public IWAddinFile ActiveFile
      {
      get { return _wsFile; }
      set { _wsFile = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.AttemptFileOperation setter/getter
    /// </summary>
    public IWEnumAttemptFileOperation AttemptFileOperation
      {
      get { return _enumAttFileOps; }
      set { _enumAttFileOps = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedFiles setter/getter
    /// </summary>
    public IWAddinFiles SelectedFiles
      {
      get { return _aFiles; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedCommandIndex setter/getter
    /// </summary>
    public int SelectedCommandIndex
      {
      get { return _selectedCmdIdx; }
      }

    /// <summary>
    /// This function is called when addin is  activated
    /// </summary>
    /// <returns>int 0 on success -1 on failure</returns>
    public override long Execute()
      {
      try
        {
        // Execute does not rely on Enabled having been checked, so it repeats the active-file test
        // and tells the user when there is nothing to act on.
        if (_wsFile == null)
          {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_NO_AVAILABLE_DOCUMENT, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
          }

        // Inside another container it returns -1 with no message, matching the silent disabling in
        // Enabled.
        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          {
          return -1;
          }

        // The active file must resolve, through MiscUtil and this command, to a document object. A
        // null result shows a localized explanation and returns -1 before the selected-file list
        // is touched.
        if(_miscUtil.GetWDocumentFromPath(this, _wsFile) == null)
        {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
        }
        try
          {
          // Clearing first keeps a list from an earlier run from being reported again through
          // SelectedFiles. A null list is left null here rather than created.
          if (_aFiles != null)
            _aFiles.Clear();

          string sFilePath = "";
          if (!string.IsNullOrEmpty(sFilePath))
            {
            WAddinFile link = new WAddinFile();
            link.FullName = sFilePath;
            // The list is created lazily at the first addition.
            if (_aFiles == null)
              _aFiles = new WAddinFiles();
            _aFiles.Add(link);
            }
          }
        catch (System.Exception ex)
          {
          // Marks the command as cancelled so the caller can see the edit did not complete, then
          // logs the exception.
          this.CommandExecuteStatus = IWCommandExecuteStatus.IW_EN_CANCEL_EDIT;
          Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

          // The using block limits visual theming to the error dialog and disposes the scope as
          // soon as the box closes.
          using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
            {
            iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
            }
          // A failure while building the selected-file list is reported to the caller as -1.
          return -1;
          }
        }
      catch (System.Exception ex)
        {
        // Catches failures in the checks themselves, including the message boxes and the document
        // lookup, and handles them the same way as the inner handler.
        this.CommandExecuteStatus = IWCommandExecuteStatus.IW_EN_CANCEL_EDIT;
        Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

        using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
          {
          iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
          }
        return -1;
        }
      // Reached only when every check passed and no exception was thrown.
      return 0;
      }

    #endregion
    }

  #endregion

  #region WAddinEditLinks

  /// <summary>
  /// Edit-links command, public and excluded from coverage measurement. It follows the insert-link
  /// pattern with the edit-link operation and a fixed single-command index. Unlike the insert
  /// command, Execute runs the base implementation before its own checks.
  /// </summary>
  [ExcludeFromCodeCoverage]
  [ComVisible(true)]
  [Guid("C5E641CE-7903-4C25-A218-7E288FD0FEEE")]
  [ProgId("Com.daldaTia.iwAddinExtension.WAddinEditLinks")]
  [ClassInterface(ClassInterfaceType.None)]
  [Serializable]
  public class WAddinEditLinks : Com.daldaTia.iwAddinObjects.WAddinBaseCommand, Com.daldaTia.IWAddinInterfaces.IWAddinFilesHandler
    {
    #region "variables"

    /// <summary>
    /// Reported to the host through AttemptFileOperation and assignable through its setter.
    /// </summary>
    private IWEnumAttemptFileOperation _enumAttFileOps;
    /// <summary>
    /// Supplied by the host through ActiveFile; Enabled and Execute both read it.
    /// </summary>
    private IWAddinFile _wsFile = null;
    /// <summary>
    /// Stays null until an entry must be added, so SelectedFiles can return null.
    /// </summary>
    private WAddinFiles _aFiles = null;
    /// <summary>
    /// Exposed read-only through SelectedCommandIndex and fixed at 0 by the constructor.
    /// </summary>
    private int _selectedCommandIndex = 0;
    private MiscUtil _miscUtil;
    #endregion

    /// <summary>
    /// constructor
    /// </summary>
    public WAddinEditLinks()
      {
      _miscUtil = new MiscUtil();
      Name = "Com.daldaTia.iwAddinExtension.WAddinEditLinks";
      CommandType = IWCommandType.IW_CMD_TYPE_INSTRDOC;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_EDITLINK;
      Screentip = "";
      Label = Properties.LocalizedResources.LABEL_EDITLINKS;
      Description = Supertip = Properties.LocalizedResources.SUPERTIP_WSEDITLINKS;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_EDITLINK;
      _selectedCommandIndex = 0;
      }

    #region "command properties"

    /// <summary>
    /// This is a read only property.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // Hosts whose lower-cased name contains the substring are enabled before any other check
        // runs.
        if (ApplicationName.ToLowerInvariant().Contains("visio"))
          return true;

        if (_wsFile == null || ConnectionMode == IWEnumConnectionMode.IW_EN_NO_SERVER_CONNECTION)
          return false;

        // Because && binds tighter than ||, a null ApplicationObject skips the document count.
        // Only an unsupported host, or a present host with zero documents, disables the command
        // here.
        if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject) || ApplicationObject != null && BaseOfficeAppPatcher.GetDocumentCount(ApplicationObject, false, false) == 0)
          return false;

        // Embedded hosts are disabled last, after the cheaper field checks.
        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          return false;

        return base.Enabled;
      }
    }

    #endregion

    #region "command method override"

    /// <summary>
    /// IWAddinFilesHandler.ActiveFile setter/getter
    /// </summary>
    public IWAddinFile ActiveFile
      {
      get { return _wsFile; }
      set { _wsFile = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.AttemptFileOperation setter/getter
    /// </summary>
    public IWEnumAttemptFileOperation AttemptFileOperation
      {
      get { return _enumAttFileOps; }
      set { _enumAttFileOps = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedFiles setter/getter
    /// </summary>
    public IWAddinFiles SelectedFiles
      {
      get { return _aFiles; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedCommandIndex setter/getter
    /// </summary>
    public int SelectedCommandIndex
      {
      get { return _selectedCommandIndex; }
      }

    /// <summary>
    /// This function is called when addin is  activated
    /// </summary>
    /// <returns>int 0 on success -ve on failure</returns>
    public override long Execute()
      {
      // The base Execute runs before the active-file check, so it runs even when Execute later
      // returns -1. Its return value is discarded.
      base.Execute();
      try
        {
        if (_wsFile == null)
          {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_NO_AVAILABLE_DOCUMENT, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
          }

        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          {
          return -1;
          }

        // A null document result stops the command with an explanatory message before the file
        // list is cleared.
        if (_miscUtil.GetWDocumentFromPath(this, _wsFile) == null)
        {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
        }
        try
          {
          // Empties any previous selection so only results from this run are reported.
          if (_aFiles != null)
            _aFiles.Clear();

          string sFilePath = "";
          if (!string.IsNullOrEmpty(sFilePath))
            {
            WAddinFile link = new WAddinFile();
            link.FullName = sFilePath;
            if (_aFiles == null)
              _aFiles = new WAddinFiles();
            _aFiles.Add(link);
            }
          }
        catch (System.Exception ex)
          {
          // Flags the command as cancelled before logging and showing the themed error box.
          this.CommandExecuteStatus = IWCommandExecuteStatus.IW_EN_CANCEL_EDIT;
          Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

          using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
            {
            iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
            }
          }
        }
      catch (System.Exception ex)
        {
        // Outer failures are cancelled, logged, shown and returned as -1.
        this.CommandExecuteStatus = IWCommandExecuteStatus.IW_EN_CANCEL_EDIT;
        Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

        using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
          {
          iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
          }
        return -1;
        }
      return 0;
      }

    #endregion
    }

  #endregion

  #region WAddinEditImportLinks

  /// <summary>
  /// Import-links command. It is internal to the assembly but still COM-visible under its Guid and
  /// ProgId, and uses the import/export file operation. Unlike the insert and edit commands, its
  /// exception handlers do not change CommandExecuteStatus.
  /// </summary>
  [ExcludeFromCodeCoverage]
  [ComVisible(true)]
  [Guid("3ED9F8D3-6135-4D11-A345-56D61703C55C")]
  [ProgId("Com.daldaTia.iwAddinExtension.WAddinEditImportLinks")]
  [ClassInterface(ClassInterfaceType.None)]
  [Serializable]
  internal class WAddinEditImportLinks : Com.daldaTia.iwAddinObjects.WAddinBaseCommand, Com.daldaTia.IWAddinInterfaces.IWAddinFilesHandler
    {
    #region "variables"

    /// <summary>
    /// Set to the import/export operation in the constructor; the host may change it through
    /// AttemptFileOperation.
    /// </summary>
    private IWEnumAttemptFileOperation _enumAttFileOps;
    /// <summary>
    /// Supplied by the host through ActiveFile; Enabled and Execute both read it.
    /// </summary>
    private IWAddinFile _wsFile = null;
    /// <summary>
    /// Stays null until an entry must be added, so SelectedFiles can return null.
    /// </summary>
    private WAddinFiles _aFiles = null;
    private int _selectedCommandIndex = 0;
    private MiscUtil _miscUtil;

    #endregion

    /// <summary>
    /// constructor
    /// </summary>
    public WAddinEditImportLinks()
      {
      _miscUtil = new MiscUtil();
      Name = "Com.daldaTia.iwAddinExtension.WAddinEditImportLinks";
      CommandType = IWCommandType.IW_CMD_TYPE_INSTRDOC;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_IMPORTEXPORT;
      Screentip = "";
      Label = Properties.LocalizedResources.LABEL_IMPORTLINKS;
      Description = Supertip = Properties.LocalizedResources.SUPERTIP_WSIMPORTLINKS;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_IMPORTEXPORT;
      _selectedCommandIndex = 0;
      }

    #region "command properties"

    /// <summary>
    /// This is a read only property.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // A host whose name matches, in any case, is enabled at once.
        if (ApplicationName.ToLowerInvariant().Contains("visio"))
          return true;

        if (_wsFile == null || ConnectionMode == IWEnumConnectionMode.IW_EN_NO_SERVER_CONNECTION)
          return false;

        // The same precedence rule applies: the document count is consulted only when
        // ApplicationObject is non-null.
        if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject) || ApplicationObject != null && BaseOfficeAppPatcher.GetDocumentCount(ApplicationObject, false, false) == 0)
          return false;

        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          return false;

        return base.Enabled;
      }
    }

    #endregion

    #region "command method override"

    /// <summary>
    /// IWAddinFilesHandler.ActiveFile setter/getter
    /// </summary>
    public IWAddinFile ActiveFile
      {
      get { return _wsFile; }
      set { _wsFile = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.AttemptFileOperation setter/getter
    /// </summary>
    public IWEnumAttemptFileOperation AttemptFileOperation
      {
      get { return _enumAttFileOps; }
      set { _enumAttFileOps = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedFiles setter/getter
    /// </summary>
    public IWAddinFiles SelectedFiles
      {
      get { return _aFiles; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedCommandIndex setter/getter
    /// </summary>
    public int SelectedCommandIndex
      {
      get { return _selectedCommandIndex; }
      }

    /// <summary>
    /// This function is called when addin is  activated
    /// </summary>
    /// <returns>int 0 on success -ve on failure</returns>
    public override long Execute()
      {
      try
        {
        // The active file is checked again here, since the host may call Execute without reading
        // Enabled.
        if (_wsFile == null)
          {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_NO_AVAILABLE_DOCUMENT, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
          }


        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          {
          return -1;
          }
        // The active file must map to a document object; otherwise the user sees the localized
        // explanation and Execute returns -1.
        if(_miscUtil.GetWDocumentFromPath(this, _wsFile) == null)
        {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
        }
        try
          {
          // The previous selection is emptied at the start of each run.
          if (_aFiles != null)
            _aFiles.Clear();

          string sFilePath = "";
          if (!string.IsNullOrEmpty(sFilePath))
            {
            WAddinFile link = new WAddinFile();
            link.FullName = sFilePath;
            if (_aFiles == null)
              _aFiles = new WAddinFiles();
            _aFiles.Add(link);
            }
          }
        catch (System.Exception ex)
          {
          // The exception is logged and shown, but the command status is left unchanged.
          Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

          using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
            {
            iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
            }
          }
        }
      catch (System.Exception ex)
        {
        // Outer failures are logged and shown, and the caller receives -1.
        Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

        using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
          {
          iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
          }
        return -1;
        }
      return 0;
      }

    #endregion
    }

  #endregion

  #region WAddinEditReplaceLinks

  /// <summary>
  /// Replace-links command, public and excluded from coverage. It uses the replace-link operation.
  /// Its Enabled counts open files through OfficeApplication instead of the patcher's document
  /// count.
  /// </summary>
  [ExcludeFromCodeCoverage]
  [ComVisible(true)]
  [Guid("8CCFC108-3398-40C5-84E9-4A78C33CC769")]
  [ProgId("Com.daldaTia.iwAddinExtension.WAddinEditReplaceLinks")]
  [ClassInterface(ClassInterfaceType.None)]
  [Serializable]
  public class WAddinEditReplaceLinks : Com.daldaTia.iwAddinObjects.WAddinBaseCommand, Com.daldaTia.IWAddinInterfaces.IWAddinFilesHandler
    {
    #region "variables"

    /// <summary>
    /// Set once in the constructor to the replace-link operation and exposed through
    /// AttemptFileOperation.
    /// </summary>
    private IWEnumAttemptFileOperation _enumAttFileOps;
    /// <summary>
    /// Supplied by the host through ActiveFile; Enabled and Execute both read it.
    /// </summary>
    private IWAddinFile _wsFile = null;
    /// <summary>
    /// Stays null until an entry must be added, so SelectedFiles can return null.
    /// </summary>
    private WAddinFiles _aFiles = null;
    private int _selectedCommandIndex = 0;
    private MiscUtil _miscUtil;

    #endregion

    /// <summary>
    /// constructor
    /// </summary>
    public WAddinEditReplaceLinks()
      {
      _miscUtil = new MiscUtil();
      Name = "Com.daldaTia.iwAddinExtension.WAddinEditReplaceLinks";
      CommandType = IWCommandType.IW_CMD_TYPE_INSTRDOC;
      _enumAttFileOps = IWEnumAttemptFileOperation.IW_EN_ATT_OPEN_FOR_REPLACELINK;
      Screentip = "";
      Label = Properties.LocalizedResources.LABEL_REPLACELINKS;
      Description = Supertip = Properties.LocalizedResources.SUPERTIP_WSREPLACELINKS;
      _selectedCommandIndex = 0;
      }

    #region "command properties"

    /// <summary>
    /// This is a read only property.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // Matching hosts bypass every later condition, including the file and connection checks.
        if (ApplicationName.ToLowerInvariant().Contains("visio"))
          return true;

        if (_wsFile == null || ConnectionMode == IWEnumConnectionMode.IW_EN_NO_SERVER_CONNECTION)
          return false;

        // Precedence makes this unsupported OR (OfficeApplication present AND GetFileCount(false)
        // == 0). A null OfficeApplication therefore passes this line, and the container check
        // below is skipped as well.
        if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject) || OfficeApplication != null && OfficeApplication.GetFileCount(false) == 0)
          return false;

        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          return false;

        // Only when all local conditions allow it does the base class decide.
        return base.Enabled;
      }
    }

    #endregion

    #region "command method override"

    /// <summary>
    /// IWAddinFilesHandler.ActiveFile setter/getter
    /// </summary>
    public IWAddinFile ActiveFile
      {
      get { return _wsFile; }
      set { _wsFile = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.AttemptFileOperation setter/getter
    /// </summary>
    public IWEnumAttemptFileOperation AttemptFileOperation
      {
      get { return _enumAttFileOps; }
      set { _enumAttFileOps = value; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedFiles setter/getter
    /// </summary>
    public IWAddinFiles SelectedFiles
      {
      get { return _aFiles; }
      }

    /// <summary>
    /// IWAddinFilesHandler.SelectedCommandIndex setter/getter
    /// </summary>
    public int SelectedCommandIndex
      {
      get { return _selectedCommandIndex; }
      }

    /// <summary>
    /// This function is called when addin is  activated
    /// </summary>
    /// <returns>int 0 on success -ve on failure</returns>
    public override long Execute()
      {
      try
        {
        // With no active file the user is told there is no available document and -1 is returned.
        if (_wsFile == null)
          {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_NO_AVAILABLE_DOCUMENT, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
          }

        if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
          {
          return -1;
          }

        // Replacement requires the active file to resolve to a document object; a null result ends
        // the command with a message.
        if(_miscUtil.GetWDocumentFromPath(this, _wsFile) == null)
        {
          iwMessageBox.Show(Properties.LocalizedResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, Properties.LocalizedResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return -1;
        }
        try
          {
          // Clears any earlier selection so the host does not read stale entries.
          if (_aFiles != null)
            _aFiles.Clear();

          string sFilePath = "";
          if (!string.IsNullOrEmpty(sFilePath))
            {
            WAddinFile link = new WAddinFile();
            link.FullName = sFilePath;
            if (_aFiles == null)
              _aFiles = new WAddinFiles();
            _aFiles.Add(link);
            }
          }
        catch (System.Exception ex)
          {
          // Like the import command, this handler only logs and shows the error and does not set
          // CommandExecuteStatus.
          Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

          using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
            {
            iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
            }
          }
        }
      catch (System.Exception ex)
        {
        // Failures in the checks are logged and shown in a themed box, and -1 is returned.
        Log.PublishException(ExceptionType.ClassVariable, ex, String.Empty, 0);

        using (EnableThemingInScope enableThemes = new EnableThemingInScope(true))
          {
          iwErrorBox.Show(Properties.LocalizedResources.ERROR_INSERTLINK, ex, null, null, true);
          }
        return -1;
        }
      // Success code for the host after all checks passed.
      return 0;
      }

    #endregion
    }

  #endregion

  }

#pragma warning restore 1591
