/*
 * Holds the add-in's shared lookup values and a few Outlook and folder helpers. FilingStatus
 * serves localized status labels, and CONSTANTS names paths, registry keys and property keys.
 * Helper sets a mail's message class, checks whether a selected folder accepts new items, and
 * detects or strips an outdated folder-name suffix taken from ConfigFileReader. Every Helper
 * method except IsFolderSuffixOLD catches its own exceptions: IsValidFolder and
 * ReplaceOldFolderSuffix log them and SetMessageClass drops them.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using daldaTia.Utilities;
using ExceptionType = daldaTia.Utilities.ExceptionType;
using System.Windows.Forms;

namespace dalveMex
{
  public static class FilingStatus
  {
    /// <summary>
    /// Each label is read from the resource table once, during static initialization, so the
    /// culture in effect at first use fixes all four strings.
    /// </summary>
    private static string strQueued = daldaTia.Common.Properties.LocalizableResources.FilingStatus_Queued;
    private static string strFiled = daldaTia.Common.Properties.LocalizableResources.FilingStatus_Filed;
    private static string strError = daldaTia.Common.Properties.LocalizableResources.FilingStatus_Error;
    private static string strNotFiled = daldaTia.Common.Properties.LocalizableResources.FilingStatus_NotFiled;

    public static string Queued()
    {
      return strQueued;
    }
    public static string Filed()
    {
      return strFiled;
    }
    public static string Error()
    {
      return strError;
    }
    public static string NotFiled()
    {
      return strNotFiled;
    }
  }

  public static class CONSTANTS
  {
    /// <summary>
    /// These file-system paths start with a backslash and carry no drive or root, so callers must
    /// prefix a base directory; directory paths also end with a backslash for direct file-name
    /// concatenation.
    /// </summary>
    public static readonly string LOCAL_EMMTEMP = "\\daldaTia\\Work\\EMM\\tempfiles\\";
    public static readonly string LOCAL_WATCHFOLDER = "\\daldaTia\\Work\\EMM\\WatchFolder\\";
    public static readonly string EMM_CONFIG_DIR = "\\daldaTia\\Work\\Configs\\";
    public static readonly string EMM_JSON = "\\daldaTia\\Work\\Configs\\imEMM.config";
    public static readonly string EMM_JSON2 = "imEMM.config";
    public static readonly string BROWSER_CACHE = "\\daldaTia\\Work\\EMM\\BrowserCache\\";
    /// <summary>
    /// Registry paths have no hive prefix; the caller picks the hive when opening them.
    /// </summary>
    public static readonly string UI_CACHE_PATH = @"Software\daldaTia\Work\10.0\EMM\Cache\UI";
    public static readonly string SEND_AND_FILE = @"Software\daldaTia\Work\10.0\EMM\SendAndFile";
    public static readonly string CU_EMM_CONFIG = "SOFTWARE\\daldaTia\\Work\\10.0\\EMM\\Config";
    public static readonly string TaskPaneTitle = "solleNix";
    public static readonly string Moniker = "Moniker";
    public static readonly string FolderPath = "FolderPath";
    public static readonly string LocalFileFullName = "daldaTia.Local.FileFullName";
    public static readonly string ApplicationName = "ApplicationName";
    public static readonly string DestinationObject = "DestinationObject";
    public static readonly string OriginalDocument = "daldaTia.OriginalDocument";
    public static readonly string WorkspaceName = "WorkspaceName";
    public static readonly string WorkspaceID = "WorkspaceID";
    public static readonly string FolderName = "FolderName";
    public static readonly string Database = "Database";
    public static readonly string Client = "Client";
    public static readonly string Matter = "Matter";
    public static readonly string ConversationThread = "ConversationThread";
    public static readonly string ParentFolderID = "FolderEntryID";
    public static readonly string StoreID = "StoreEntryID";
    public static readonly string Server = "ServerName";
    public static readonly string FilingOptions = "FilingOptions";
    public static readonly string Destinations = "Destinations";
    public static readonly string EMail = "EMail";
    public static readonly string SearchKey = "SearchKey";
    public static readonly string Description = "Description";
    public static readonly string EMails = "EMails";
    public static readonly string Monikers = "Monikers";
    public static readonly string RequestID = "RequestID";
    public static readonly string Subject = "Subject";
    public static readonly string CreateTime = "CreateTime";
    public static readonly string SentItem = "SentItem";
    public static readonly string FromAddress = "FromAddress";
    public static readonly string RetryCount = "RetryCount";
    public static readonly string FolderInfo_SID = "FolderInfo_SID";
    public static readonly string RequestTime = "RequestTime";
    public static readonly string SELECTED_FROM = "SelectedFrom";
    public static readonly int MAX_SUBJECT_LENGTH = 254;
    public static readonly string sRetryFilingProperty = "RetryFiling";
    public static readonly string sRetryFilingMappedFolderProperty = "RetryFilingMappedFolder";

  }

  public static class Helper
  {
    /// <summary>
    /// The mail is saved right after the class is set; any failure in either step is discarded, so
    /// callers get no signal that the change did not happen.
    /// </summary>
    public static void SetMessageClass(ref MailItem oMail, string sMessageClass)
    {
      try
      {
        oMail.MessageClass = sMessageClass;
        oMail.Save();
      }
      catch (System.Exception)
      {
      }
    }

    /// <summary>
    /// Returns true only when the folder or its resolved shortcut target grants exactly create or
    /// full-control rights. The ref argument doubles as output: it is set to null when rights or
    /// type reject it, replaced with the resolved target for a valid shortcut, and left as passed
    /// when an exception occurs or a shortcut cannot be resolved.
    /// </summary>
    public static bool IsValidFolder(ref daldaTia.IWInterfaces.IWFolder oSelectedFolder)
    {
      bool bIsValidFolder = false;
      try
      {
        if (null != oSelectedFolder)
        {
          // Workspaces, personal workspaces and plain folders are checked directly on their own
          // rights.
          if (daldaTia.IWInterfaces.WSTypes.WSTYPE_WORKSPACE == oSelectedFolder.WSType ||
              oSelectedFolder.WSType == daldaTia.IWInterfaces.WSTypes.WSTYPE_PERSONAL ||
              daldaTia.IWInterfaces.WSTypes.WSTYPE_FOLDER == oSelectedFolder.WSType)
          {
            daldaTia.IWInterfaces.WSAccessRights eRights = oSelectedFolder.EffectiveRights; ;
            // Rights are compared by equality, not as flags, so any other value, including a
            // combination, rejects the folder.
            if ((eRights != daldaTia.IWInterfaces.WSAccessRights.WS_RIGHT_CREATE) && (eRights != daldaTia.IWInterfaces.WSAccessRights.WS_RIGHT_FULL_CONTROL))
            {
              oSelectedFolder = null;
            }
            else
            {
              bIsValidFolder = true;
            }
          }
          else if (daldaTia.IWInterfaces.WSTypes.WSTYPE_FOLDER_SHORTCUT == oSelectedFolder.WSType ||
              string.Compare(oSelectedFolder.Folder_Type, "search", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
          {
            // Shortcuts and search folders (Folder_Type matched case-insensitively) are checked
            // through their resolved target; if the cast or Resolve gives null, the method returns
            // false but leaves oSelectedFolder unchanged.
            daldaTia.IWInterfaces.IWFolderShortcut oSelectedFolder2 = oSelectedFolder as daldaTia.IWInterfaces.IWFolderShortcut;
            if (null != oSelectedFolder2)
            {
              daldaTia.iwObjects.WFolderShortcut wShortCutFolder = oSelectedFolder2.Resolve() as daldaTia.iwObjects.WFolderShortcut;
              if (null != wShortCutFolder)
              {
                daldaTia.IWInterfaces.WSAccessRights eRights = wShortCutFolder.EffectiveRights;
                if ((eRights != daldaTia.IWInterfaces.WSAccessRights.WS_RIGHT_CREATE) && (eRights != daldaTia.IWInterfaces.WSAccessRights.WS_RIGHT_FULL_CONTROL))
                {
                  oSelectedFolder = null;
                }
                else
                {
                  // The caller receives the resolved target instead of the shortcut, so later
                  // filing goes to the real folder.
                  oSelectedFolder = wShortCutFolder;
                  bIsValidFolder = true;
                }
              }
            }
          }
          else
          {
            // Any other folder type is rejected.
            oSelectedFolder = null;
          }
        }
      }
      catch (System.Exception ex)
      {
        // Logging happens here but the method still returns false.
        daldaTia.iwObjects.WProdCloudLog.PublishException(ExceptionType.ERROR, ex, "Helper.IsValidFolder");
      }
      return bIsValidFolder;
    }

    /// <summary>
    /// Returns true when the configured suffix equals the old configured suffix (after trimming,
    /// ignoring case), or when any suffix in the user's cached registry list differs from the
    /// configured one. Each hit is logged as a warning, and all checks run even after the first
    /// hit.
    /// </summary>
    public static bool IsFolderSuffixOLD()
    {
      bool bOldSuffixFound = false;
      if (string.Compare(ConfigFileReader.FolderSuffix.Trim(),
        ConfigFileReader.FolderSuffix_Old.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
      {
        bOldSuffixFound = true;
        Log.Warn("FolderSuffix - " + ConfigFileReader.FolderSuffix + " is OLD (not updated), Please contact Administrator to update imEMM.config file");
      }
      // The value is only read when it is an array; a missing key or value leaves the result from
      // the config comparison.
      string sRegEmmKey = @"SOFTWARE\Jaldenex\WorkSite\8.0\EMM\Cache";
      Microsoft.Win32.RegistryKey rlKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sRegEmmKey);
      if (rlKey != null)
      {
        string sRegEmmValKey = "Suffixes";
        object oRegFileSiteSuffixer = rlKey.GetValue(sRegEmmValKey);
        if (oRegFileSiteSuffixer is Array)
        {
          foreach (string sOldFileSiteSuffix in (string[])oRegFileSiteSuffixer)
          {
            // This comparison is case-sensitive, unlike the config comparison above, so a suffix
            // differing only in case still counts as old.
            if (string.Compare(sOldFileSiteSuffix.Trim(), ConfigFileReader.FolderSuffix.Trim()) != 0)
            {
              bOldSuffixFound = true;
              Log.Warn("FileSite-EMM FolderSuffix - " + sOldFileSiteSuffix + " is OLD (not updated), Please contact Administrator to update registry and imEMM.config file");
            }
          }
        }
      }
      return bOldSuffixFound;
    }

    /// <summary>
    /// Renames the Outlook folder in place and returns the resulting name: the unchanged name when
    /// no old suffix is present, and an empty string when mapiFolder is null.
    /// </summary>
    public static string ReplaceOldFolderSuffix(MAPIFolder mapiFolder, bool bEmpty = false)
    {
      string sFolderName = "";
      try
      {
        if (null != mapiFolder)
        {
          sFolderName = mapiFolder.Name;
          string sOldSuffix = ConfigFileReader.FolderSuffix_Old;
          // The untrimmed old suffix is tried first and the trimmed form second, so surrounding
          // spaces are removed along with it when the name contains them.
          bool bIsLastSuffixcharaFound = (mapiFolder.Name.Contains(sOldSuffix));
          if (!bIsLastSuffixcharaFound)
          {
            sOldSuffix = ConfigFileReader.FolderSuffix_Old.Trim();
            bIsLastSuffixcharaFound = (mapiFolder.Name.Contains(sOldSuffix));
          }
          if (bIsLastSuffixcharaFound)
          {
            sFolderName = mapiFolder.Name;
            // Everything from the first occurrence of the suffix to the end is cut. Example: name
            // "Case 12 [old] notes" with suffix "[old]" becomes "Case 12 ", and then gets the
            // current suffix appended.
            sFolderName = sFolderName.Remove(sFolderName.IndexOf(sOldSuffix));
            // With bEmpty set, the old suffix is just removed and no new one is added.
            if (!bEmpty)
              sFolderName += ConfigFileReader.FolderSuffix;
            mapiFolder.Name = sFolderName;
          }
        }
      }
      catch (System.Exception ex)
      {
        daldaTia.iwObjects.WProdCloudLog.PublishException(ExceptionType.ERROR, ex, "ReplaceOldFolderSuffix");
      }
      // If an exception is thrown after the name was trimmed, the trimmed name is still returned
      // even though the folder may not have been renamed.
      return sFolderName;
    }
  }
}
