using Microsoft.Office.Tools;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn
{
  /// <summary>
  /// Custom Task Pane (CTP) lookup table for the App level CTPs
  /// </summary>
  public static class AppCustomTaskPane
  {
    /// <summary>
    /// Lookup table mapping the ribbon ID to the custom task pane title.
    /// </summary>
    private static Dictionary<string, string> LookupTable = new Dictionary<string, string>
    {
      { "daldaTia.SyncOffline", global::daldaTia.Common.Properties.LocalizableResources.CAPTION_SYNC_OFFLINE },
      { "daldaTia.EditLinksToFiles2", global::daldaTia.Common.Properties.LocalizableResources.CAPTION_EDITLINKSTOFILES },
      { "daldaTia.AddinUpdatesInfo", global::daldaTia.Common.Properties.LocalizableResources.UPDATES_INSTALLED }
    };

    /// <summary>
    /// Get the custom task pane title for the given ribbon ID
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <returns></returns>
    public static string GetPaneTitle(string ribbonID)
    {
      // A null ribbonID makes ContainsKey throw ArgumentNullException; an unknown ID yields an
      // empty title, which callers treat as "not handled".
      if (!LookupTable.ContainsKey(ribbonID))
      {
        // ribbon we do not handle
        return string.Empty;
      }
      return LookupTable[ribbonID];
    }

    /// <summary>
    /// Get or creates the custom task pane with the given ribbon ID
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <param name="taskPanes"></param>
    /// <returns></returns>
    public static CustomTaskPane GetOrCreatePane(string ribbonID, CustomTaskPaneCollection taskPanes)
    {
      // Null is returned for any input that cannot name a pane, so callers must check the result
      // before using it.
      if (string.IsNullOrEmpty(ribbonID) || taskPanes == null)
      {
        return null;
      }

      string paneTitle = GetPaneTitle(ribbonID);
      if (string.IsNullOrEmpty(paneTitle))
      {
        // ribbon we do not handle
        return null;
      }

      CustomTaskPane pane = null;
      //Get the existing CTP
      foreach (CustomTaskPane docPane in taskPanes)
      {
        // A pane whose underlying window is gone can throw on property access; such panes are
        // skipped and the search continues.
        try
        {
          // Panes are matched by title, not by ribbon ID, so two IDs mapped to the same title
          // would share one pane.
          if (docPane.Control != null && !docPane.Control.IsDisposed && docPane.Title == paneTitle)
          {
            pane = docPane;
            break;
          }
        }
        catch
        {
          // generic catch-all
        }
      }

      if (pane == null)
      {
        // The pane starts with an empty UserControl; its content is expected to be filled in by
        // the caller.
        UserControl control = new UserControl();
        pane = taskPanes.Add(control, paneTitle);
        // Layout is applied only when the pane is created, so a user's later resizing or docking
        // of an existing pane is kept.
        SetPaneLayout(ribbonID, pane);
        global::daldaTia.Utilities.Log.Debug("Created " + ribbonID + " task pane", 0);
      }

      return pane;
    }

    /// <summary>
    /// Get the custom task pane with the given ribbon ID
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <param name="taskPanes"></param>
    /// <returns></returns>
    public static CustomTaskPane GetPane(string ribbonID, CustomTaskPaneCollection taskPanes)
    {
      if (string.IsNullOrEmpty(ribbonID) || taskPanes == null)
      {
        return null;
      }

      string paneTitle = GetPaneTitle(ribbonID);
      if (string.IsNullOrEmpty(paneTitle))
      {
        // ribbon we do not handle
        return null;
      }

      CustomTaskPane pane = null;
      //Get the existing CTP
      foreach (CustomTaskPane docPane in taskPanes)
      {
        try
        {
          // Unlike GetOrCreatePane, a null Control throws here and is swallowed by the catch, so
          // the pane is skipped either way.
          if (docPane.Control.IsDisposed == false && docPane.Title == paneTitle)
          {
            pane = docPane;
            break;
          }
        }
        catch
        {
          // generic catch-all
        }
      }

      // Null means no live pane with this title exists; this method never creates one.
      return pane;
    }

    /// <summary>
    /// Set the default layout for the given ribbon ID's task pane
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <param name="pane"></param>
    public static void SetPaneLayout(string ribbonID, CustomTaskPane pane)
    {
      // Scales fixed pixel sizes by icon height relative to 32, e.g. 48-pixel icons give 1.5.
      float scaleRatio = System.Windows.Forms.SystemInformation.IconSize.Height / 32f;

      // Ribbon IDs other than these two leave the pane's docking and size unchanged.
      if (ribbonID == "daldaTia.SyncOffline")
      {
        pane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft;
        pane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
        // A quarter of the primary screen working area, e.g. 480 on a 1920-wide area.
        pane.Width = System.Windows.Forms.SystemInformation.WorkingArea.Width / 4;
      }
      else if (ribbonID == "daldaTia.AddinUpdatesInfo")
      {
        pane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop;
        pane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
        // With scaleRatio 1.5 this is 42 + 35 * 1.5 = 94.5, truncated to 94; the 42 is not scaled.
        pane.Height = (int)(42 + (39 - 4) * scaleRatio);
      }
    }
  }


  /// <summary>
  /// Custom Task Pane (CTP) lookup table for the document level CTPs
  /// </summary>
  public static class DocUserCustomTaskPane
  {
    /// <summary>
    /// Lookup table mapping the ribbon ID to the CTP title and default layout.
    /// The CTP layout is defined by a tuple containing:
    /// Title - CTP title
    /// Right pane - CTP docked on the right (=> false: CTP docked on top)
    /// size - width of a right pane (0: a quarter of the working area), or height of a top pane less 35.
    /// </summary>
    private static Dictionary<string, System.Tuple<string, bool, int>> LookupTable = new Dictionary<string, System.Tuple<string, bool, int>>
    {
      { "daldaTia.EditLinksToFiles", new System.Tuple<string, bool, int>(global::daldaTia.Common.Properties.LocalizableResources.CAPTION_EDITLINKSTOFILES, true, 445) },
      { "daldaTia.EditLinksToFiles2", new System.Tuple<string, bool, int>(global::daldaTia.Common.Properties.LocalizableResources.CAPTION_EDITLINKSTOFILES, true, 347) },
      { "daldaTia.LinksToFilesBanner", new System.Tuple<string, bool, int>(global::daldaTia.Common.Properties.LocalizableResources.CAPTION_LINKSTOFILES_BANNER, false, 42) }
    };

    /// <summary>
    /// Returns whether the given task pane is mapped with a pane title
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <returns></returns>
    public static bool IsPaneAvailableForButton(string ribbonID)
    {
      return LookupTable.ContainsKey(ribbonID);
    }

    /// <summary>
    /// Return the document's CTP title
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <returns></returns>
    public static string GetPaneTitle(string ribbonID)
    {
      if (!LookupTable.ContainsKey(ribbonID))
      {
        // Unknown IDs get the generic label rather than an empty string, so this never signals
        // "not handled".
        return global::daldaTia.Common.Properties.LocalizableResources.daldaTiaLabel;
      }
      System.Tuple<string, bool, int> layout = LookupTable[ribbonID];
      return layout.Item1;
    }

    /// <summary>
    /// Set the document's CTP layout
    /// </summary>
    /// <param name="ribbonID"></param>
    /// <param name="pane"></param>
    public static void SetPaneLayout(string ribbonID, CustomTaskPane pane)
    {
      if (!LookupTable.ContainsKey(ribbonID))
      {
        // Only mapped IDs have a layout; check IsPaneAvailableForButton before calling.
        throw new System.ArgumentOutOfRangeException("ribbonID");
      }

      float scaleRatio = System.Windows.Forms.SystemInformation.IconSize.Height / 32f;

      System.Tuple<string, bool, int> layout = LookupTable[ribbonID];
      if (layout.Item2)
      {
        pane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
        pane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
        // With 445 and scaleRatio 1.5 the width is 667; a size of 0 uses an unscaled quarter of
        // the working area.
        pane.Width = (layout.Item3 == 0 ? System.Windows.Forms.SystemInformation.WorkingArea.Width / 4 : (int)(layout.Item3 * scaleRatio));
      }
      else
      {
        pane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop;
        pane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
        // Unlike the app-level banner, the 35 is added before scaling, e.g. (42 + 35) * 1.5 = 115.
        pane.Height = (int)((layout.Item3 + 35) * scaleRatio);
      }
    }
  }
}
