/*
 * Builds a resizable, localized dialog for choosing filing locations and send or file options. It
 * has a header, a client and matter search area, a split body with a location area and a checkbox
 * list of selected locations, and a footer of action buttons and option checkboxes. The
 * constructor runs InitializeComponent first and then adds a split button with one checkable
 * sub-item to the header, because that code uses the header panel and both tooltips that
 * InitializeComponent creates. Dispose frees the managed parts once, guarded by bDisposed, then
 * calls base Dispose and retries it through Invoke if it throws; every release step swallows its
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using daldaTia.Utilities;
using teldeRa.Properties;
using Resources = teldeRa.Properties.Resources;
using LocalizableResources = daldaTia.Common.Properties.LocalizableResources;

namespace teldeRa
{
    /// <summary>
    /// The attribute keeps the whole form out of code coverage results.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LocalizableFilingLocationsDialog : Form
    {
        /// Track dispose status and avoid running dispose logic more than once.
        protected bool bDisposed = false;

        /// <summary>
        /// Created first in InitializeComponent; the tooltips, context menus and image lists are
        /// constructed with this container, so disposing it in Dispose releases them as well.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Panel panelHeader;
        protected System.Windows.Forms.Panel panelSearchBoxHolder;
        protected teldeRa.DummyControl sendAndFileSearchBoxControl1_Dummy;
        protected System.Windows.Forms.Button buttonShowHideClientMatter;
        protected System.Windows.Forms.GroupBox grpClientMatter;
        /// <summary>
        /// Second row of tableLayoutMain, spanning both columns: the client and matter group sits
        /// in its row 0 and splitMain in its row 1.
        /// </summary>
        protected teldeRa.CustomTableLayoutPanel tableLayoutBody;
        protected System.Windows.Forms.Label lblMatter;
        protected System.Windows.Forms.Label lblClient;
        protected System.Windows.Forms.TextBox textBoxMatter;
        protected System.Windows.Forms.TextBox textBoxClient;
        protected System.Windows.Forms.Button buttonFind;
        /// <summary>
        /// Panel1 holds the loading indicator, the multi-selection panel and the location area;
        /// Panel2 holds splitContainerLowerPane.
        /// </summary>
        protected System.Windows.Forms.SplitContainer splitMain;
        protected teldeRa.DummyControl advTreeWorkSpaceLocations_Dummy;
        /// <summary>
        /// Its Panel1 is fixed, so resizing the dialog changes only Panel2. Panel1 holds the add
        /// button, a separator and a multi-selection checkbox; Panel2 holds the browse holder and
        /// lvSelectedItems.
        /// </summary>
        protected System.Windows.Forms.SplitContainer splitContainerLowerPane;
        protected System.Windows.Forms.Panel panelButtonHolder;
        protected System.Windows.Forms.Button buttonAddToSelectedLocations;
        protected System.Windows.Forms.Panel panelSeparator;
        /// <summary>
        /// Details view with checkboxes, drop allowed, row selection and item tooltips. Its one
        /// column is hdrColumn1. Row icons come from imageListAllImages and state images from
        /// imageListSelectedLocations.
        /// </summary>
        protected teldeRa.CustomListView lvSelectedItems;
        protected System.Windows.Forms.ColumnHeader hdrColumn1;
        protected System.Windows.Forms.ColumnHeader hdrColumn2;
        /// <summary>
        /// DialogResult is Cancel and the form's CancelButton points here, so Esc or a click closes
        /// the dialog with DialogResult.Cancel.
        /// </summary>
        protected System.Windows.Forms.Button buttonCancel;
        protected System.Windows.Forms.Panel panelSplitButtonHolder;
        protected teldeRa.DummyControl splitButtonSendAndFile_Dummy;
        protected System.Windows.Forms.Button buttonSendAndFile;
        /// <summary>
        /// Each footer option follows the same pattern: a chkPanel* container holding a chkImage*
        /// panel, created as a CustomPanel, and a bt* checkbox. Both are added to the container
        /// before its layout resumes.
        /// </summary>
        protected System.Windows.Forms.Panel chkPanelFileAsPrivate;
        protected System.Windows.Forms.Panel chkImageFileAsPrivate;
        protected System.Windows.Forms.CheckBox btFileAsPrivate;
        protected System.Windows.Forms.Panel chkPanelPrint;
        protected System.Windows.Forms.Panel chkImagePrint;
        protected System.Windows.Forms.CheckBox btPrint;
        protected System.Windows.Forms.Panel chkPanelDeleteAfterSending;
        protected System.Windows.Forms.Panel chkImageDeleteAfterSending;
        protected System.Windows.Forms.CheckBox btDeleteAfterSending;
        protected System.Windows.Forms.Panel chkPanelCustom;
        protected System.Windows.Forms.Panel chkImageCustom;
        protected System.Windows.Forms.CheckBox btCustom;
        protected System.Windows.Forms.Panel chkPanelDocket;
        protected System.Windows.Forms.Panel chkImageDocket;
        protected System.Windows.Forms.CheckBox btDocket;
        protected System.Windows.Forms.Button buttonSendOnly;
        /// <summary>
        /// State images for lvSelectedItems. Dispose frees its images one by one before the list
        /// itself.
        /// </summary>
        protected System.Windows.Forms.ImageList imageListSelectedLocations;
        protected System.Windows.Forms.ContextMenuStrip contextMenuSelectedItems;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStripSendAndFileDropDown;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStripBrowseLocationsDropDown;
        protected System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSendOnly;
        protected System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSendAndFile;
        protected System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSendFileApprove;
        protected System.Windows.Forms.ToolStripMenuItem toolStripMenuItemBrowseLocation;
        protected System.Windows.Forms.ToolStripMenuItem toolStripMenuItemBrowseLocationsGroup;
        protected System.Windows.Forms.ImageList imageListAllImages;
        protected System.Windows.Forms.ToolTip toolTip2;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        protected System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Three-row grid: the header in row 0 and the body in row 1 both span two columns; row 2
        /// has the browse holder in column 0 and the footer options in column 1.
        /// </summary>
        protected teldeRa.CustomTableLayoutPanel tableLayoutMain;
        protected teldeRa.DummyControl splitButtonBrowse_Dummy;
        protected System.Windows.Forms.Panel panelBrowseButtonHolder;
        /// <summary>
        /// Two multi-selection checkboxes share one accessible name: this one is in
        /// panelButtonHolder, the other is in panelMultiSelectionDisabled under splitMain.Panel1.
        /// </summary>
        protected System.Windows.Forms.CheckBox checkboxMultiSelectionEnabled;
        protected System.Windows.Forms.Panel panelMultiSelectionDisabled;
        protected System.Windows.Forms.CheckBox checkboxMultiSelectionDisabled;
        protected teldeRa.CustomTableLayoutPanel customTableLayoutPanel1;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Children are added in this order: cancel, split-button holder, send-and-file, send-only,
        /// then the Docket, Custom, Rename, Print, FileAsPrivate and DeleteAfterSending option
        /// panels. The flow settings come from resources.
        /// </summary>
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutFooterOptions;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutBrowseHolder;
        protected System.Windows.Forms.Button buttonBrowse;
        protected System.Windows.Forms.Button buttonMatter;
        protected System.Windows.Forms.Button buttonClient;
        /// <summary>
        /// White background with an image from the project resources; TabStop is false, so keyboard
        /// focus skips it.
        /// </summary>
        protected System.Windows.Forms.PictureBox loadingIndicator;
        /// <summary>
        /// MaxLength is set to 254 after ApplyResources, so it overrides any length stored in the
        /// resources.
        /// </summary>
        protected System.Windows.Forms.TextBox textBoxEmailDescription;
        protected System.Windows.Forms.PictureBox pictureBoxEmailIcon;
        protected System.Windows.Forms.Label labelEmailDescriptionNumOfChars;
        protected System.Windows.Forms.GroupBox groupBoxEmailDescription;
        protected DevComponents.DotNetBar.ButtonItem buttonItemAnyLanguages;
        protected DevComponents.DotNetBar.ButtonX buttonXLanguages;
        protected System.Windows.Forms.Panel chkPanelRename;
        protected System.Windows.Forms.Panel chkImageRename;
        protected System.Windows.Forms.CheckBox btRename;

        /// <summary>
        /// The order matters: the layout must exist before the language button is attached to
        /// panelHeader and the tooltips.
        /// </summary>
        public LocalizableFilingLocationsDialog()
        {
            // InitializeComponent is passed as a delegate together with Resources.Culture. If the
            // later lines ran first, toolTip1, toolTip2 and panelHeader would still be null.
            FormUtils.InitializeComponent(Resources.Culture, delegate
            {
                InitializeComponent();
            });
            // Assigned after InitializeComponent, so this icon replaces any icon the form's
            // resources applied. Dispose frees it.
            Icon = Resources.daldaTia;

            // <summary>
            // Buttons added for Any Languages
            // </summary>
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableFilingLocationsDialog));
            // The language split button is built here, outside InitializeComponent. Its placement,
            // size and text come from the "buttonXLanguages" resource keys.
            this.buttonXLanguages = new DevComponents.DotNetBar.ButtonX();
            this.buttonItemAnyLanguages = new DevComponents.DotNetBar.ButtonItem();
            resources.ApplyResources(this.buttonXLanguages, "buttonXLanguages");
            this.buttonXLanguages.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonXLanguages.AutoExpandOnClick = true;
            this.buttonXLanguages.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.buttonXLanguages.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.buttonXLanguages.Name = "buttonXLanguages";
            this.buttonXLanguages.SplitButton = true;
            this.buttonXLanguages.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            // The single sub-item buttonItemAnyLanguages. AutoCheckOnClick toggles its checked
            // state each time it is clicked.
            this.buttonXLanguages.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemAnyLanguages});
            this.buttonXLanguages.SubItemsExpandWidth = 17;
            // Assigned after ApplyResources, so the accessible name comes from
            // LocalizableResources and not from the form's resources.
            buttonXLanguages.AccessibleName = LocalizableResources.Languages;
            this.toolTip2.SetToolTip(this.buttonXLanguages, resources.GetString("buttonXLanguages.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonXLanguages, resources.GetString("buttonXLanguages.ToolTip1"));
            // Added after panelHeader's layout has resumed, so the button takes its position from
            // its own applied resources.
            this.panelHeader.Controls.Add(this.buttonXLanguages);
            resources.ApplyResources(this.buttonItemAnyLanguages, "buttonItemAnyLanguages");
            this.buttonItemAnyLanguages.AutoCheckOnClick = true;
            this.buttonItemAnyLanguages.BeginGroup = true;
            this.buttonItemAnyLanguages.Name = "buttonItemAnyLanguages";
            // Set after ApplyResources on this item, so the localized label replaces any resource
            // text.
            this.buttonItemAnyLanguages.Text = LocalizableResources.labelAnyLanguages;
        }

        /// <summary>
        /// Description: Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true, and only on the first such call. A
            // later call, or one with disposing false, skips the block but still reaches
            // base.Dispose.
            if (disposing && !bDisposed)
            {
                // Dispose managed resources.
                SafeDispose(components);

                // Dispose each control created in Designer.cs.
                SafeDispose(splitMain);
                // Disposing a parent control also disposes its children, so some of these calls
                // reach controls that are already disposed; SafeDispose absorbs any exception this
                // raises.
                SafeDispose(loadingIndicator);
                SafeDispose(panelMultiSelectionDisabled);
                SafeDispose(checkboxMultiSelectionDisabled);
                SafeDispose(splitContainerLowerPane);
                SafeDispose(panelButtonHolder);
                SafeDispose(checkboxMultiSelectionEnabled);
                SafeDispose(advTreeWorkSpaceLocations_Dummy);
                SafeDispose(panelSeparator);
                SafeDispose(buttonAddToSelectedLocations);
                SafeDispose(panelBrowseButtonHolder);
                SafeDispose(splitButtonBrowse_Dummy);
                SafeDispose(lvSelectedItems);
                SafeDispose(hdrColumn1);
                SafeDispose(hdrColumn2);
                SafeDispose(toolStripMenuItemSendOnly);
                SafeDispose(toolStripMenuItemSendAndFile);
                SafeDispose(toolStripMenuItemSendFileApprove);
                SafeDispose(toolStripMenuItemBrowseLocation);
                SafeDispose(toolStripMenuItemBrowseLocationsGroup);
                SafeDispose(buttonCancel);
                SafeDispose(flowLayoutFooterOptions);
                SafeDispose(panelSplitButtonHolder);
                SafeDispose(splitButtonSendAndFile_Dummy);
                SafeDispose(buttonSendAndFile);
                SafeDispose(buttonSendOnly);
                SafeDispose(chkPanelDocket);
                SafeDispose(chkImageDocket);
                SafeDispose(btDocket);
                SafeDispose(chkPanelCustom);
                SafeDispose(chkImageCustom);
                SafeDispose(btCustom);
                SafeDispose(chkPanelPrint);
                SafeDispose(chkImagePrint);
                SafeDispose(btPrint);
                SafeDispose(chkPanelFileAsPrivate);
                SafeDispose(chkImageFileAsPrivate);
                SafeDispose(btFileAsPrivate);
                SafeDispose(chkPanelDeleteAfterSending);
                SafeDispose(chkImageDeleteAfterSending);
                SafeDispose(btDeleteAfterSending);
                SafeDispose(chkPanelRename);
                SafeDispose(chkImageRename);
                SafeDispose(btRename);
                SafeDispose(panelHeader);
                SafeDispose(groupBoxEmailDescription);
                SafeDispose(textBoxEmailDescription);
                SafeDispose(labelEmailDescriptionNumOfChars);
                SafeDispose(pictureBoxEmailIcon);
                SafeDispose(buttonShowHideClientMatter);
                SafeDispose(panelSearchBoxHolder);
                SafeDispose(sendAndFileSearchBoxControl1_Dummy);
                SafeDispose(grpClientMatter);
                SafeDispose(panel2);
                SafeDispose(lblMatter);
                SafeDispose(panel1);
                SafeDispose(lblClient);
                SafeDispose(buttonFind);
                SafeDispose(textBoxClient);
                SafeDispose(textBoxMatter);
                SafeDispose(buttonMatter);
                SafeDispose(buttonClient);
                SafeDispose(flowLayoutBrowseHolder);
                SafeDispose(buttonBrowse);
                // The language button was created in the constructor, not in InitializeComponent,
                // but it is released here like the designer controls.
                SafeDispose(buttonXLanguages);
                
                // Images are freed and the collection cleared before each ImageList is disposed,
                // so neither list is left holding disposed images.
                DisposeImages(imageListSelectedLocations);
                SafeDispose(imageListSelectedLocations);
                DisposeImages(imageListAllImages);
                SafeDispose(imageListAllImages);

                // Releases the icon assigned in the constructor.
                SafeDispose(Icon);

                // Set dispose flag.
                bDisposed = true;
            }

            // base.Dispose is tried directly first; any exception only sets failed, which selects
            // the retry below.
            bool failed = false;
            try
            {
                base.Dispose(disposing);
            }
            catch
            {
                failed = true;
            }

            if (failed)
            {
                try
                {
                    // The retry runs base.Dispose through Invoke on the thread that owns the
                    // form's handle. A second failure is swallowed, so Dispose itself never throws
                    // from this step.
                    this.Invoke(new MethodInvoker(() => base.Dispose(disposing)));
                }
                catch
                {
                    // We are in trouble, but lets ignore this exception
                    // Its better than exception failure, to leave outlook in unexpected state
                }
            }
        }

        /// <summary>
        /// Does nothing for a null list or a null Images collection. An exception part way through
        /// ends the loop and skips Clear, and it is swallowed.
        /// </summary>
        private void DisposeImages(ImageList list)
        {
            if (list != null && list.Images != null)
            {
                try
                {
                    foreach (Image image in list.Images)
                    {

                        SafeDispose(image);
                    }
                    // Empties the collection so the list no longer refers to the disposed images.
                    list.Images.Clear();
                }
                catch
                {
                    //ignore exceptions in dispose
                }
            }
        }

        /// <summary>
        /// Used for every release in Dispose. A null argument is skipped, and any exception from
        /// Dispose is swallowed so later cleanup steps still run.
        /// </summary>
        protected void SafeDispose(IDisposable obj)
        {
            try
            {
                if (obj != null)
                {
                    obj.Dispose();
                }
            }
            catch
            {
                //ignore exceptions from dispose
            }
        }

        #region Properties

        /// <summary>
        /// Builds the layout in fixed phases: create every component, suspend layout on each
        /// container, apply resources and then explicit overrides for each control, and finally
        /// resume layout. Most size, position and text values come from resources keyed by control
        /// name. Properties assigned after ApplyResources, such as LocalizableResources texts and
        /// accessible names, replace the resource values. The Controls.Add calls with cell
        /// coordinates fix each control's grid position.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableFilingLocationsDialog));
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.loadingIndicator = new System.Windows.Forms.PictureBox();
            this.panelMultiSelectionDisabled = new System.Windows.Forms.Panel();
            this.checkboxMultiSelectionDisabled = new System.Windows.Forms.CheckBox();
            this.advTreeWorkSpaceLocations_Dummy = new teldeRa.DummyControl();
            this.splitContainerLowerPane = new System.Windows.Forms.SplitContainer();
            this.panelButtonHolder = new System.Windows.Forms.Panel();
            this.checkboxMultiSelectionEnabled = new System.Windows.Forms.CheckBox();
            this.panelSeparator = new System.Windows.Forms.Panel();
            this.buttonAddToSelectedLocations = new System.Windows.Forms.Button();
            this.panelBrowseButtonHolder = new System.Windows.Forms.Panel();
            this.splitButtonBrowse_Dummy = new teldeRa.DummyControl();
            this.lvSelectedItems = new teldeRa.CustomListView();
            this.hdrColumn1 = new System.Windows.Forms.ColumnHeader();
            this.hdrColumn2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuSelectedItems = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.imageListAllImages = new System.Windows.Forms.ImageList(this.components);
            this.imageListSelectedLocations = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStripSendAndFileDropDown = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemSendOnly = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSendAndFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSendFileApprove = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripBrowseLocationsDropDown = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemBrowseLocation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemBrowseLocationsGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tableLayoutMain = new teldeRa.CustomTableLayoutPanel(this.components);
            this.flowLayoutFooterOptions = new System.Windows.Forms.FlowLayoutPanel();
            this.panelSplitButtonHolder = new System.Windows.Forms.Panel();
            this.splitButtonSendAndFile_Dummy = new teldeRa.DummyControl();
            this.buttonSendAndFile = new System.Windows.Forms.Button();
            this.buttonSendOnly = new System.Windows.Forms.Button();
            this.chkPanelDocket = new System.Windows.Forms.Panel();
            this.chkImageDocket = new teldeRa.CustomPanel();
            this.btDocket = new System.Windows.Forms.CheckBox();
            this.chkPanelCustom = new System.Windows.Forms.Panel();
            this.chkImageCustom = new teldeRa.CustomPanel();
            this.btCustom = new System.Windows.Forms.CheckBox();
            this.chkPanelPrint = new System.Windows.Forms.Panel();
            this.chkImagePrint = new teldeRa.CustomPanel();
            this.btPrint = new System.Windows.Forms.CheckBox();
            this.chkPanelFileAsPrivate = new System.Windows.Forms.Panel();
            this.chkImageFileAsPrivate = new teldeRa.CustomPanel();
            this.btFileAsPrivate = new System.Windows.Forms.CheckBox();
            this.chkPanelDeleteAfterSending = new System.Windows.Forms.Panel();
            this.chkImageDeleteAfterSending = new teldeRa.CustomPanel();
            this.btDeleteAfterSending = new System.Windows.Forms.CheckBox();
            this.chkPanelRename = new System.Windows.Forms.Panel();
            this.chkImageRename = new teldeRa.CustomPanel();
            this.btRename = new System.Windows.Forms.CheckBox();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.groupBoxEmailDescription = new System.Windows.Forms.GroupBox();
            this.textBoxEmailDescription = new System.Windows.Forms.TextBox();
            this.labelEmailDescriptionNumOfChars = new System.Windows.Forms.Label();
            this.pictureBoxEmailIcon = new System.Windows.Forms.PictureBox();
            this.buttonShowHideClientMatter = new System.Windows.Forms.Button();
            this.panelSearchBoxHolder = new System.Windows.Forms.Panel();
            this.sendAndFileSearchBoxControl1_Dummy = new teldeRa.DummyControl();
            this.tableLayoutBody = new teldeRa.CustomTableLayoutPanel(this.components);
            this.grpClientMatter = new System.Windows.Forms.GroupBox();
            this.customTableLayoutPanel1 = new teldeRa.CustomTableLayoutPanel(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblMatter = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblClient = new System.Windows.Forms.Label();
            this.buttonFind = new System.Windows.Forms.Button();
            this.textBoxClient = new System.Windows.Forms.TextBox();
            this.textBoxMatter = new System.Windows.Forms.TextBox();
            this.buttonMatter = new System.Windows.Forms.Button();
            this.buttonClient = new System.Windows.Forms.Button();
            this.flowLayoutBrowseHolder = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingIndicator)).BeginInit();
            this.panelMultiSelectionDisabled.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerLowerPane)).BeginInit();
            this.splitContainerLowerPane.Panel1.SuspendLayout();
            this.splitContainerLowerPane.Panel2.SuspendLayout();
            this.splitContainerLowerPane.SuspendLayout();
            this.panelButtonHolder.SuspendLayout();
            this.panelBrowseButtonHolder.SuspendLayout();
            this.contextMenuStripSendAndFileDropDown.SuspendLayout();
            this.contextMenuStripBrowseLocationsDropDown.SuspendLayout();
            this.tableLayoutMain.SuspendLayout();
            this.flowLayoutFooterOptions.SuspendLayout();
            this.panelSplitButtonHolder.SuspendLayout();
            this.chkPanelDocket.SuspendLayout();
            this.chkPanelCustom.SuspendLayout();
            this.chkPanelPrint.SuspendLayout();
            this.chkPanelFileAsPrivate.SuspendLayout();
            this.chkPanelDeleteAfterSending.SuspendLayout();
            this.chkPanelRename.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.groupBoxEmailDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEmailIcon)).BeginInit();
            this.panelSearchBoxHolder.SuspendLayout();
            this.tableLayoutBody.SuspendLayout();
            this.grpClientMatter.SuspendLayout();
            this.customTableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutBrowseHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            resources.ApplyResources(this.splitMain, "splitMain");
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            resources.ApplyResources(this.splitMain.Panel1, "splitMain.Panel1");
            this.splitMain.Panel1.Controls.Add(this.loadingIndicator);
            this.splitMain.Panel1.Controls.Add(this.panelMultiSelectionDisabled);
            this.splitMain.Panel1.Controls.Add(this.advTreeWorkSpaceLocations_Dummy);
            this.toolTip1.SetToolTip(this.splitMain.Panel1, resources.GetString("splitMain.Panel1.ToolTip"));
            this.toolTip2.SetToolTip(this.splitMain.Panel1, resources.GetString("splitMain.Panel1.ToolTip1"));
            // 
            // splitMain.Panel2
            // 
            resources.ApplyResources(this.splitMain.Panel2, "splitMain.Panel2");
            this.splitMain.Panel2.Controls.Add(this.splitContainerLowerPane);
            this.toolTip1.SetToolTip(this.splitMain.Panel2, resources.GetString("splitMain.Panel2.ToolTip"));
            this.toolTip2.SetToolTip(this.splitMain.Panel2, resources.GetString("splitMain.Panel2.ToolTip1"));
            this.toolTip2.SetToolTip(this.splitMain, resources.GetString("splitMain.ToolTip"));
            this.toolTip1.SetToolTip(this.splitMain, resources.GetString("splitMain.ToolTip1"));
            // 
            // loadingIndicator
            // 
            resources.ApplyResources(this.loadingIndicator, "loadingIndicator");
            this.loadingIndicator.BackColor = System.Drawing.Color.White;
            this.loadingIndicator.Image = global::teldeRa.Properties.Resources.giphy_29501;
            this.loadingIndicator.Name = "loadingIndicator";
            this.loadingIndicator.TabStop = false;
            // 
            // panelMultiSelectionDisabled
            // 
            resources.ApplyResources(this.panelMultiSelectionDisabled, "panelMultiSelectionDisabled");
            this.panelMultiSelectionDisabled.Controls.Add(this.checkboxMultiSelectionDisabled);
            this.panelMultiSelectionDisabled.Name = "panelMultiSelectionDisabled";
            this.toolTip1.SetToolTip(this.panelMultiSelectionDisabled, resources.GetString("panelMultiSelectionDisabled.ToolTip"));
            this.toolTip2.SetToolTip(this.panelMultiSelectionDisabled, resources.GetString("panelMultiSelectionDisabled.ToolTip1"));
            // 
            // checkboxMultiSelectionDisabled
            // 
            resources.ApplyResources(this.checkboxMultiSelectionDisabled, "checkboxMultiSelectionDisabled");
            this.checkboxMultiSelectionDisabled.Name = "checkboxMultiSelectionDisabled";
            this.toolTip2.SetToolTip(this.checkboxMultiSelectionDisabled, resources.GetString("checkboxMultiSelectionDisabled.ToolTip"));
            this.toolTip1.SetToolTip(this.checkboxMultiSelectionDisabled, resources.GetString("checkboxMultiSelectionDisabled.ToolTip1"));
            this.checkboxMultiSelectionDisabled.UseVisualStyleBackColor = true;
            this.checkboxMultiSelectionDisabled.AccessibleName = LocalizableResources.FileToMultipleLocations;
            // 
            // advTreeWorkSpaceLocations_Dummy
            // 
            resources.ApplyResources(this.advTreeWorkSpaceLocations_Dummy, "advTreeWorkSpaceLocations_Dummy");
            this.advTreeWorkSpaceLocations_Dummy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.advTreeWorkSpaceLocations_Dummy.Name = "advTreeWorkSpaceLocations_Dummy";
            this.toolTip1.SetToolTip(this.advTreeWorkSpaceLocations_Dummy, resources.GetString("advTreeWorkSpaceLocations_Dummy.ToolTip"));
            this.toolTip2.SetToolTip(this.advTreeWorkSpaceLocations_Dummy, resources.GetString("advTreeWorkSpaceLocations_Dummy.ToolTip1"));
            // 
            // splitContainerLowerPane
            // 
            resources.ApplyResources(this.splitContainerLowerPane, "splitContainerLowerPane");
            this.splitContainerLowerPane.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerLowerPane.Name = "splitContainerLowerPane";
            // 
            // splitContainerLowerPane.Panel1
            // 
            resources.ApplyResources(this.splitContainerLowerPane.Panel1, "splitContainerLowerPane.Panel1");
            this.splitContainerLowerPane.Panel1.Controls.Add(this.panelButtonHolder);
            this.toolTip1.SetToolTip(this.splitContainerLowerPane.Panel1, resources.GetString("splitContainerLowerPane.Panel1.ToolTip"));
            this.toolTip2.SetToolTip(this.splitContainerLowerPane.Panel1, resources.GetString("splitContainerLowerPane.Panel1.ToolTip1"));
            // 
            // splitContainerLowerPane.Panel2
            // 
            resources.ApplyResources(this.splitContainerLowerPane.Panel2, "splitContainerLowerPane.Panel2");
            this.splitContainerLowerPane.Panel2.Controls.Add(this.panelBrowseButtonHolder);
            this.splitContainerLowerPane.Panel2.Controls.Add(this.lvSelectedItems);
            this.toolTip1.SetToolTip(this.splitContainerLowerPane.Panel2, resources.GetString("splitContainerLowerPane.Panel2.ToolTip"));
            this.toolTip2.SetToolTip(this.splitContainerLowerPane.Panel2, resources.GetString("splitContainerLowerPane.Panel2.ToolTip1"));
            this.toolTip2.SetToolTip(this.splitContainerLowerPane, resources.GetString("splitContainerLowerPane.ToolTip"));
            this.toolTip1.SetToolTip(this.splitContainerLowerPane, resources.GetString("splitContainerLowerPane.ToolTip1"));
            // 
            // panelButtonHolder
            // 
            resources.ApplyResources(this.panelButtonHolder, "panelButtonHolder");
            this.panelButtonHolder.Controls.Add(this.checkboxMultiSelectionEnabled);
            this.panelButtonHolder.Controls.Add(this.panelSeparator);
            this.panelButtonHolder.Controls.Add(this.buttonAddToSelectedLocations);
            this.panelButtonHolder.Name = "panelButtonHolder";
            this.toolTip1.SetToolTip(this.panelButtonHolder, resources.GetString("panelButtonHolder.ToolTip"));
            this.toolTip2.SetToolTip(this.panelButtonHolder, resources.GetString("panelButtonHolder.ToolTip1"));
            // 
            // checkboxMultiSelectionEnabled
            // 
            resources.ApplyResources(this.checkboxMultiSelectionEnabled, "checkboxMultiSelectionEnabled");
            this.checkboxMultiSelectionEnabled.Name = "checkboxMultiSelectionEnabled";
            this.toolTip2.SetToolTip(this.checkboxMultiSelectionEnabled, resources.GetString("checkboxMultiSelectionEnabled.ToolTip"));
            this.toolTip1.SetToolTip(this.checkboxMultiSelectionEnabled, resources.GetString("checkboxMultiSelectionEnabled.ToolTip1"));
            this.checkboxMultiSelectionEnabled.UseVisualStyleBackColor = true;
            this.checkboxMultiSelectionEnabled.AccessibleName = LocalizableResources.FileToMultipleLocations;
            //
            // panelSeparator
            // 
            resources.ApplyResources(this.panelSeparator, "panelSeparator");
            this.panelSeparator.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSeparator.Name = "panelSeparator";
            this.toolTip1.SetToolTip(this.panelSeparator, resources.GetString("panelSeparator.ToolTip"));
            this.toolTip2.SetToolTip(this.panelSeparator, resources.GetString("panelSeparator.ToolTip1"));
            // 
            // buttonAddToSelectedLocations
            // 
            resources.ApplyResources(this.buttonAddToSelectedLocations, "buttonAddToSelectedLocations");
            this.buttonAddToSelectedLocations.BackColor = System.Drawing.SystemColors.Control;
            this.buttonAddToSelectedLocations.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.buttonAddToSelectedLocations.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Highlight;
            this.buttonAddToSelectedLocations.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonAddToSelectedLocations.Name = "buttonAddToSelectedLocations";
            this.toolTip2.SetToolTip(this.buttonAddToSelectedLocations, resources.GetString("buttonAddToSelectedLocations.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonAddToSelectedLocations, resources.GetString("buttonAddToSelectedLocations.ToolTip1"));
            this.buttonAddToSelectedLocations.UseVisualStyleBackColor = false;
            // 
            // panelBrowseButtonHolder
            // 
            resources.ApplyResources(this.panelBrowseButtonHolder, "panelBrowseButtonHolder");
            this.panelBrowseButtonHolder.Controls.Add(this.splitButtonBrowse_Dummy);
            this.panelBrowseButtonHolder.Name = "panelBrowseButtonHolder";
            this.toolTip1.SetToolTip(this.panelBrowseButtonHolder, resources.GetString("panelBrowseButtonHolder.ToolTip"));
            this.toolTip2.SetToolTip(this.panelBrowseButtonHolder, resources.GetString("panelBrowseButtonHolder.ToolTip1"));
            // 
            // splitButtonBrowse_Dummy
            // 
            resources.ApplyResources(this.splitButtonBrowse_Dummy, "splitButtonBrowse_Dummy");
            this.splitButtonBrowse_Dummy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitButtonBrowse_Dummy.Name = "splitButtonBrowse_Dummy";
            this.toolTip1.SetToolTip(this.splitButtonBrowse_Dummy, resources.GetString("splitButtonBrowse_Dummy.ToolTip"));
            this.toolTip2.SetToolTip(this.splitButtonBrowse_Dummy, resources.GetString("splitButtonBrowse_Dummy.ToolTip1"));
            // 
            // lvSelectedItems
            // 
            resources.ApplyResources(this.lvSelectedItems, "lvSelectedItems");
            this.lvSelectedItems.AllowDrop = true;
            this.lvSelectedItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvSelectedItems.CheckBoxes = true;
            this.lvSelectedItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrColumn1});
            this.lvSelectedItems.ContextMenuStrip = this.contextMenuSelectedItems;
            this.lvSelectedItems.FullRowSelect = true;
            this.lvSelectedItems.LargeImageList = this.imageListAllImages;
            this.lvSelectedItems.Name = "lvSelectedItems";
            this.lvSelectedItems.ShowItemToolTips = true;
            this.lvSelectedItems.SmallImageList = this.imageListAllImages;
            this.lvSelectedItems.StateImageList = this.imageListSelectedLocations;
            this.toolTip1.SetToolTip(this.lvSelectedItems, resources.GetString("lvSelectedItems.ToolTip"));
            this.toolTip2.SetToolTip(this.lvSelectedItems, resources.GetString("lvSelectedItems.ToolTip1"));
            this.lvSelectedItems.UseCompatibleStateImageBehavior = false;
            this.lvSelectedItems.View = System.Windows.Forms.View.Details;
            hdrColumn1.Text = LocalizableResources.FilingLocationsLabel;
            resources.ApplyResources(this.hdrColumn1, "hdrColumn1");
            // 
            // contextMenuSelectedItems
            // 
            resources.ApplyResources(this.contextMenuSelectedItems, "contextMenuSelectedItems");
            this.contextMenuSelectedItems.Name = "contextMenuSelectedItems";
            this.toolTip1.SetToolTip(this.contextMenuSelectedItems, resources.GetString("contextMenuSelectedItems.ToolTip"));
            this.toolTip2.SetToolTip(this.contextMenuSelectedItems, resources.GetString("contextMenuSelectedItems.ToolTip1"));
            // 
            // imageListAllImages
            // 
            this.imageListAllImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageListAllImages, "imageListAllImages");
            this.imageListAllImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListSelectedLocations
            // 
            this.imageListSelectedLocations.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageListSelectedLocations, "imageListSelectedLocations");
            this.imageListSelectedLocations.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // contextMenuStripSendAndFileDropDown
            // 
            resources.ApplyResources(this.contextMenuStripSendAndFileDropDown, "contextMenuStripSendAndFileDropDown");
            this.contextMenuStripSendAndFileDropDown.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripSendAndFileDropDown.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSendOnly,
            this.toolStripMenuItemSendAndFile,
            this.toolStripMenuItemSendFileApprove});
            this.contextMenuStripSendAndFileDropDown.Name = "contextMenuStripSendAndFileDropDown";
            this.toolTip1.SetToolTip(this.contextMenuStripSendAndFileDropDown, resources.GetString("contextMenuStripSendAndFileDropDown.ToolTip"));
            this.toolTip2.SetToolTip(this.contextMenuStripSendAndFileDropDown, resources.GetString("contextMenuStripSendAndFileDropDown.ToolTip1"));
            contextMenuStripSendAndFileDropDown.AccessibleName = LocalizableResources.SendAndFileLabel;
            // 
            // toolStripMenuItemSendOnly
            // 
            resources.ApplyResources(this.toolStripMenuItemSendOnly, "toolStripMenuItemSendOnly");
            this.toolStripMenuItemSendOnly.Name = "toolStripMenuItemSendOnly";
            this.toolStripMenuItemSendOnly.Text = LocalizableResources.SendOnlyLabel;
            // 
            // toolStripMenuItemSendAndFile
            // 
            resources.ApplyResources(this.toolStripMenuItemSendAndFile, "toolStripMenuItemSendAndFile");
            this.toolStripMenuItemSendAndFile.Name = "toolStripMenuItemSendAndFile";
            this.toolStripMenuItemSendAndFile.Text = LocalizableResources.tooltipSendAndFile;
            // 
            // toolStripMenuItemSendFileApprove
            // 
            resources.ApplyResources(this.toolStripMenuItemSendFileApprove, "toolStripMenuItemSendFileApprove");
            this.toolStripMenuItemSendFileApprove.Name = "toolStripMenuItemSendFileApprove";
            this.toolStripMenuItemSendFileApprove.Text = LocalizableResources.SendFileApproveTooltip;
            // 
            // contextMenuStripBrowseLocationsDropDown
            // 
            resources.ApplyResources(this.contextMenuStripBrowseLocationsDropDown, "contextMenuStripBrowseLocationsDropDown");
            this.contextMenuStripBrowseLocationsDropDown.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripBrowseLocationsDropDown.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemBrowseLocation,
            this.toolStripMenuItemBrowseLocationsGroup});
            this.contextMenuStripBrowseLocationsDropDown.Name = "contextMenuStripBrowseLocationsDropDown";
            this.toolTip1.SetToolTip(this.contextMenuStripBrowseLocationsDropDown, resources.GetString("contextMenuStripBrowseLocationsDropDown.ToolTip"));
            this.toolTip2.SetToolTip(this.contextMenuStripBrowseLocationsDropDown, resources.GetString("contextMenuStripBrowseLocationsDropDown.ToolTip1"));
            // 
            // toolStripMenuItemBrowseLocation
            // 
            resources.ApplyResources(this.toolStripMenuItemBrowseLocation, "toolStripMenuItemBrowseLocation");
            this.toolStripMenuItemBrowseLocation.Name = "toolStripMenuItemBrowseLocation";
            this.toolStripMenuItemBrowseLocation.Text = LocalizableResources.Locations;
            // 
            // toolStripMenuItemBrowseLocationsGroup
            // 
            resources.ApplyResources(this.toolStripMenuItemBrowseLocationsGroup, "toolStripMenuItemBrowseLocationsGroup");
            this.toolStripMenuItemBrowseLocationsGroup.Name = "toolStripMenuItemBrowseLocationsGroup";
            this.toolStripMenuItemBrowseLocationsGroup.Text = LocalizableResources.LocationGroups;
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Name = "contextMenuStripSendAndFileDropDown";
            this.toolTip1.SetToolTip(this.contextMenuStrip1, resources.GetString("contextMenuStrip1.ToolTip"));
            this.toolTip2.SetToolTip(this.contextMenuStrip1, resources.GetString("contextMenuStrip1.ToolTip1"));
            contextMenuStrip1.AccessibleName= LocalizableResources.SendAndFileLabel;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = LocalizableResources.labelCancel;
            this.toolTip2.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip1"));
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // tableLayoutMain
            // 
            resources.ApplyResources(this.tableLayoutMain, "tableLayoutMain");
            this.tableLayoutMain.Controls.Add(this.flowLayoutFooterOptions, 1, 2);
            this.tableLayoutMain.Controls.Add(this.panelHeader, 0, 0);
            this.tableLayoutMain.Controls.Add(this.tableLayoutBody, 0, 1);
            this.tableLayoutMain.Controls.Add(this.flowLayoutBrowseHolder, 0, 2);
            this.tableLayoutMain.Name = "tableLayoutMain";
            this.toolTip2.SetToolTip(this.tableLayoutMain, resources.GetString("tableLayoutMain.ToolTip"));
            this.toolTip1.SetToolTip(this.tableLayoutMain, resources.GetString("tableLayoutMain.ToolTip1"));
            // 
            // flowLayoutFooterOptions
            // 
            resources.ApplyResources(this.flowLayoutFooterOptions, "flowLayoutFooterOptions");
            this.flowLayoutFooterOptions.Controls.Add(this.buttonCancel);
            this.flowLayoutFooterOptions.Controls.Add(this.panelSplitButtonHolder);
            this.flowLayoutFooterOptions.Controls.Add(this.buttonSendAndFile);
            this.flowLayoutFooterOptions.Controls.Add(this.buttonSendOnly);
            this.flowLayoutFooterOptions.Controls.Add(this.chkPanelDocket);
            this.flowLayoutFooterOptions.Controls.Add(this.chkPanelCustom);
            this.flowLayoutFooterOptions.Controls.Add(this.chkPanelRename);
            this.flowLayoutFooterOptions.Controls.Add(this.chkPanelPrint);
            this.flowLayoutFooterOptions.Controls.Add(this.chkPanelFileAsPrivate);
            this.flowLayoutFooterOptions.Controls.Add(this.chkPanelDeleteAfterSending);
            this.flowLayoutFooterOptions.Name = "flowLayoutFooterOptions";
            this.toolTip2.SetToolTip(this.flowLayoutFooterOptions, resources.GetString("flowLayoutFooterOptions.ToolTip"));
            this.toolTip1.SetToolTip(this.flowLayoutFooterOptions, resources.GetString("flowLayoutFooterOptions.ToolTip1"));
            // 
            // panelSplitButtonHolder
            // 
            resources.ApplyResources(this.panelSplitButtonHolder, "panelSplitButtonHolder");
            this.panelSplitButtonHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSplitButtonHolder.Controls.Add(this.splitButtonSendAndFile_Dummy);
            this.panelSplitButtonHolder.Name = "panelSplitButtonHolder";
            this.toolTip1.SetToolTip(this.panelSplitButtonHolder, resources.GetString("panelSplitButtonHolder.ToolTip"));
            this.toolTip2.SetToolTip(this.panelSplitButtonHolder, resources.GetString("panelSplitButtonHolder.ToolTip1"));
            // 
            // splitButtonSendAndFile_Dummy
            // 
            resources.ApplyResources(this.splitButtonSendAndFile_Dummy, "splitButtonSendAndFile_Dummy");
            this.splitButtonSendAndFile_Dummy.BackColor = System.Drawing.SystemColors.Control;
            this.splitButtonSendAndFile_Dummy.Name = "splitButtonSendAndFile_Dummy";
            this.toolTip1.SetToolTip(this.splitButtonSendAndFile_Dummy, resources.GetString("splitButtonSendAndFile_Dummy.ToolTip"));
            this.toolTip2.SetToolTip(this.splitButtonSendAndFile_Dummy, resources.GetString("splitButtonSendAndFile_Dummy.ToolTip1"));
            // 
            // buttonSendAndFile
            // 
            resources.ApplyResources(this.buttonSendAndFile, "buttonSendAndFile");
            this.buttonSendAndFile.Name = "buttonSendAndFile";
            this.buttonSendAndFile.Text = LocalizableResources.labelFile;
            this.toolTip2.SetToolTip(this.buttonSendAndFile, resources.GetString("buttonSendAndFile.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonSendAndFile, resources.GetString("buttonSendAndFile.ToolTip1"));
            this.buttonSendAndFile.UseVisualStyleBackColor = true;
            //
            // buttonSendOnly
            // 
            resources.ApplyResources(this.buttonSendOnly, "buttonSendOnly");
            this.buttonSendOnly.Name = "buttonSendOnly";
            this.buttonSendOnly.Text = LocalizableResources.labelSend;
            this.toolTip2.SetToolTip(this.buttonSendOnly, resources.GetString("buttonSendOnly.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonSendOnly, resources.GetString("buttonSendOnly.ToolTip1"));
            this.buttonSendOnly.UseVisualStyleBackColor = true;
           
            // 
            // chkPanelDocket
            // 
            resources.ApplyResources(this.chkPanelDocket, "chkPanelDocket");
            this.chkPanelDocket.BackColor = System.Drawing.SystemColors.Control;
            this.chkPanelDocket.Controls.Add(this.chkImageDocket);
            this.chkPanelDocket.Controls.Add(this.btDocket);
            this.chkPanelDocket.Name = "chkPanelDocket";
            this.toolTip1.SetToolTip(this.chkPanelDocket, resources.GetString("chkPanelDocket.ToolTip"));
            this.toolTip2.SetToolTip(this.chkPanelDocket, resources.GetString("chkPanelDocket.ToolTip1"));
            //
            // chkImageDocket
            // 
            resources.ApplyResources(this.chkImageDocket, "chkImageDocket");
            this.chkImageDocket.Name = "chkImageDocket";
            this.toolTip1.SetToolTip(this.chkImageDocket, resources.GetString("chkImageDocket.ToolTip"));
            this.toolTip2.SetToolTip(this.chkImageDocket, resources.GetString("chkImageDocket.ToolTip1"));
            // 
            // btDocket
            // 
            resources.ApplyResources(this.btDocket, "btDocket");
            this.btDocket.BackColor = System.Drawing.SystemColors.Control;
            this.btDocket.Name = "btDocket";
            this.toolTip2.SetToolTip(this.btDocket, resources.GetString("btDocket.ToolTip"));
            this.toolTip1.SetToolTip(this.btDocket, resources.GetString("btDocket.ToolTip1"));
            btDocket.AccessibleName = LocalizableResources.tooltipDocket;
            this.btDocket.UseVisualStyleBackColor = true;
            //
            // chkPanelCustom
            // 
            resources.ApplyResources(this.chkPanelCustom, "chkPanelCustom");
            this.chkPanelCustom.BackColor = System.Drawing.SystemColors.Control;
            this.chkPanelCustom.Controls.Add(this.chkImageCustom);
            this.chkPanelCustom.Controls.Add(this.btCustom);
            this.chkPanelCustom.Name = "chkPanelCustom";
            this.toolTip1.SetToolTip(this.chkPanelCustom, resources.GetString("chkPanelCustom.ToolTip"));
            this.toolTip2.SetToolTip(this.chkPanelCustom, resources.GetString("chkPanelCustom.ToolTip1"));
            //
            // chkImageCustom
            // 
            resources.ApplyResources(this.chkImageCustom, "chkImageCustom");
            this.chkImageCustom.Name = "chkImageCustom";
            this.toolTip1.SetToolTip(this.chkImageCustom, resources.GetString("chkImageCustom.ToolTip"));
            this.toolTip2.SetToolTip(this.chkImageCustom, resources.GetString("chkImageCustom.ToolTip1"));
            // 
            // btCustom
            // 
            resources.ApplyResources(this.btCustom, "btCustom");
            this.btCustom.BackColor = System.Drawing.SystemColors.Control;
            this.btCustom.Name = "btCustom";
            this.toolTip2.SetToolTip(this.btCustom, resources.GetString("btCustom.ToolTip"));
            this.toolTip1.SetToolTip(this.btCustom, resources.GetString("btCustom.ToolTip1"));
            this.btCustom.UseVisualStyleBackColor = true;
            
            // 
            // chkPanelPrint
            // 
            resources.ApplyResources(this.chkPanelPrint, "chkPanelPrint");
            this.chkPanelPrint.BackColor = System.Drawing.SystemColors.Control;
            this.chkPanelPrint.Controls.Add(this.chkImagePrint);
            this.chkPanelPrint.Controls.Add(this.btPrint);
            this.chkPanelPrint.Name = "chkPanelPrint";
            this.toolTip1.SetToolTip(this.chkPanelPrint, resources.GetString("chkPanelPrint.ToolTip"));
            this.toolTip2.SetToolTip(this.chkPanelPrint, resources.GetString("chkPanelPrint.ToolTip1"));
            //
            // chkImagePrint
            // 
            resources.ApplyResources(this.chkImagePrint, "chkImagePrint");
            this.chkImagePrint.Name = "chkImagePrint";
            this.toolTip1.SetToolTip(this.chkImagePrint, resources.GetString("chkImagePrint.ToolTip"));
            this.toolTip2.SetToolTip(this.chkImagePrint, resources.GetString("chkImagePrint.ToolTip1"));
            chkImagePrint.AccessibleName = LocalizableResources.tooltipFilePrint;
            // 
            // btPrint
            // 
            resources.ApplyResources(this.btPrint, "btPrint");
            this.btPrint.BackColor = System.Drawing.SystemColors.Control;
            this.btPrint.Name = "btPrint";
            this.toolTip2.SetToolTip(this.btPrint, resources.GetString("btPrint.ToolTip"));
            this.toolTip1.SetToolTip(this.btPrint, resources.GetString("btPrint.ToolTip1"));
            this.btPrint.UseVisualStyleBackColor = true;
            this.btPrint.AccessibleName = LocalizableResources.tooltipFilePrint;
            // 
            // chkPanelFileAsPrivate
            // 
            resources.ApplyResources(this.chkPanelFileAsPrivate, "chkPanelFileAsPrivate");
            this.chkPanelFileAsPrivate.BackColor = System.Drawing.SystemColors.Control;
            this.chkPanelFileAsPrivate.Controls.Add(this.chkImageFileAsPrivate);
            this.chkPanelFileAsPrivate.Controls.Add(this.btFileAsPrivate);
            this.chkPanelFileAsPrivate.Name = "chkPanelFileAsPrivate";
            this.toolTip1.SetToolTip(this.chkPanelFileAsPrivate, resources.GetString("chkPanelFileAsPrivate.ToolTip"));
            this.toolTip2.SetToolTip(this.chkPanelFileAsPrivate, resources.GetString("chkPanelFileAsPrivate.ToolTip1"));
            //
            // chkImageFileAsPrivate
            // 
            resources.ApplyResources(this.chkImageFileAsPrivate, "chkImageFileAsPrivate");
            this.chkImageFileAsPrivate.Name = "chkImageFileAsPrivate";
            this.toolTip1.SetToolTip(this.chkImageFileAsPrivate, resources.GetString("chkImageFileAsPrivate.ToolTip"));
            this.toolTip2.SetToolTip(this.chkImageFileAsPrivate, resources.GetString("chkImageFileAsPrivate.ToolTip1"));
            this.chkImageFileAsPrivate.AccessibleName = LocalizableResources.tooltipFileAsPrivate;
            // 
            // btFileAsPrivate
            // 
            resources.ApplyResources(this.btFileAsPrivate, "btFileAsPrivate");
            this.btFileAsPrivate.BackColor = System.Drawing.SystemColors.Control;
            this.btFileAsPrivate.Name = "btFileAsPrivate";
            this.toolTip2.SetToolTip(this.btFileAsPrivate, resources.GetString("btFileAsPrivate.ToolTip"));
            this.toolTip1.SetToolTip(this.btFileAsPrivate, resources.GetString("btFileAsPrivate.ToolTip1"));
            this.btFileAsPrivate.UseVisualStyleBackColor = true;
            this.btFileAsPrivate.AccessibleName = LocalizableResources.tooltipFileAsPrivate;
            // 
            // chkPanelDeleteAfterSending
            // 
            resources.ApplyResources(this.chkPanelDeleteAfterSending, "chkPanelDeleteAfterSending");
            this.chkPanelDeleteAfterSending.BackColor = System.Drawing.SystemColors.Control;
            this.chkPanelDeleteAfterSending.Controls.Add(this.chkImageDeleteAfterSending);
            this.chkPanelDeleteAfterSending.Controls.Add(this.btDeleteAfterSending);
            this.chkPanelDeleteAfterSending.Name = "chkPanelDeleteAfterSending";
            this.toolTip1.SetToolTip(this.chkPanelDeleteAfterSending, resources.GetString("chkPanelDeleteAfterSending.ToolTip"));
            this.toolTip2.SetToolTip(this.chkPanelDeleteAfterSending, resources.GetString("chkPanelDeleteAfterSending.ToolTip1"));
            //
            // chkImageDeleteAfterSending
            // 
            resources.ApplyResources(this.chkImageDeleteAfterSending, "chkImageDeleteAfterSending");
            this.chkImageDeleteAfterSending.Name = "chkImageDeleteAfterSending";
            this.toolTip1.SetToolTip(this.chkImageDeleteAfterSending, resources.GetString("chkImageDeleteAfterSending.ToolTip"));
            this.toolTip2.SetToolTip(this.chkImageDeleteAfterSending, resources.GetString("chkImageDeleteAfterSending.ToolTip1"));
            chkImageDeleteAfterSending.AccessibleName = LocalizableResources.tooltipFileDelete;
            // 
            // btDeleteAfterSending
            // 
            resources.ApplyResources(this.btDeleteAfterSending, "btDeleteAfterSending");
            this.btDeleteAfterSending.BackColor = System.Drawing.SystemColors.Control;
            this.btDeleteAfterSending.Name = "btDeleteAfterSending";
            this.toolTip2.SetToolTip(this.btDeleteAfterSending, resources.GetString("btDeleteAfterSending.ToolTip"));
            this.toolTip1.SetToolTip(this.btDeleteAfterSending, resources.GetString("btDeleteAfterSending.ToolTip1"));
            this.btDeleteAfterSending.UseVisualStyleBackColor = true;
            this.btDeleteAfterSending.AccessibleName = LocalizableResources.tooltipFileDelete;
            // 
            // chkPanelRename
            // 
            this.chkPanelRename.BackColor = System.Drawing.SystemColors.Control;
            this.chkPanelRename.Controls.Add(this.chkImageRename);
            this.chkPanelRename.Controls.Add(this.btRename);
            resources.ApplyResources(this.chkPanelRename, "chkPanelRename");
            this.chkPanelRename.Name = "chkPanelRename";
            // 
            // chkImageRename
            // 
            resources.ApplyResources(this.chkImageRename, "chkImageRename");
            this.chkImageRename.Name = "chkImageRename";
            // 
            // btRename
            // 
            resources.ApplyResources(this.btRename, "btRename");
            this.btRename.BackColor = System.Drawing.SystemColors.Control;
            this.btRename.Name = "btRename";
            this.btRename.UseVisualStyleBackColor = true;
            // 
            // panelHeader
            // 
            resources.ApplyResources(this.panelHeader, "panelHeader");
            this.tableLayoutMain.SetColumnSpan(this.panelHeader, 2);
            this.panelHeader.Controls.Add(this.groupBoxEmailDescription);
            this.panelHeader.Controls.Add(this.buttonShowHideClientMatter);
            this.panelHeader.Controls.Add(this.panelSearchBoxHolder);
            this.panelHeader.Name = "panelHeader";
            this.toolTip1.SetToolTip(this.panelHeader, resources.GetString("panelHeader.ToolTip"));
            this.toolTip2.SetToolTip(this.panelHeader, resources.GetString("panelHeader.ToolTip1"));
            // 
            // groupBoxEmailDescription
            // 
            resources.ApplyResources(this.groupBoxEmailDescription, "groupBoxEmailDescription");
            this.groupBoxEmailDescription.Controls.Add(this.textBoxEmailDescription);
            this.groupBoxEmailDescription.Controls.Add(this.labelEmailDescriptionNumOfChars);
            this.groupBoxEmailDescription.Controls.Add(this.pictureBoxEmailIcon);
            this.groupBoxEmailDescription.Name = "groupBoxEmailDescription";
            this.groupBoxEmailDescription.TabStop = false;
            // 
            // textBoxEmailDescription
            // 
            resources.ApplyResources(this.textBoxEmailDescription, "textBoxEmailDescription");
            this.textBoxEmailDescription.Name = "textBoxEmailDescription";
            this.textBoxEmailDescription.MaxLength = 254;
            textBoxEmailDescription.AccessibleName = LocalizableResources.EmailDescription;
            // 
            // labelEmailDescriptionNumOfChars
            // 
            resources.ApplyResources(this.labelEmailDescriptionNumOfChars, "labelEmailDescriptionNumOfChars");
            this.labelEmailDescriptionNumOfChars.Name = "labelEmailDescriptionNumOfChars";
            // 
            // pictureBoxEmailIcon
            // 
            resources.ApplyResources(this.pictureBoxEmailIcon, "pictureBoxEmailIcon");
            this.pictureBoxEmailIcon.Name = "pictureBoxEmailIcon";
            this.pictureBoxEmailIcon.TabStop = false;
            // 
            // buttonShowHideClientMatter
            // 
            resources.ApplyResources(this.buttonShowHideClientMatter, "buttonShowHideClientMatter");
            this.buttonShowHideClientMatter.Name = "buttonShowHideClientMatter";
            this.toolTip2.SetToolTip(this.buttonShowHideClientMatter, resources.GetString("buttonShowHideClientMatter.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonShowHideClientMatter, resources.GetString("buttonShowHideClientMatter.ToolTip1"));
            this.buttonShowHideClientMatter.UseVisualStyleBackColor = true;
            buttonShowHideClientMatter.AccessibleName=LocalizableResources.tooltipHideClientMatter;
            // 
            // panelSearchBoxHolder
            // 
            resources.ApplyResources(this.panelSearchBoxHolder, "panelSearchBoxHolder");
            this.panelSearchBoxHolder.Controls.Add(this.sendAndFileSearchBoxControl1_Dummy);
            this.panelSearchBoxHolder.Name = "panelSearchBoxHolder";
            this.toolTip1.SetToolTip(this.panelSearchBoxHolder, resources.GetString("panelSearchBoxHolder.ToolTip"));
            this.toolTip2.SetToolTip(this.panelSearchBoxHolder, resources.GetString("panelSearchBoxHolder.ToolTip1"));
            // 
            // sendAndFileSearchBoxControl1_Dummy
            // 
            resources.ApplyResources(this.sendAndFileSearchBoxControl1_Dummy, "sendAndFileSearchBoxControl1_Dummy");
            this.sendAndFileSearchBoxControl1_Dummy.Name = "sendAndFileSearchBoxControl1_Dummy";
            this.toolTip1.SetToolTip(this.sendAndFileSearchBoxControl1_Dummy, resources.GetString("sendAndFileSearchBoxControl1_Dummy.ToolTip"));
            this.toolTip2.SetToolTip(this.sendAndFileSearchBoxControl1_Dummy, resources.GetString("sendAndFileSearchBoxControl1_Dummy.ToolTip1"));
            sendAndFileSearchBoxControl1_Dummy.AccessibleName = LocalizableResources.EmailDescription;
            // 
            // tableLayoutBody
            // 
            resources.ApplyResources(this.tableLayoutBody, "tableLayoutBody");
            this.tableLayoutMain.SetColumnSpan(this.tableLayoutBody, 2);
            this.tableLayoutBody.Controls.Add(this.grpClientMatter, 0, 0);
            this.tableLayoutBody.Controls.Add(this.splitMain, 0, 1);
            this.tableLayoutBody.Name = "tableLayoutBody";
            this.toolTip2.SetToolTip(this.tableLayoutBody, resources.GetString("tableLayoutBody.ToolTip"));
            this.toolTip1.SetToolTip(this.tableLayoutBody, resources.GetString("tableLayoutBody.ToolTip1"));
            // 
            // grpClientMatter
            // 
            resources.ApplyResources(this.grpClientMatter, "grpClientMatter");
            this.grpClientMatter.Controls.Add(this.customTableLayoutPanel1);
            this.grpClientMatter.Controls.Add(this.buttonMatter);
            this.grpClientMatter.Controls.Add(this.buttonClient);
            this.grpClientMatter.Name = "grpClientMatter";
            this.grpClientMatter.TabStop = false;
            this.toolTip2.SetToolTip(this.grpClientMatter, resources.GetString("grpClientMatter.ToolTip"));
            this.toolTip1.SetToolTip(this.grpClientMatter, resources.GetString("grpClientMatter.ToolTip1"));
            // 
            // customTableLayoutPanel1
            // 
            resources.ApplyResources(this.customTableLayoutPanel1, "customTableLayoutPanel1");
            this.customTableLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.customTableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.customTableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.customTableLayoutPanel1.Controls.Add(this.buttonFind, 2, 1);
            this.customTableLayoutPanel1.Controls.Add(this.textBoxClient, 1, 0);
            this.customTableLayoutPanel1.Controls.Add(this.textBoxMatter, 1, 1);
            this.customTableLayoutPanel1.Name = "customTableLayoutPanel1";
            this.toolTip2.SetToolTip(this.customTableLayoutPanel1, resources.GetString("customTableLayoutPanel1.ToolTip"));
            this.toolTip1.SetToolTip(this.customTableLayoutPanel1, resources.GetString("customTableLayoutPanel1.ToolTip1"));
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.lblMatter);
            this.panel2.Name = "panel2";
            this.toolTip1.SetToolTip(this.panel2, resources.GetString("panel2.ToolTip"));
            this.toolTip2.SetToolTip(this.panel2, resources.GetString("panel2.ToolTip1"));
            // 
            // lblMatter
            // 
            resources.ApplyResources(this.lblMatter, "lblMatter");
            this.lblMatter.Name = "lblMatter";
            this.toolTip2.SetToolTip(this.lblMatter, resources.GetString("lblMatter.ToolTip"));
            this.toolTip1.SetToolTip(this.lblMatter, resources.GetString("lblMatter.ToolTip1"));
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.lblClient);
            this.panel1.Name = "panel1";
            this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            this.toolTip2.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip1"));
            // 
            // lblClient
            // 
            resources.ApplyResources(this.lblClient, "lblClient");
            this.lblClient.Name = "lblClient";
            this.toolTip2.SetToolTip(this.lblClient, resources.GetString("lblClient.ToolTip"));
            this.toolTip1.SetToolTip(this.lblClient, resources.GetString("lblClient.ToolTip1"));
            // 
            // buttonFind
            // 
            resources.ApplyResources(this.buttonFind, "buttonFind");
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Text = LocalizableResources.labelFind;
            this.toolTip2.SetToolTip(this.buttonFind, resources.GetString("buttonFind.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonFind, resources.GetString("buttonFind.ToolTip1"));
            this.buttonFind.UseVisualStyleBackColor = true;
            buttonFind.AccessibleName = LocalizableResources.Find;
            // 
            // textBoxClient
            // 
            resources.ApplyResources(this.textBoxClient, "textBoxClient");
            this.textBoxClient.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxClient.Name = "textBoxClient";
            this.toolTip1.SetToolTip(this.textBoxClient, resources.GetString("textBoxClient.ToolTip"));
            this.toolTip2.SetToolTip(this.textBoxClient, resources.GetString("textBoxClient.ToolTip1"));
            // 
            // textBoxMatter
            // 
            resources.ApplyResources(this.textBoxMatter, "textBoxMatter");
            this.textBoxMatter.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxMatter.Name = "textBoxMatter";
            this.toolTip1.SetToolTip(this.textBoxMatter, resources.GetString("textBoxMatter.ToolTip"));
            this.toolTip2.SetToolTip(this.textBoxMatter, resources.GetString("textBoxMatter.ToolTip1"));
            // 
            // buttonMatter
            // 
            resources.ApplyResources(this.buttonMatter, "buttonMatter");
            this.buttonMatter.Name = "buttonMatter";
            this.toolTip2.SetToolTip(this.buttonMatter, resources.GetString("buttonMatter.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonMatter, resources.GetString("buttonMatter.ToolTip1"));
            this.buttonMatter.UseVisualStyleBackColor = true;
            buttonMatter.AccessibleName=LocalizableResources.AccountID;
            // 
            // buttonClient
            // 
            resources.ApplyResources(this.buttonClient, "buttonClient");
            this.buttonClient.Name = "buttonClient";
            this.toolTip2.SetToolTip(this.buttonClient, resources.GetString("buttonClient.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonClient, resources.GetString("buttonClient.ToolTip1"));
            this.buttonClient.UseVisualStyleBackColor = true;
           
            buttonClient.AccessibleName = LocalizableResources.CustomerID;
            // 
            // flowLayoutBrowseHolder
            // 
            resources.ApplyResources(this.flowLayoutBrowseHolder, "flowLayoutBrowseHolder");
            this.flowLayoutBrowseHolder.Controls.Add(this.buttonBrowse);
            this.flowLayoutBrowseHolder.Name = "flowLayoutBrowseHolder";
            this.toolTip2.SetToolTip(this.flowLayoutBrowseHolder, resources.GetString("flowLayoutBrowseHolder.ToolTip"));
            this.toolTip1.SetToolTip(this.flowLayoutBrowseHolder, resources.GetString("flowLayoutBrowseHolder.ToolTip1"));
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Text = LocalizableResources.labelBrowse;
            this.toolTip2.SetToolTip(this.buttonBrowse, resources.GetString("buttonBrowse.ToolTip"));
            this.toolTip1.SetToolTip(this.buttonBrowse, resources.GetString("buttonBrowse.ToolTip1"));
            this.buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.AccessibleName = LocalizableResources.labelBrowse;
            // 
            // $this
            // 

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutMain);
            this.DoubleBuffered = true;
            this.HelpButton = true;
            this.MinimizeBox = false;
            this.Name = "LocalizableFilingLocationsDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.toolTip2.SetToolTip(this, resources.GetString("$this.ToolTip1"));
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.loadingIndicator)).EndInit();
            this.panelMultiSelectionDisabled.ResumeLayout(false);
            this.panelMultiSelectionDisabled.PerformLayout();
            this.splitContainerLowerPane.Panel1.ResumeLayout(false);
            this.splitContainerLowerPane.Panel1.PerformLayout();
            this.splitContainerLowerPane.Panel2.ResumeLayout(false);
            this.splitContainerLowerPane.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerLowerPane)).EndInit();
            this.splitContainerLowerPane.ResumeLayout(false);
            this.panelButtonHolder.ResumeLayout(false);
            this.panelButtonHolder.PerformLayout();
            this.panelBrowseButtonHolder.ResumeLayout(false);
            this.contextMenuStripSendAndFileDropDown.ResumeLayout(false);
            this.contextMenuStripBrowseLocationsDropDown.ResumeLayout(false);
            this.tableLayoutMain.ResumeLayout(false);
            this.flowLayoutFooterOptions.ResumeLayout(false);
            this.flowLayoutFooterOptions.PerformLayout();
            this.panelSplitButtonHolder.ResumeLayout(false);
            this.chkPanelDocket.ResumeLayout(false);
            this.chkPanelDocket.PerformLayout();
            this.chkPanelCustom.ResumeLayout(false);
            this.chkPanelCustom.PerformLayout();
            this.chkPanelPrint.ResumeLayout(false);
            this.chkPanelPrint.PerformLayout();
            this.chkPanelFileAsPrivate.ResumeLayout(false);
            this.chkPanelFileAsPrivate.PerformLayout();
            this.chkPanelDeleteAfterSending.ResumeLayout(false);
            this.chkPanelDeleteAfterSending.PerformLayout();
            this.chkPanelRename.ResumeLayout(false);
            this.chkPanelRename.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.groupBoxEmailDescription.ResumeLayout(false);
            this.groupBoxEmailDescription.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEmailIcon)).EndInit();
            this.panelSearchBoxHolder.ResumeLayout(false);
            this.tableLayoutBody.ResumeLayout(false);
            this.grpClientMatter.ResumeLayout(false);
            this.grpClientMatter.PerformLayout();
            this.customTableLayoutPanel1.ResumeLayout(false);
            this.customTableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutBrowseHolder.ResumeLayout(false);
            this.flowLayoutBrowseHolder.PerformLayout();
            this.ResumeLayout(false);
            
        }


        #endregion
    }
}
