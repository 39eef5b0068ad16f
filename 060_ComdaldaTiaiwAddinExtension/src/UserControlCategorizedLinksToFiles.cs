using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
  /// <summary>iWorkSite Viewer Add-in sample C# control for showing linked to destinations </summary>
  public class UserControlCategorizedLinksToFiles : LocalizableCategorizedLinksToFilesControl, IUserControlCategorizedLinksToFiles
  {

    public UserControlCategorizedLinksToFiles() : base()
    {
      this.Load += WCategorizedLinksToFilesControl_Load;
      buttonBanner.Click += ButtonBanner_Click;
    } // UserControlCategorizedLinksToFiles()

    /// <summary>This method creates an instance of UserControlCategorizedLinksToFiles.</summary>
    /// <param name="name">Name of the control instance to be created.</param>
    /// <param name="tabIndex">Tab index of the control instance to be created.</param>
    /// <returns>Instance of type IUserControlCategorizedLinksToFiles.</returns>
    public static IUserControlCategorizedLinksToFiles CreateInstance( string name,int tabIndex )
    {
      return new UserControlCategorizedLinksToFiles() { Name = name, Dock = DockStyle.Top, TabIndex = tabIndex };
    } // CreateInstance()

    /// <summary>Let's dispose of our unmanaged tooltip ourselves rather than having
    /// IWorkSite Viewer do it.</summary>
    /// <param name="disposing">Dispose?</param>
    protected override void Dispose( bool disposing )
    {
      if ( !disposedValue )
      {
        if ( disposing )
        {
          try
          {
            // Exceptions from disposing the tooltip are swallowed, so the base class is still
            // disposed.
            PaneActionTooltip?.Dispose();
          }
          catch { }
        }
      }
      // The flag is set even when disposing is false, so a later call never disposes the tooltip a
      // second time.
      disposedValue = true;
      // Let's not forget to dispose whatever is on the base class.
      base.Dispose( disposing );
    }

    /// <summary>Clear the content.</summary>
    public void ClearAndHide()
    {
      SuspendLayout();
      // First, we want to unhook our event from the active link part link instance control.
      foreach ( object control in (panelLinks.Controls ) )
      {
        IUserControlLinkToFile linkCtrl = control as IUserControlLinkToFile;
        if ( linkCtrl != null )
          linkCtrl.LinkInstanceAction -= LinkCtrl_LinkInstanceAction;
      } // for
      FormUtils.DisposeChildControlsOf( panelLinks );

      // Then, let's clear everything out.
      panelLinks.Controls.Clear();
      panelLinks.Height = 0;
      // Collapsing to the banner height keeps the control's size matching an empty links panel.
      this.Size = new Size( this.Width, panelBanner.Height );

      Visible = false;
      ResumeLayout();
    } // ClearAndHide()

    /// <summary>Read OLE links.</summary>
    /// <param name="links">OLE links.</param>
    public void SetAndShow( IWOleLink[] links )
    {
      // Callers must pass at least one link. An empty array is also reported as an
      // ArgumentNullException.
      if ( links == null || !links.Any() )
        throw new ArgumentNullException( "links" );

      SuspendLayout();
      Visible = true;

      //
      // Sort.
      //
      IWOleLinks setOfLinks = global::daldaTia.iwObjects.WOleLinks.CreateInstance( links );
      setOfLinks.Sort();

      int height = 0;
      // This starts at the total instance count and drops by one per control, so names and tab
      // indexes stay unique across all links and reach 1 on the last control.
      int nInstances = setOfLinks.InstanceCount();
      // Controls are built from the last sorted link back to the first, because each new
      // top-docked child ends up above the ones added before it, so the pane shows the links in
      // sorted order.
      for ( int i = setOfLinks.Count - 1; i >= 0; i-- )
      {
        IWOleLink link = setOfLinks[i];
        int nInstancesOfLink = link.LinkInstances.Count;
        // A link with a single instance passes 0, so it gets no instance number. A link with
        // several instances counts down, for example 3, 2, 1 for three instances.
        if ( nInstancesOfLink <= 1 )
          nInstancesOfLink = 0;
        foreach ( IWOleLinkInstance instance in link.LinkInstances )
        {
          IUserControlLinkToFile linkCtrl = UserControlLinkToFile.CreateInstance
            ( "userControlLinkToFile" + nInstances.ToString(), nInstances, link, instance, nInstancesOfLink );

          linkCtrl.LinkInstanceAction += LinkCtrl_LinkInstanceAction;

          UserControl instanceCtrl = linkCtrl as UserControl;
          panelLinks.Controls.Add( instanceCtrl);

          height += instanceCtrl.Height;

          nInstances--;
          if ( nInstancesOfLink > 0 )
            nInstancesOfLink--;
        } // foreach link instance
      } // foreach link

      panelLinks.Height = height;
      EnablePaneActionButton();
      //
      // Update the total height.
      //
      this.Size = new Size( this.Width, panelBanner.Height + panelLinks.Height );

      ResumeLayout();
    } // SetAndShow()

    /// <summary>Gray out (or enable) the pane action (i.e. the button on the banner)
    /// based on the link state.</summary>
    private void EnablePaneActionButton()
    {
      bool enablePaneActionButton = false;
      // Inspect all the link child instance controls.
      foreach(object control in panelLinks.Controls )
      {
        IUserControlLinkToFile linkCtrl = control as IUserControlLinkToFile;
        if (linkCtrl != null )
        {
          // With more than one control, the button is enabled as soon as any one of them
          // qualifies. Work links must also be out of date, while Classic and Native links only
          // need a normal state. Any other category leaves the button disabled.
          switch ( LinkCategory )
          {
            case EnumLinksToFilesLinkCategory.Work:
              enablePaneActionButton = linkCtrl.LinkState.IsNormal && linkCtrl.LinkState.OutOfDated;
              break;
            case EnumLinksToFilesLinkCategory.Classic:
              enablePaneActionButton = linkCtrl.LinkState.IsNormal;
              break;
            case EnumLinksToFilesLinkCategory.Native:
              enablePaneActionButton = linkCtrl.LinkState.IsNormal;
              break;
          } // switch()

          if ( enablePaneActionButton )
            break;
        }
      } // foreach link instance
      
      buttonBanner.Enabled = enablePaneActionButton;
    } // EnablePaneActionButton()

    /// <summary>Re-raise the LinkInstanceAction event from the link part link instance child
    /// control to the parent link control.</summary>
    /// <param name="sender">Sender of the event, should be IUserControlLinkToFile.</param>
    /// <param name="e">link instance action event args</param>
    private void LinkCtrl_LinkInstanceAction( object sender, WLinksToFilesViewLinkInstanceActionEventArgs e )
    {
      try
      {
        Log.Debug( String.Format( "link instance action item clicked, Action: {0}, LinkSouce: {1}, LinkId: {2}",
          e.Action, e.LinkSourceFullName, e.LinkId ), 0);
        // Handlers see this pane as the sender, not the child link control.
        LinkInstanceAction?.Invoke( this, e );
      }
      catch ( Exception exc )
      {
        // Exceptions from logging or from handlers are published rather than thrown back into the
        // child control's event.
        global::daldaTia.iwObjects.WProdCloudLog.PublishException( ExceptionType.General, exc );
      }
    } // LinkCtrl_LinkInstanceAction()

    /// <summary>Update the link state (by refetching the link state).</summary>
    /// <param name="link">The OLE link.</param>
    public void UpdateLinkState( IWOleLink link )
    {
      UserControlLinkToFile[] linkControls = FindMatchedLinkControl( link );
      // If no control matches, nothing is updated and the button keeps its current state.
      if ( linkControls != null && linkControls.Any() )
      {
        Array.ForEach( linkControls, s => s.UpdateLinkState( link ) );

        // The button's enabled state is checked again, since a changed link state can change
        // whether the pane action applies.
        EnablePaneActionButton();
      }
    } // UpdateLinkState()

    private UserControlLinkToFile[] FindMatchedLinkControl( IWOleLink link )
    {
      List<UserControlLinkToFile> matchedControls = new List<UserControlLinkToFile>();
      foreach ( object control in panelLinks.Controls )
      {
        UserControlLinkToFile linkCtrl = control as UserControlLinkToFile;
        // Controls are matched by source name, ignoring case. Several instances of one link share
        // that name, so all of them are updated.
        if ( linkCtrl != null && link.SourceFullName.Equals( linkCtrl.LinkSourceFullName, StringComparison.OrdinalIgnoreCase ) )
          matchedControls.Add( linkCtrl );
      } // for
      return matchedControls.ToArray();
    } // FindMatchedLinkControl()

    /// <summary>Re-raise the PaneAction contextual button clicked event from
    /// this pane (category) link control to the parent.</summary>
    private void ButtonBanner_Click( object sender, EventArgs e )
    {
      try
      {
        Log.Debug( String.Format("button clicked, LinkCategory: {0}, PaneAction: {1}", LinkCategory, PaneAction), 0);
        // One event covers the whole category, and the action taken is PaneAction.
        LinksAction?.Invoke( this, new WLinksToFilesViewLinksActionEventArgs()
        {
          LinkCategory = LinkCategory
        , Action = PaneAction
        } );
      }
      catch ( Exception exc )
      {
        // Exceptions from a handler are published rather than thrown back into the click.
        WProdCloudLog.PublishException( ExceptionType.General, exc );
      }
    } // ButtonBanner_Click()

    /// <summary>Let's do this in form_load rather than in the designer code
    /// stuff because iWorkSite Viewer can't cope with the code inside InitializeComponent()</summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void WCategorizedLinksToFilesControl_Load( object sender, EventArgs e )
    {
      try
      {

        SuspendLayout();
        this.labelBanner.Text = this.PaneTitle;
        this.buttonBanner.Text = this.PaneActionTitle;

        this.panelBanner.BackColor = this.PaneBannerColor;

        // The pane starts collapsed to the banner until SetAndShow fills it.
        panelLinks.Height = 0;

        this.PaneActionTooltip = new OwnerDrawOleLinkToolTip();
        this.PaneActionTooltip.SetToolTip( buttonBanner, PaneActionTooltipText );

        using ( Graphics g = buttonBanner.CreateGraphics() )
        {
          // This measures the caption within the current width and keeps a 10 pixel margin. For
          // example, a 120 pixel button with 80 pixels of text gives an adjust of 30.
          int adjust = (int)( buttonBanner.Width - g.MeasureString( buttonBanner.Text, buttonBanner.Font, buttonBanner.Width ).Width - 10 );
          if ( adjust > 0 )
          {
            // Shrinking the button and moving it right by the same amount keeps its right edge
            // fixed.
            buttonBanner.Width -= adjust;
            buttonBanner.Location = new Point( buttonBanner.Location.X + adjust, buttonBanner.Location.Y );
          }
        } // using()

        // The control is sized to the banner only, since no links are loaded yet.
        this.Size = new Size( this.Width, panelBanner.Height );

        // The accessible name joins the banner label and the button caption, so screen readers
        // announce the context along with the action.
        this.buttonBanner.AccessibleName = this.labelBanner.Text + " " + this.buttonBanner.Text;
        ResumeLayout();
      }
      catch ( Exception exc )
      {
        WProdCloudLog.PublishException( ExceptionType.General, exc );
      }
    } // WCategorizedLinksToFilesControl_Load()

    #region "Event"
    /// <summary> Link instance action event. </summary>
    public event EventHandler<WLinksToFilesViewLinkInstanceActionEventArgs> LinkInstanceAction;
    /// <summary>Pane action event. Occurs for every link as specified by WLinksToFilesViewLinksActionEventArgs.Action.</summary>
    public event EventHandler<WLinksToFilesViewLinksActionEventArgs> LinksAction;
    #endregion "Event"

    #region "Properties"
    /// <summary> Pane tooltip for the pane action button (i.e. the banner button) </summary>
    private OwnerDrawOleLinkToolTip PaneActionTooltip { get; set; }
    /// <summary> The link category. </summary>
    /// <value> The link category. </value>
    public EnumLinksToFilesLinkCategory LinkCategory { get; set; }
    /// <summary> The pane title on the banner. </summary>
    /// <value> The pane title. </value>
    public string PaneTitle { get; set; }
    /// <summary> The action as specified for the pane action button. </summary>
    /// <value> The action. </value>
    public EnumOleLinkAction PaneAction { get; set; }
    /// <summary> The title as specified for the pane action button. </summary>
    /// <value> The title. </value>
    public string PaneActionTitle { get; set; }
    /// <summary> The tooltip as specified for the pane action button. </summary>
    /// <value> The tooltip text. </value>
    public string PaneActionTooltipText { get; set; }
    /// <summary> The color of the pane banner. </summary>
    /// <value> The color of the pane banner. </value>
    public Color PaneBannerColor { get; set; }
    /// <summary> Gets or sets whether the tool pane is currently visible. </summary>
    /// <value> True if the tool pane is currently visible. Else, false. </value>
    public bool PaneVisible { get { return Visible; }  set { Visible = value; } }
    #endregion "Properties"

    private bool disposedValue = false;
  }
}
