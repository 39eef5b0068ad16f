/*
 * Owner-draws the items of a context menu strip: Hook scales the strip and each of its items,
 * loads the checkmark icons when asked, and attaches Item_Paint to each item. Item_Paint passes
 * each paint to DrawItem, which draws separators as a faint line and menu items with a white or
 * highlighted background, an image or checkmark centred in a left gutter, and left-aligned text.
 * The checkmark icons exist only after Hook has run with showCheckmark true, and Dispose releases
 * them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
  /// <summary>
  /// Custom owner draw of configure menu to match Windows 10 styling
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class OwnerDrawConfigureMenu : IDisposable
  {
    #region Private Members
    /// <summary>
    /// Both icons stay null unless Hook is called with showCheckmark true.
    /// </summary>
    private Icon _iconCheckmark = null;
    private Icon _iconCheckmarkHighlight = null;
    #endregion    
    
    #region Properties
    private bool ShowCheckmark
    {
      get; set;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public OwnerDrawConfigureMenu()
    {
      ShowCheckmark = false;
    }
    #endregion
    
    #region Interface Methods
    /// <summary>
    /// Hook the control up for owner-drawing
    /// </summary>
    /// <param name="menuStrip">ContextMenuStrip to hook</param>
    /// <param name="scaleFactor">scaling factor for the context menu strip</param>
    /// <param name="showCheckmark">true paints checkmark when menu item chekced, default to true</param>
    public void Hook(
      ContextMenuStrip menuStrip,
      SizeF scaleFactor,
      bool showCheckmark = true)
    {
      // The strip is scaled first so that its Width, used below as every item's width, is already
      // the scaled value.
      menuStrip.Scale(scaleFactor);

      ShowCheckmark = showCheckmark;
      if (ShowCheckmark)
      {
        _iconCheckmark = new Icon(
          daldaTia.iwAgent.Properties.Resources.checkmark,
          SystemInformation.SmallIconSize);
        _iconCheckmarkHighlight = new Icon(
          daldaTia.iwAgent.Properties.Resources.checkmark_highlight,
          SystemInformation.SmallIconSize);
      }

      foreach (ToolStripItem tsi in menuStrip.Items)
      {
        // AutoSize is turned off so the explicit size is kept; a 22-pixel item at a height factor
        // of 1.5 becomes 33 pixels, and margins are scaled per axis with fractions truncated by
        // the int cast.
        tsi.AutoSize = false;
        tsi.Size = new Size(menuStrip.Width, (int)(tsi.Height * scaleFactor.Height));
        tsi.Margin = new Padding(
          (int)(tsi.Margin.Left * scaleFactor.Width), 
          (int)(tsi.Margin.Top * scaleFactor.Height),
          (int)(tsi.Margin.Right * scaleFactor.Width), 
          (int)(tsi.Margin.Bottom * scaleFactor.Height));

        tsi.Paint += Item_Paint;
      }
    }
    #endregion
    
    #region Event Handlers
    private void Item_Paint(object sender, PaintEventArgs e)
    {
      // Painting errors are published and swallowed, so they do not propagate out of the paint
      // event.
      try
      {
        DrawItem(sender, e);        
      }
      catch (Exception ex)
      {
        WProdCloudLog.PublishException(
          ExceptionType.IW_INTERNAL_EXCEPTION,
          ex, 
          "Item_Paint");
      }      
    }
    #endregion
    
    #region Utility Functions
    /// <summary>
    /// Paint a menu item using the owner-draw method.
    /// </summary>
    /// <param name="sender">ToolStripItem to be drawn</param>
    /// <param name="e">PaintEventArgs object describing the target graphics context, etc.</param>
    private void DrawItem(object sender, PaintEventArgs e)
    {
      // Draw a line...
      ToolStripSeparator tss = sender as ToolStripSeparator;
      if (tss != null)
      {
        e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);

        // The separator line runs across the full width at half height, in black at alpha 51 of
        // 255, which shows as light grey over the white fill.
        int iHalf = tss.Height / 2;
        using (Pen pen = new Pen(Color.FromArgb(51, Color.Black)))
        {
          e.Graphics.DrawLine(pen, new Point(0, iHalf), new Point(tss.Width, iHalf));
        }
        return;
      }

      ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
      // Items that are neither separators nor menu items get no custom drawing.
      if (tsmi == null)
      {
        return;
      }

      Color bgColor = Color.White;
      if (tsmi.Selected)
      {
        bgColor = Color.FromArgb(219, 225, 252);
      }

      using (Brush bgBrush = new SolidBrush(bgColor))
      {
        e.Graphics.FillRectangle(bgBrush, e.ClipRectangle);
      }

      // The gutter scales with the system small icon height: 16 gives 37 pixels and 32 gives 74,
      // and an image or checkmark is centred in it, for example (37 - 16) / 2 = 10 pixels from the
      // left.
      int iImageSize = SystemInformation.SmallIconSize.Height;

      // gutter width scaled to the icon size
      int iGutterWidth = 37 * iImageSize / 16;

      // Unchecked items still start their text after the gutter when checkmarks are on, keeping
      // them aligned with checked items; only with no image and no checkmarks does the text move
      // to half the icon size, e.g. 8 pixels.
      int iTextLeft = iGutterWidth;
      // Start in center of image
      if (tsmi.Image != null)
      {
        e.Graphics.DrawImageUnscaled(tsmi.Image, new Rectangle(
          (iGutterWidth - iImageSize) / 2,
          (tsmi.Height - iImageSize) / 2,
          tsmi.Image.Width,
          tsmi.Image.Height));
      }
      else if (ShowCheckmark)
      {
        if (tsmi.Checked)
        {
          // Selected items use the highlight icon; the rectangle takes the plain icon's size,
          // since both were created at the small icon size.
          e.Graphics.DrawIconUnstretched(
            tsmi.Selected ? _iconCheckmarkHighlight : _iconCheckmark,
            new Rectangle(
            (iGutterWidth - iImageSize) / 2,
            (tsmi.Height - iImageSize) / 2,
            _iconCheckmark.Width,
            _iconCheckmark.Height));
        }
      }
      else
      {
        // move back to padding - 25% margin
        iTextLeft = iImageSize / 2;
      }

      using (StringFormat centerLeft = new StringFormat(StringFormatFlags.NoWrap))
      {
        centerLeft.Alignment = StringAlignment.Near;
        centerLeft.LineAlignment = StringAlignment.Center;
        centerLeft.Trimming = StringTrimming.None;
        // Show renders ampersand mnemonics as underlined letters instead of literal ampersands.
        centerLeft.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

        using (Brush textBrush = new SolidBrush(Color.FromArgb(204, Color.Black)))
        {
          // The layout rectangle runs from the text start to the item's right edge over its full
          // height, so the text is vertically centred and, with NoWrap, stays on one line.
          e.Graphics.DrawString(
            tsmi.Text, 
            tsmi.Font, 
            textBrush, 
            new RectangleF(iTextLeft, 0, (tsmi.Width - iTextLeft), tsmi.Height), 
            centerLeft);
        }
      }
    }
    #endregion

    #region IDisposable Support

    bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls do nothing, and the icons are released only when
      // disposing is true.
      if (!disposedValue)
      {
        if (disposing)
        {
          _iconCheckmark?.Dispose();
          _iconCheckmarkHighlight?.Dispose();
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
  }
}
