/*
 * Shows one linked-file instance as a docked row with a state icon, a display name, a second info
 * line, a tooltip and a per-link-type context menu, and reports the user's menu or double-click
 * choices through the LinkInstanceAction event. CreateInstance copies the link's data into the
 * control and precomputes the display strings and the EnabledMenuActions table. The Load handler
 * then builds the visuals, picks one of three context menus by LinkType, and applies the table to
 * that menu's items. UpdateLinkState repeats the same compute-then-show sequence whenever the
 * owner passes in a refreshed link. Mouse handlers on the control and its children drive a
 * hot-track background color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
   public partial class UserControlLinkToFile : LocalizableLinkToFileControl, IUserControlLinkToFile
   {
      /// <summary>
      /// Created in the Load handler, so anything that sets a tooltip through it, including
      /// UpdateLinkState, needs Load to have run first.
      /// </summary>
      private OwnerDrawOleLinkToolTip LinkTooltip { get; set; }
      /// <summary>
      /// Set in HookLinkContextMenu during Load and disposed in Dispose; it owner-draws whichever
      /// strip ContextMenuStrip points at.
      /// </summary>
      private OwnerDrawOleLinkContextMenu LinkContextMenu { get; set; }
      /// <summary>
      /// Maps each menu action to whether its item is enabled; computed from the link in
      /// EnableMenuActions and read when items are enabled and on double-click, so the data step
      /// must run before the UI step.
      /// </summary>
      private Dictionary<EnumOleLinkAction, bool> EnabledMenuActions { get; set; }

      /// <summary>
      /// Set only in CreateInstance and used by every switch in the class to choose the work
      /// (WDALDATIA or WIDRIVE), classic or native branch.
      /// </summary>
      private EnumOleLinkType LinkType { get; set; }
      private string LinkAdditionalInfo { get; set; }
      private string LinkTooltipText { get; set; }
      /// <summary>
      /// Background used while the pointer is over the row; DeactivateHotTrace compares against
      /// BackColorOnLoad to restore the original.
      /// </summary>
      private Color HotTrackColor { get; set; } = SystemColors.ButtonFace;
      /// <summary>
      /// Captured at the start of Load, before any hot-tracking can change BackColor, so it always
      /// holds the designer's original background.
      /// </summary>
      private Color BackColorOnLoad { get; set; }

      /// <summary>
      /// Guards Dispose so the owned menu and tooltip helpers are released at most once.
      /// </summary>
      private bool disposedValue = false;
      private string LinkDisplayName { get; set; }

      private IWOleLinkInstance LinkInstance { get; set; }

      public string LinkSourceFullName { get; private set; }
      public IWOleLinkState LinkState { get; private set; }
      /// <summary>
      /// Zero-based position among instances of the same source; values above zero are shown as a "
      /// (n)" suffix in the name and tooltip.
      /// </summary>
      private int LinkInstanceIndex { get; set; }
      /// <summary>
      /// Raised by InvokeLinkInstanceAction with the chosen action, the source name and the
      /// instance's LinkId.
      /// </summary>
      public event System.EventHandler<WLinksToFilesViewLinkInstanceActionEventArgs> LinkInstanceAction;

      public UserControlLinkToFile()
      {
         // Every action starts disabled and has a key, so the indexer reads in the
         // Enable*ContextMenuItems methods and OnDefaultAction find a key for each of these
         // actions even when the type-specific branch never sets it.
         EnabledMenuActions = new Dictionary<EnumOleLinkAction, bool>
         {
            { EnumOleLinkAction.Update, false },
            { EnumOleLinkAction.Break, false },
            { EnumOleLinkAction.ChangeSource, false },
            { EnumOleLinkAction.View, false },
            { EnumOleLinkAction.Properties, false },
            { EnumOleLinkAction.Timeline, false },
            { EnumOleLinkAction.Open, false },
            { EnumOleLinkAction.OpenViewer, false },
            { EnumOleLinkAction.Convert, false },
            { EnumOleLinkAction.Save, false },
            { EnumOleLinkAction.GotoContent, false },
         };
         // Handlers are attached in the constructor, so they exist before Load fires and cover
         // only the child controls already present in Controls at this point.
         Hook();
      }

      /// <summary>
      /// Wires the row's own mouse and double-click events and forwards the same events from its
      /// children, so hovering or double-clicking anywhere on the row behaves the same.
      /// </summary>
      private void Hook()
      {
         this.Load += new System.EventHandler(this.UserControlLinkToFile_Load);
         this.buttonMenu.Click += new System.EventHandler(this.ButtonMenu_Click);
         this.MouseEnter += new System.EventHandler(UserControlLinkToFile_MouseEnter);
         this.MouseLeave += new System.EventHandler(UserControlLinkToFile_MouseLeave);
         this.MouseMove += new System.Windows.Forms.MouseEventHandler(UserControlLinkToFile_MouseMove);
         this.DoubleClick += new EventHandler(UserControlLinkToFile_DoubleClick);

         // Only two levels are covered: direct children that are not panels, and the direct
         // children of each Panel; the Panel itself gets no handlers, and controls nested deeper
         // get none.
         foreach (Control control in this.Controls)
         {
            var panel = control as Panel;
            if (panel is null)
            {
               control.MouseEnter += new System.EventHandler(UserControlLinkToFile_MouseEnter);
               control.MouseLeave += new System.EventHandler(UserControlLinkToFile_MouseLeave);
               control.MouseMove += new System.Windows.Forms.MouseEventHandler(UserControlLinkToFile_MouseMove);
               control.DoubleClick += new EventHandler(UserControlLinkToFile_DoubleClick);
               continue;
            }

            foreach (Control subCOntrol in panel.Controls)
            {
               subCOntrol.MouseEnter += new System.EventHandler(UserControlLinkToFile_MouseEnter);
               subCOntrol.MouseLeave += new System.EventHandler(UserControlLinkToFile_MouseLeave);
               subCOntrol.MouseMove += new System.Windows.Forms.MouseEventHandler(UserControlLinkToFile_MouseMove);
               subCOntrol.DoubleClick += new EventHandler(UserControlLinkToFile_DoubleClick);
            }
         }
      }

      /// <summary>
      /// Factory used by the owner; the initializer sets LinkType, LinkInstance and
      /// LinkInstanceIndex before the Get* calls below, because those methods switch on LinkType
      /// and read the index and the instance. Nothing visual is filled here; the Load handler does
      /// that once the control is shown.
      /// </summary>
      public static IUserControlLinkToFile CreateInstance(string name, int tabIndex, IWOleLink link, IWOleLinkInstance instance, int instanceIndex)
      {
         Log.Debug($"create instance, name: {name}, link: {link.SourceFullName}, instance: {instance.LinkId}", TraceLevel.FUNCTION);
         var instanceControl = new UserControlLinkToFile()
         {
            Name = name,
            Dock = DockStyle.Top,
            TabIndex = tabIndex,
            LinkSourceFullName = link.SourceFullName,
            LinkState = link.LinkState,
            LinkType = link.LinkType,
            LinkInstance = instance,
            LinkInstanceIndex = instanceIndex
         };

         {
            // Display name, info line and tooltip are computed once here and cached in properties;
            // the Load handler and UpdateLinkState only copy these cached strings into the labels.
            instanceControl.LinkDisplayName = instanceControl.GetLinkDisplayName(link);
            instanceControl.LinkAdditionalInfo = instanceControl.GetLinkAdditionalInfo(link);
            instanceControl.LinkTooltipText = instanceControl.GetLinkTooltipText(link);

            // Fills EnabledMenuActions now so the menu items can be enabled correctly as soon as
            // Load hooks the context menu.
            instanceControl.EnableMenuActions(link);
         }

         return instanceControl;
      }



      /// <summary>
      /// Standard dispose pattern: owned helpers are released only on an explicit dispose, and only
      /// the first time, while base.Dispose still runs on every call.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (!disposedValue)
         {
            if (disposing)
            {
               try
               {
                  // Any exception from disposing a helper is swallowed so the tooltip helper and
                  // the base class are still disposed.
                  LinkContextMenu?.Dispose();
               }
               catch { }
               try
               {
                  LinkTooltip?.Dispose();
               }
               catch { }
            }

            disposedValue = true;
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Refreshes the row from a newer link object: the state is copied first because
      /// ShowLinkState reads this.LinkState, then the cached strings and action flags are
      /// recomputed, then every visual piece is reapplied between SuspendLayout and ResumeLayout so
      /// the row is laid out once.
      /// </summary>
      public void UpdateLinkState(IWOleLink link)
      {
         Log.TraceEnter(TraceLevel.FUNCTION);

         this.LinkState = link.LinkState;

         // Update data, which may have changed.
         {
            this.LinkDisplayName = GetLinkDisplayName(link);
            this.LinkAdditionalInfo = GetLinkAdditionalInfo(link);
            this.LinkTooltipText = GetLinkTooltipText(link);

            EnableMenuActions(link);
         }

         // Update UI.
         this.SuspendLayout();

         // These calls read only the properties just recomputed above; reversing the two blocks
         // would show the previous link's text and enablement.
         ShowLinkState();
         ShowLinkDisplayName();
         ShowLinkAdditionalInfo();
         EnableContextMenuItems();
         SetLinkTooltip();
         SetAccessibleInfo();

         this.ResumeLayout();

         Log.TraceExit(TraceLevel.FUNCTION);
      }

      /// <summary>
      /// Shows the cached tooltip text on the display-name label through the owner-drawn tooltip
      /// helper.
      /// </summary>
      private void SetLinkTooltip()
      {
         this.LinkTooltip.SetToolTip(this.labelDisplayName, this.LinkTooltipText);
      }

      /// <summary>
      /// Screen readers hear the tooltip text followed by the localized menu label, for example
      /// "Report.docx" plus a space and that label, on the menu button.
      /// </summary>
      private void SetAccessibleInfo()
      {
         string accessibleName = $"{this.LinkTooltipText} {LocalizableResources.IDS_KEBAB_MENU}";
         this.buttonMenu.AccessibleName = accessibleName;
      }

      /// <summary>
      /// Applies EnabledMenuActions to the items of the strip chosen for LinkType; link types
      /// outside these four leave every item as it is.
      /// </summary>
      private void EnableContextMenuItems()
      {
         switch (LinkType)
         {
            case EnumOleLinkType.WDALDATIA:
            case EnumOleLinkType.WIDRIVE:

               EnableWorkLinkContextMenuItems();

               break;

            case EnumOleLinkType.WICLASSIC:

               EnableClassicLinkContextMenuItems();

               break;

            case EnumOleLinkType.WINATIVE:

               EnableNativeLinkContextMenuItems();

               break;
         }
      }

      /// <summary>
      /// Only the actions relevant to the link type are set; the rest keep their previous value,
      /// which is the initial false because LinkType never changes after creation.
      /// </summary>
      private void EnableMenuActions(IWOleLink link)
      {
         switch (LinkType)
         {
            case EnumOleLinkType.WDALDATIA:
            case EnumOleLinkType.WIDRIVE:

               EnableWorkMenuActions(link);

               break;

            case EnumOleLinkType.WICLASSIC:

               EnableClassicMenuActions(link);

               break;

            case EnumOleLinkType.WINATIVE:

               EnableNativeMenuActions(link);

               break;
         }
      }

      private void EnableWorkMenuActions(IWOleLink link)
      {
         // Update needs a normal link that is also out of date, so a current or broken link cannot
         // be updated.
         EnabledMenuActions[EnumOleLinkAction.Update] = link.LinkState.IsNormal && link.LinkState.OutOfDated;
         // Breaking and changing the source are allowed for broken links too; ChangeSource
         // additionally needs the instance to report the ChangeLinkSource feature.
         EnabledMenuActions[EnumOleLinkAction.Break] = link.LinkState.IsNormal || link.LinkState.IsBroken;
         EnabledMenuActions[EnumOleLinkAction.ChangeSource] = this.LinkInstance.IsFeatureEnabled(EnumOleLinkInstanceFeatures.ChangeLinkSource) && (link.LinkState.IsNormal || link.LinkState.IsBroken);
         // These viewing actions need a normal link, because they act on a document that is
         // reachable.
         EnabledMenuActions[EnumOleLinkAction.Properties] = link.LinkState.IsNormal;
         EnabledMenuActions[EnumOleLinkAction.Timeline] = link.LinkState.IsNormal;
         EnabledMenuActions[EnumOleLinkAction.View] = link.LinkState.IsNormal;
         EnabledMenuActions[EnumOleLinkAction.OpenViewer] = link.LinkState.IsNormal;
         EnabledMenuActions[EnumOleLinkAction.Open] = link.LinkState.IsNormal;

         // GotoContent depends only on the instance feature, not on the link state, so it stays
         // available even for broken or loading links.
         EnabledMenuActions[EnumOleLinkAction.GotoContent] = this.LinkInstance.IsFeatureEnabled(EnumOleLinkInstanceFeatures.GotoContent);
      }

      /// <summary>
      /// Classic links set only Convert and GotoContent; EnableClassicLinkContextMenuItems disables
      /// their other items directly.
      /// </summary>
      private void EnableClassicMenuActions(IWOleLink link)
      {
         EnabledMenuActions[EnumOleLinkAction.Convert] = link.LinkState.IsNormal;
         EnabledMenuActions[EnumOleLinkAction.GotoContent] = this.LinkInstance.IsFeatureEnabled(EnumOleLinkInstanceFeatures.GotoContent);
      }

      /// <summary>
      /// Native links reuse the same Break and ChangeSource rules as work links and add Save for
      /// normal links.
      /// </summary>
      private void EnableNativeMenuActions(IWOleLink link)
      {
         EnabledMenuActions[EnumOleLinkAction.Save] = link.LinkState.IsNormal;
         EnabledMenuActions[EnumOleLinkAction.ChangeSource] = this.LinkInstance.IsFeatureEnabled(EnumOleLinkInstanceFeatures.ChangeLinkSource) && (link.LinkState.IsNormal || link.LinkState.IsBroken);
         EnabledMenuActions[EnumOleLinkAction.Break] = link.LinkState.IsNormal || link.LinkState.IsBroken;
         EnabledMenuActions[EnumOleLinkAction.GotoContent] = this.LinkInstance.IsFeatureEnabled(EnumOleLinkInstanceFeatures.GotoContent);
      }

      /// <summary>
      /// Opens the current context menu right-aligned under the menu button and moves it up when it
      /// would pass the bottom of the primary screen's working area.
      /// </summary>
      private void ButtonMenu_Click(object sender, EventArgs e)
      {
         try
         {
            var location = this.PointToScreen(this.buttonMenu.Location);
            {
               // Right-aligns the menu with the button and places it one pixel below it; for
               // example a button at screen (500, 100), 24 by 24, with a 200-wide menu gives (324,
               // 125).
               location.X += this.buttonMenu.Width - this.ContextMenuStrip.Width;
               location.Y += this.buttonMenu.Height + 1;
            }

            // If a 300-high menu at Y 900 would pass a working-area bottom of 1040, Y becomes 740
            // so the menu's bottom sits on that edge.
            if (location.Y + this.ContextMenuStrip.Height > Screen.PrimaryScreen.WorkingArea.Bottom)
            {
               location.Y = Screen.PrimaryScreen.WorkingArea.Bottom - this.ContextMenuStrip.Height;
            }

            this.ContextMenuStrip.Show(location);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Builds the visuals once the control is created: background snapshot, icons, hidden
      /// indicators, state and text from the cached properties, the type-specific menu, the tooltip
      /// helper, then item enablement and accessibility text. Any exception is published and the
      /// rest of the setup is skipped.
      /// </summary>
      private void UserControlLinkToFile_Load(object sender, EventArgs e)
      {
         try
         {
            this.BackColorOnLoad = this.BackColor;
            this.SuspendLayout();

            // Semi-transparent black (alpha 0x9E of 0xFF) so the second line reads lighter than
            // the display name.
            this.labelAdditionalInfo.ForeColor = Color.FromArgb(0x9E, 0x00, 0x00, 0x00);

            // The icon comes from the file part of the source name through JustFileOfLink, so it
            // follows the linked file's extension.
            this.pictureBoxExtension.Image = WLinksToFilesLoadedImages.GetShellIcon(this.LinkSourceFullName.JustFileOfLink());

            // Both indicators start hidden with their images preloaded; ShowLinkState below sets
            // their visibility from the link state.
            this.pictureBoxBlueDot.Visible = false;
            SetStatefulImage(this.pictureBoxBlueDot, WLinksToFilesLoadedImages.EWorkImages.CanUpdate);

            this.pictureBoxCheckedout.Visible = false;
            SetStatefulImage(this.pictureBoxCheckedout, WLinksToFilesLoadedImages.EWorkImages.Checkedout);

            this.buttonMenu.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ContextMenu);

            this.progressBarLoading.Visible = false;

            ShowLinkState();
            ShowLinkDisplayName();
            ShowLinkAdditionalInfo();

            // Must come before EnableContextMenuItems, because this step selects the strip and
            // attaches its click handlers, and before SetLinkTooltip, which needs the helper
            // created on the next line.
            HookLinkContextMenu();
            LinkTooltip = new OwnerDrawOleLinkToolTip();

            // Runs after the hook step so the view items stay hidden even though
            // HookWorkLinkContextMenu and HookClassicLinkContextMenu set their images and
            // handlers.
            HideViewCommandInContextMenus();

            EnableContextMenuItems();
            SetLinkTooltip();
            SetAccessibleInfo();

            this.ResumeLayout();
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Hides the view items of the work and classic strips and shrinks each strip by that item's
      /// height, so the Height used when placing and clamping the menu in ButtonMenu_Click matches
      /// the visible items.
      /// </summary>
      private void HideViewCommandInContextMenus()
      {
         this.viewLinkToolStripMenuItem.Visible = false;
         this.classicViewLinkToolStripMenuItem.Visible = false;

         this.contextMenuStripWork.Height -= this.viewLinkToolStripMenuItem.Height;
         this.contextMenuStripClassic.Height -= this.classicViewLinkToolStripMenuItem.Height;
      }

      /// <summary>
      /// Stores the enum name in Tag along with the image, so the shown state of a picture box can
      /// be read back as a string.
      /// </summary>
      private void SetStatefulImage(PictureBox pic, WLinksToFilesLoadedImages.EWorkImages e)
      {
         pic.Image = WLinksToFilesLoadedImages.GetImage(e);
         pic.Tag = e.ToString();
      }

      private void ShowLinkDisplayName()
      {
         this.labelDisplayName.Text = this.LinkDisplayName;
      }

      /// <summary>
      /// Chooses and prepares one of the three strips by LinkType, assigns it to ContextMenuStrip,
      /// then gives it to the owner-draw helper with a size factor derived from
      /// AutoScaleDimensions. The menu button image is set again here, matching the one set in
      /// Load.
      /// </summary>
      private void HookLinkContextMenu()
      {
         this.buttonMenu.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ContextMenu);
         switch (LinkType)
         {
            case EnumOleLinkType.WDALDATIA:
            case EnumOleLinkType.WIDRIVE:
               HookWorkLinkContextMenu();
               break;
            case EnumOleLinkType.WICLASSIC:
               HookClassicLinkContextMenu();
               break;
            case EnumOleLinkType.WINATIVE:
               HookNativeLinkContextMenu();
               break;
         }

         // The helper is created after ContextMenuStrip is assigned, because Hook receives
         // whatever strip is current.
         this.LinkContextMenu = new OwnerDrawOleLinkContextMenu();
         LinkContextMenu.Hook(this.ContextMenuStrip, new SizeF(AutoScaleDimensions.Width / 6, AutoScaleDimensions.Height / 13));
         // When the menu closes the hot-track color is cleared, unless the pointer is still over
         // the row.
         this.ContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ContextMenuStrip_Closed);
      }

      private void ContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
      {
         DeactivateHotTrace();
      }

      /// <summary>
      /// Sets the images of the work strip, applies the current action flags, makes it the active
      /// strip and routes each item's click to the matching action.
      /// </summary>
      private void HookWorkLinkContextMenu()
      {
         this.updateLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Refresh);
         this.breakLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.BrokenLink);
         this.changeSourceToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ChangeSource);
         this.previewToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Preview);
         this.propertiesToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Properties);
         this.timelineToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Timeline);
         this.openLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.OpenLink);
         this.viewLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ViewLink);
         this.gotoContentToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Content);

         // Enablement is applied before the strip becomes active, so it never shows with stale
         // enabled items.
         EnableWorkLinkContextMenuItems();

         this.ContextMenuStrip = this.contextMenuStripWork;
         this.updateLinkToolStripMenuItem.Click += new System.EventHandler(this.UpdateLinkToolStripMenuItem_Click);
         this.breakLinkToolStripMenuItem.Click += new System.EventHandler(this.BreakLinkToolStripMenuItem_Click);
         this.changeSourceToolStripMenuItem.Click += new System.EventHandler(this.ChangeSourceToolStripMenuItem_Click);
         this.previewToolStripMenuItem.Click += new System.EventHandler(this.PreviewToolStripMenuItem_Click);
         this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
         this.timelineToolStripMenuItem.Click += new System.EventHandler(this.TimelineToolStripMenuItem_Click);
         this.openLinkToolStripMenuItem.Click += new System.EventHandler(this.OpenLinkToolStripMenuItem_Click);
         this.viewLinkToolStripMenuItem.Click += new System.EventHandler(this.ViewLinkToolStripMenuItem_Click);
         this.gotoContentToolStripMenuItem.Click += new System.EventHandler(this.GotoContentToolStripMenuItem_Click);
      }

      /// <summary>
      /// Each item handler raises one action; exceptions from event subscribers are published
      /// instead of reaching the UI thread.
      /// </summary>
      private void GotoContentToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.GotoContent);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// The view item raises OpenViewer, while the preview item below raises View.
      /// </summary>
      private void ViewLinkToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.OpenViewer);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void OpenLinkToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Open);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void TimelineToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Timeline);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Properties);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void PreviewToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.View);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void ChangeSourceToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.ChangeSource);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void BreakLinkToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Break);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void UpdateLinkToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Update);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Copies EnabledMenuActions onto the work strip's items; the lookups succeed because the
      /// constructor seeded every key.
      /// </summary>
      private void EnableWorkLinkContextMenuItems()
      {
         this.updateLinkToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Update];
         this.breakLinkToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Break];
         this.changeSourceToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.ChangeSource];
         this.previewToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.View];
         this.propertiesToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Properties];
         this.timelineToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Timeline];
         this.openLinkToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Open];
         this.viewLinkToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.OpenViewer];
         this.gotoContentToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.GotoContent];

         // A disabled GotoContent item gets an explanatory tooltip, and an enabled one gets an
         // empty string, which removes that tooltip.
         SetMenuItemTooltip(
            this.gotoContentToolStripMenuItem,
            gotoContentToolStripMenuItem.Enabled ? "" : LocalizableResources.TOOLTIP_GOTOCONTENT_DISABLED);
      }

      /// <summary>
      /// Sets the hover text for a single menu item.
      /// </summary>
      private void SetMenuItemTooltip(ToolStripMenuItem item, string text)
      {
         item.ToolTipText = text;
      }

      /// <summary>
      /// Sets images on every classic item but attaches click handlers only to Convert and
      /// GotoContent, the only items that can be enabled.
      /// </summary>
      private void HookClassicLinkContextMenu()
      {
         this.classicConvertToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Logo);
         this.classicUpdateLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Refresh);
         this.classicBreakLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.BrokenLink);
         this.classicChangeSourceToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ChangeSource);
         this.classicPreviewToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Preview);
         this.classicPropertiesToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Properties);
         this.classicTimelineToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Timeline);
         this.classicOpenLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.OpenLink);
         this.classicViewLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ViewLink);
         this.classicGotoContentToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Content);

         EnableClassicLinkContextMenuItems();

         this.ContextMenuStrip = this.contextMenuStripClassic;
         this.classicConvertToolStripMenuItem.Click += new System.EventHandler(this.ClassicConvertToolStripMenuItem_Click);
         this.classicGotoContentToolStripMenuItem.Click += new System.EventHandler(this.ClassicGotoContentToolStripMenuItem_Click);
      }

      /// <summary>
      /// Classic GotoContent raises the same action as the work and native items; the subscriber
      /// tells them apart by source name and LinkId.
      /// </summary>
      private void ClassicGotoContentToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.GotoContent);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void ClassicConvertToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Convert);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Only Convert and GotoContent follow EnabledMenuActions; every other classic item is forced
      /// off each time this runs.
      /// </summary>
      private void EnableClassicLinkContextMenuItems()
      {
         this.classicConvertToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Convert];
         this.classicGotoContentToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.GotoContent];

         SetMenuItemTooltip(
            this.classicGotoContentToolStripMenuItem,
            classicGotoContentToolStripMenuItem.Enabled ? "" : LocalizableResources.TOOLTIP_GOTOCONTENT_DISABLED);

         // Classic link is not supported to interact with multiple WAs
         this.classicUpdateLinkToolStripMenuItem.Enabled = false;
         this.classicBreakLinkToolStripMenuItem.Enabled = false;
         this.classicChangeSourceToolStripMenuItem.Enabled = false;
         this.classicPreviewToolStripMenuItem.Enabled = false;
         this.classicPropertiesToolStripMenuItem.Enabled = false;
         this.classicTimelineToolStripMenuItem.Enabled = false;
         this.classicOpenLinkToolStripMenuItem.Enabled = false;
         this.classicViewLinkToolStripMenuItem.Enabled = false;
      }

      /// <summary>
      /// Prepares the four-item native strip: save, change source, break and go to content, each
      /// wired to its action.
      /// </summary>
      private void HookNativeLinkContextMenu()
      {
         this.nativeSaveTodaldaTiaToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Upload);
         this.nativeChangeSourceToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.ChangeSource);
         this.nativeBreakLinkToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.BrokenLink);
         this.nativeGotoContentToolStripMenuItem.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Content);

         EnableNativeLinkContextMenuItems();

         this.ContextMenuStrip = this.contextMenuStripNative;
         this.nativeSaveTodaldaTiaToolStripMenuItem.Click += new System.EventHandler(this.NativeSaveTodaldaTiaToolStripMenuItem_Click);
         this.nativeChangeSourceToolStripMenuItem.Click += new System.EventHandler(this.NativeChangeSourceToolStripMenuItem_Click);
         this.nativeBreakLinkToolStripMenuItem.Click += new System.EventHandler(this.NativeBreakLinkToolStripMenuItem_Click);
         this.nativeGotoContentToolStripMenuItem.Click += new System.EventHandler(this.NativeGotoContentToolStripMenuItem_Click);
      }

      private void NativeGotoContentToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.GotoContent);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void NativeBreakLinkToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Break);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void NativeChangeSourceToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.ChangeSource);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      private void NativeSaveTodaldaTiaToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.Save);
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Packs the action with this row's source name and instance LinkId; with no subscribers the
      /// null-conditional call does nothing.
      /// </summary>
      private void InvokeLinkInstanceAction(EnumOleLinkAction eAction)
      {
         Log.Debug($"fire link instance action ({eAction}) event, source: {this.LinkSourceFullName}, instance: {this.LinkInstance.LinkId}", TraceLevel.FUNCTION);
         this.LinkInstanceAction?.Invoke(this, new WLinksToFilesViewLinkInstanceActionEventArgs
         {
            Action = eAction,
            LinkSourceFullName = this.LinkSourceFullName,
            LinkId = this.LinkInstance.LinkId,
         });
      }

      /// <summary>
      /// Same pattern as the work strip, limited to the four native items and their flags.
      /// </summary>
      private void EnableNativeLinkContextMenuItems()
      {
         this.nativeSaveTodaldaTiaToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Save];
         this.nativeChangeSourceToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.ChangeSource];
         this.nativeBreakLinkToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.Break];
         this.nativeGotoContentToolStripMenuItem.Enabled = EnabledMenuActions[EnumOleLinkAction.GotoContent];

         SetMenuItemTooltip(
            this.nativeGotoContentToolStripMenuItem,
            nativeGotoContentToolStripMenuItem.Enabled ? "" : LocalizableResources.TOOLTIP_GOTOCONTENT_DISABLED);
      }

      /// <summary>
      /// Chooses one state icon in priority order: sync-required over normal over broken, with
      /// anything else treated as busy. The progress bar is shown only while busy, and the two
      /// indicators follow OutOfDated and Checkedout on their own, whatever the main state is.
      /// </summary>
      private void ShowLinkState()
      {
         var busy = false;

         if (this.LinkState.IsSyncRequired)
         {
            SetStatefulImage(this.pictureBoxState, WLinksToFilesLoadedImages.EWorkImages.SyncRequired);
         }
         else if (this.LinkState.IsNormal)
         {
            SetStatefulImage(this.pictureBoxState, WLinksToFilesLoadedImages.EWorkImages.Succeeded);
         }
         else if (this.LinkState.IsBroken)
         {
            SetStatefulImage(this.pictureBoxState, WLinksToFilesLoadedImages.EWorkImages.BrokenLink);
         }
         else
         {
            SetStatefulImage(this.pictureBoxState, WLinksToFilesLoadedImages.EWorkImages.Busy);
            busy = true;
         }

         // Visibility is changed only when it differs, so repeated refreshes in the same state do
         // not toggle the bar.
         if (busy && !this.progressBarLoading.Visible) this.progressBarLoading.Show();
         else if (!busy && this.progressBarLoading.Visible) this.progressBarLoading.Hide();

         this.pictureBoxBlueDot.Visible = this.LinkState.OutOfDated;
         this.pictureBoxCheckedout.Visible = this.LinkState.Checkedout;
      }

      private void ShowLinkAdditionalInfo()
      {
         this.labelAdditionalInfo.Text = this.LinkAdditionalInfo;
      }

      /// <summary>
      /// Builds the label text for the link type and adds the instance index; for example
      /// "Report.docx" with index 2 becomes "Report.docx (2)", while index 0 leaves it unchanged.
      /// An unknown LinkType throws, and CreateInstance lets that reach its caller.
      /// </summary>
      private string GetLinkDisplayName(IWOleLink link)
      {
         string name;
         switch (LinkType)
         {
            case EnumOleLinkType.WDALDATIA:
               name = GetWorkLinkDisplayName(link);
               break;
            case EnumOleLinkType.WIDRIVE:
               name = GetDriveLinkDisplayName(link);
               break;
            case EnumOleLinkType.WICLASSIC:
               name = GetClassicLinkDisplayName(link);
               break;
            case EnumOleLinkType.WINATIVE:
               name = Path.GetFileName(link.SourceFullName);
               break;
            default:
               throw new NotImplementedException($"{LinkType}");
         }

         if (this.LinkInstanceIndex > 0)
         {
            name += $" ({this.LinkInstanceIndex})";
         }

         return name;
      }

      /// <summary>
      /// Prefers the refreshed document profile, then the stored source snapshot, and falls back to
      /// the file name in SourceFullName, so a name is shown even before or without a server
      /// answer.
      /// </summary>
      private string GetWorkLinkDisplayName(IWOleLink link)
      {
         var document = link.LinkState.UpdatedDocumentProfile;
         if (document != null)
         {
            return $"{document.Description}.{document.DocExtension}";
         }

         var snapshot = link.LinkSourceSnapshot as WOleLinkSourceSnapshot;
         if (snapshot != null)
         {
            return $"{snapshot.DocDescription}.{snapshot.DocExtension}";
         }

         return Path.GetFileName(link.SourceFullName);
      }

      /// <summary>
      /// Uses only the file name from SourceFullName, unlike work links, which use the document
      /// profile.
      /// </summary>
      private string GetDriveLinkDisplayName(IWOleLink link)
      {
         return Path.GetFileName(link.SourceFullName);
      }

      /// <summary>
      /// Like the work version but with no snapshot step: profile description and extension,
      /// otherwise the file name from the source path.
      /// </summary>
      private string GetClassicLinkDisplayName(IWOleLink link)
      {
         var document = link.LinkState.UpdatedDocumentProfile;
         if (document != null)
         {
            return $"{document.Description}.{document.DocExtension}";
         }
         return Path.GetFileName(link.SourceFullName);
      }

      /// <summary>
      /// Chooses the second-line text by LinkType; work and drive links share one builder, and an
      /// unknown type throws.
      /// </summary>
      private string GetLinkAdditionalInfo(IWOleLink link)
      {
         string addInfo;
         switch (LinkType)
         {
            case EnumOleLinkType.WDALDATIA:
            case EnumOleLinkType.WIDRIVE:
               addInfo = GetWorkLinkAddionalInfo(link);
               break;
            case EnumOleLinkType.WICLASSIC:
               addInfo = GetClassicLinkAdditionalInfo(link);
               break;
            case EnumOleLinkType.WINATIVE:
               addInfo = GetNativeLinkAdditioanlInfo(link);
               break;
            default:
               throw new NotImplementedException($"{LinkType}");
         }

         return addInfo;
      }

      /// <summary>
      /// Broken and not-yet-normal links get fixed localized messages; a normal link without a
      /// profile shows its source directory and logs a warning.
      /// </summary>
      private string GetWorkLinkAddionalInfo(IWOleLink link)
      {
         if (link.LinkState.IsBroken)
         {
            return LocalizableResources.IDS_COULD_NOT_ACCESS_LINK;
         }
         else if (!link.LinkState.IsNormal)
         {
            return LocalizableResources.IDS_LOADING_DETAILS;
         }

         var document = link.LinkState.UpdatedDocumentProfile;
         {
            if (document is null)
            {
               Log.Warn("daldaTia link state is normal but document profile is missing");
               return Path.GetDirectoryName(link.SourceFullName);
            }
         }

         // Produces "#DocNum | vVersion | " followed by the localized last-modified text, for
         // example "#1234 | v3 | " and the converted local date and time.
         var builder = new StringBuilder();
         {
            builder.Append($"#{document.DocNum}");
            builder.Append($" | v{document.VersionNumber}");

            builder.Append(" | ");
            // The date is converted from UTC to local time and formatted inside this scope, which
            // is disposed right after.
            using (new CultureInfoAware())
            {
               var modified = FileUtil.LocalTimeFromUtc(document.FileModifyDate);
               builder.AppendFormat(LocalizableResources.IDS_FORMAT_DOCUMENT_LAST_MODIFIED, modified.ToShortDateString() + " " + modified.ToShortTimeString());
            }
         }

         return builder.ToString();
      }

      /// <summary>
      /// Broken links show the classic label with an access message, and other non-normal links
      /// show the loading text. Normal links show "#DocNum | latest or vN | classic label", built
      /// from a document object made from the source object's ID.
      /// </summary>
      private string GetClassicLinkAdditionalInfo(IWOleLink link)
      {
         if (link.LinkState.IsBroken)
         {
            return LocalizableResources.IDS_LABEL_CLASSIC_LINK + " | " + LocalizableResources.IDS_COULD_NOT_ACCESS;
         }
         else if (!link.LinkState.IsNormal)
         {
            return LocalizableResources.IDS_LOADING_DETAILS;
         }

         var builder = new StringBuilder();
         var document = new WPartialDocument(link.LinkSourceObject.ID, null, null);
         {
            builder.Append($"#{document.DocNum}");
            // The latest-file label is used only when LinkToLatestVersion has a value and it is
            // true; null or false shows the version number instead.
            builder.Append($" | {(link.LinkToLatestVersion.HasValue && link.LinkToLatestVersion.Value ? (object)LocalizableResources.C_LATEST_FILE : $"v{document.VersionNumber}")}");
            builder.Append($" | {LocalizableResources.IDS_LABEL_CLASSIC_LINK}");
         }

         return builder.ToString();
      }

      /// <summary>
      /// Shows the source directory, prefixed by a not-found message and " | " when the link is
      /// broken; no loading text is used for native links.
      /// </summary>
      private string GetNativeLinkAdditioanlInfo(IWOleLink link)
      {
         var builder = new StringBuilder();
         if (link.LinkState.IsBroken)
         {
            builder.Append(LocalizableResources.IDS_COULD_NOT_FIND_FILE + " | ");
         }

         builder.Append(Path.GetDirectoryName(link.SourceFullName));
         return builder.ToString();
      }

      /// <summary>
      /// Each move re-checks the hot-track state, which restores the highlight after moving between
      /// child controls.
      /// </summary>
      private void UserControlLinkToFile_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         try
         {
            ActivateHotTrack();
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Leaving a child fires this while the pointer may still be over the row, so
      /// DeactivateHotTrace checks the pointer position instead of clearing the color directly.
      /// </summary>
      private void UserControlLinkToFile_MouseLeave(object sender, EventArgs e)
      {
         try
         {
            DeactivateHotTrace();

            if (sender.Equals(this.buttonMenu))
            {
               this.buttonMenu.SuspendLayout();
               this.buttonMenu.Cursor = Cursors.Default;
               this.buttonMenu.ResumeLayout();
            }
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// Restores the original background only when it is currently changed and the pointer is
      /// outside the client rectangle, so moving between child controls does not flicker.
      /// </summary>
      private void DeactivateHotTrace()
      {
         if (this.BackColor != this.BackColorOnLoad)
         {
            if (!this.ClientRectangle.Contains(this.PointToClient(MousePosition)))
            {
               this.BackColor = BackColorOnLoad;
            }
         }
      }

      /// <summary>
      /// Besides hot-tracking, shows the hand cursor over the menu button and reattaches the
      /// tooltip to whichever label the pointer entered, using the latest cached text.
      /// </summary>
      private void UserControlLinkToFile_MouseEnter(object sender, EventArgs e)
      {
         try
         {
            ActivateHotTrack();

            if (sender.Equals(this.buttonMenu))
            {
               this.buttonMenu.SuspendLayout();
               this.buttonMenu.Cursor = Cursors.Hand;
               this.buttonMenu.ResumeLayout();
            }
            else if (sender.Equals(this.labelDisplayName))
            {
               LinkTooltip.SetToolTip(this.labelDisplayName, this.LinkTooltipText);
            }
            else if (sender.Equals(this.labelAdditionalInfo))
            {
               LinkTooltip.SetToolTip(this.labelAdditionalInfo, this.LinkTooltipText);
            }
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// A double-click anywhere except the menu button triggers the default action.
      /// </summary>
      private void UserControlLinkToFile_DoubleClick(object sender, EventArgs e)
      {
         try
         {
            if (!sender.Equals(this.buttonMenu))
            {
               OnDefaultAction();
            }
         }
         catch (Exception ex)
         {
            WProdCloudLog.PublishException(ExceptionType.NORMAL, ex);
         }
      }

      /// <summary>
      /// The default action is GotoContent, raised only when that flag is enabled; otherwise the
      /// double-click does nothing beyond tracing.
      /// </summary>
      private void OnDefaultAction()
      {
         Log.TraceEnter($"GoToContent action enabled: {EnabledMenuActions[EnumOleLinkAction.GotoContent]}", TraceLevel.FUNCTION);
         if (EnabledMenuActions[EnumOleLinkAction.GotoContent])
         {
            InvokeLinkInstanceAction(EnumOleLinkAction.GotoContent);
         }
         Log.TraceExit(TraceLevel.FUNCTION);
      }


      /// <summary>
      /// Applies the hot-track color only while the pointer is really inside the row, because child
      /// events can arrive after the pointer has left.
      /// </summary>
      private void ActivateHotTrack()
      {
         if (this.BackColor != this.HotTrackColor)
         {
            if (this.ClientRectangle.Contains(this.PointToClient(MousePosition)))
            {
               this.BackColor = this.HotTrackColor;
            }
         }
      }

      /// <summary>
      /// Chooses the tooltip builder by LinkType, sharing the work builder for drive links; an
      /// unknown type throws.
      /// </summary>
      private string GetLinkTooltipText(IWOleLink link)
      {
         string highlights;

         switch (LinkType)
         {
            case EnumOleLinkType.WDALDATIA:
            case EnumOleLinkType.WIDRIVE:
               highlights = GetWorkLinkTooltipText(link);
               break;
            case EnumOleLinkType.WICLASSIC:
               highlights = GetClassicLinkTooltipText(link);
               break;
            case EnumOleLinkType.WINATIVE:
               highlights = GetNativeLinkTooltipText(link);
               break;
            default:
               throw new NotImplementedException($"{LinkType}");
         }

         return highlights;
      }

      /// <summary>
      /// Returns an empty string unless the link is broken or normal. With a profile the text is
      /// the name with index, a line of bracketed flags (sync, updates, checked out) only if any
      /// apply, then "#num | vN | modified | workspace | size | author". Without a profile the
      /// snapshot gives a similar block marked as not accessible, and without either only the raw
      /// source path is shown.
      /// </summary>
      private string GetWorkLinkTooltipText(IWOleLink link)
      {
         using (new CultureInfoAware())
         {
            var builder = new StringBuilder();

            if (link.LinkState.IsBroken || link.LinkState.IsNormal)
            {
               var document = link.LinkState.UpdatedDocumentProfile;
               if (document is null)
               {
                  var snapshot = link.LinkSourceSnapshot as WOleLinkSourceSnapshot;
                  if (snapshot is null)
                  {
                     builder.Append(link.SourceFullName);
                  }
                  else
                  {
                     builder.Append($"{snapshot.DocDescription}.{snapshot.DocExtension}");
                     if (LinkInstanceIndex > 0)
                     {
                        builder.AppendFormat($" ({LinkInstanceIndex})");
                     }
                     builder.AppendLine();

                     builder.AppendLine($"[{LocalizableResources.IDS_COULD_NOT_ACCESS_LINK}]");

                     builder.Append($"#{snapshot.DocNumber}");
                     builder.Append($" | v{snapshot.DocVersion}");
                     var modified = FileUtil.LocalTimeFromUtc(snapshot.DocFileModifyDate);
                     builder.Append($" | {string.Format(LocalizableResources.IDS_FORMAT_DOCUMENT_LAST_MODIFIED, modified.ToShortDateString() + " " + modified.ToShortTimeString())}");
                     if (!string.IsNullOrEmpty(snapshot.WorkspaceName))
                     {
                        builder.Append($" | {snapshot.WorkspaceName}");
                     }
                     builder.Append($" | {FormatFileSizeForDisplay(snapshot.DocFileSize)}");
                     if (!string.IsNullOrEmpty(snapshot.DocAuthor))
                     {
                        builder.Append($" | {snapshot.DocAuthor}");
                     }
                  }
               }
               else
               {
                  builder.Append($"{document.Description}.{document.DocExtension}");
                  if (LinkInstanceIndex > 0)
                  {
                     builder.AppendFormat($" ({LinkInstanceIndex})");
                  }
                  builder.AppendLine();

                  // Tracks whether any bracketed flag was written, so the line break after the
                  // flags is added only when the flag line exists.
                  var addedExtraLineAbove = false;
                  if (link.LinkState.IsSyncRequired)
                  {
                     builder.Append($"[{LocalizableResources.IDS_DRIVE_SYNC_REQUIRED}]");
                     addedExtraLineAbove = true;
                  }
                  if (link.LinkState.OutOfDated)
                  {
                     builder.Append($"[{LocalizableResources.IDS_UPDATES_AVAILABLE}]");
                     addedExtraLineAbove = true;
                  }
                  if (link.LinkState.Checkedout)
                  {
                     builder.Append($"[{LocalizableResources.IDS_CHECKEDOUT}]");
                     addedExtraLineAbove = true;
                  }
                  if (addedExtraLineAbove) builder.AppendLine();

                  builder.Append($"#{document.DocNum}");
                  builder.Append($" | v{document.VersionNumber}");
                  var modified = FileUtil.LocalTimeFromUtc(document.FileModifyDate);
                  builder.Append($" | {string.Format(LocalizableResources.IDS_FORMAT_DOCUMENT_LAST_MODIFIED, modified.ToShortDateString() + " " + modified.ToShortTimeString())}");
                  // The workspace part is skipped when the name is null or empty, so no empty " |
                  // " segment appears.
                  if (!string.IsNullOrEmpty(document.workspace_name))
                  {
                     builder.Append($" | {document.workspace_name}");
                  }
                  builder.Append($" | {FormatFileSizeForDisplay(document.Size)}");
                  builder.Append($" | {document.Author}");
               }
            }

            return builder.ToString();
         }
      }

      /// <summary>
      /// Same layout as the work tooltip, but the second line always has the classic label, with an
      /// access message added for broken links. There is no snapshot fallback: without a profile
      /// only the source path is shown, and non-normal, non-broken links get an empty string.
      /// </summary>
      private string GetClassicLinkTooltipText(IWOleLink link)
      {
         using (new CultureInfoAware())
         {
            var builder = new StringBuilder();

            if (link.LinkState.IsBroken || link.LinkState.IsNormal)
            {
               var document = link.LinkState.UpdatedDocumentProfile;
               if (document is null)
               {
                  builder.Append(link.SourceFullName);
               }
               else
               {
                  builder.Append($"{document.Description}.{document.DocExtension}");
                  if (LinkInstanceIndex > 0)
                  {
                     builder.AppendFormat($" ({LinkInstanceIndex})");
                  }
                  builder.AppendLine();

                  builder.Append($"[{LocalizableResources.IDS_LABEL_CLASSIC_LINK}]");
                  if (link.LinkState.IsBroken)
                  {
                     builder.Append($"[{LocalizableResources.IDS_COULD_NOT_ACCESS}]");
                  }
                  builder.AppendLine();

                  builder.Append($"#{document.DocNum}");
                  builder.Append($" | v{document.VersionNumber}");
                  var modified = FileUtil.LocalTimeFromUtc(document.FileModifyDate);
                  builder.Append($" | {string.Format(LocalizableResources.IDS_FORMAT_DOCUMENT_LAST_MODIFIED, modified.ToShortDateString() + " " + modified.ToShortTimeString())}");
                  if (!string.IsNullOrEmpty(document.workspace_name))
                  {
                     builder.Append($" | {document.workspace_name}");
                  }
                  builder.Append($" | {FormatFileSizeForDisplay(document.Size)}");
                  builder.Append($" | {document.Author}");
               }
            }

            return builder.ToString();
         }
      }

      /// <summary>
      /// Divides by 1024 while the value is above 1024, up to gigabytes, and prints one decimal
      /// with the localized unit. For example 1536 gives 1.5 with the kilobyte unit, 3221225472
      /// gives 3.0 with the gigabyte unit, and exactly 1024 stays 1024.0 bytes because the test is
      /// strictly greater.
      /// </summary>
      private string FormatFileSizeForDisplay(long n)
      {
         string unit;
         var size = (float)n;
         if (size > 1024)
         {
            size /= 1024;
            if (size > 1024)
            {
               size /= 1024;
               if (size > 1024)
               {
                  size /= 1024;
                  unit = LocalizableResources.BYTE_UNIT_ABBREVIATION_GIGABYTE;
               }
               else
               {
                  unit = LocalizableResources.BYTE_UNIT_ABBREVIATION_MEGABYTE;
               }
            }
            else
            {
               unit = LocalizableResources.BYTE_UNIT_ABBREVIATION_KILOBYTE;
            }
         }
         else
         {
            unit = LocalizableResources.BYTE_UNIT_ABBREVIATION_BYTE;
         }

         return $"{size:0.0}{unit}";
      }

      /// <summary>
      /// For normal or broken links, starts with the file name and instance suffix and adds a
      /// not-found line when broken; the source directory always ends the text on its own line, so
      /// other states get just a line break and the directory.
      /// </summary>
      private string GetNativeLinkTooltipText(IWOleLink link)
      {
         var builder = new StringBuilder();

         if (link.LinkState.IsNormal || link.LinkState.IsBroken)
         {
            builder.Append(Path.GetFileName(link.SourceFullName));
            if (this.LinkInstanceIndex > 0)
            {
               builder.AppendFormat($" ({this.LinkInstanceIndex})");
            }
         }

         if (link.LinkState.IsBroken)
         {
            builder.AppendLine();
            builder.Append($"[{LocalizableResources.IDS_COULD_NOT_FIND_FILE}]");
         }

         builder.AppendLine();
         builder.Append(Path.GetDirectoryName(link.SourceFullName));

         return builder.ToString();
      }
   }
}
