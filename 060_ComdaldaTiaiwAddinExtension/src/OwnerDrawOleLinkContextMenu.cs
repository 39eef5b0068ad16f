/*
 * Owner-draws the items of a WinForms ContextMenuStrip. Hook scales the strip, gives each item a
 * fixed scaled size and margins, and subscribes its Paint event. Item_Paint passes each paint to
 * DrawItem and logs any exception instead of letting it escape the handler. DrawItem draws
 * separators as a faint centred line, and menu items as a background, an optional icon in a left
 * bar, and single-line text. The ShowImage flag belongs to the instance and is read at paint time,
 * so the last Hook call decides the layout for every strip this instance hooked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.iwObjects;
using Utilities = daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    public class OwnerDrawOleLinkContextMenu : IDisposable
    {
        private bool disposedValue;
        private bool ShowImage { get; set; } = true;

        public OwnerDrawOleLinkContextMenu()
        {
        }

        /// <summary>
        /// Shows images by default.
        /// </summary>
        public void Hook(ContextMenuStrip menuStrip, SizeF scaleFactor)
        {
            Hook(menuStrip, scaleFactor, true);
        }

        public void Hook(ContextMenuStrip menuStrip, SizeF scaleFactor, bool showImage)
        {
            this.ShowImage = showImage;
            menuStrip.Scale(scaleFactor);
            foreach (ToolStripItem item in menuStrip.Items)
            {
                // AutoSize is turned off so the explicit Size set next is kept rather than
                // recomputed from the content.
                item.AutoSize = false;
                // Each item takes the full strip width, and its height is multiplied by the
                // vertical factor and truncated, e.g. 22 at 1.5 becomes 33.
                item.Size = new Size(menuStrip.Width, (int)(item.Height * scaleFactor.Height));
                item.Margin = new Padding(
                    (int)(item.Margin.Left * scaleFactor.Width),
                    (int)(item.Margin.Top * scaleFactor.Height),
                    (int)(item.Margin.Right * scaleFactor.Width),
                    (int)(item.Margin.Bottom * scaleFactor.Height));
                item.Paint += Item_Paint;
            }
        }

        private void Item_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                DrawItem(sender, e);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the item is simply left partly
                // drawn.
                WProdCloudLog.PublishException(Utilities.ExceptionType.Code, ex, nameof(Item_Paint));
            }
        }

        private void DrawItem(object sender, PaintEventArgs e)
        {
            if (sender is ToolStripSeparator separator)
            {
                e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
                int y = separator.Height / 2;
                using (Pen pen = new Pen(Color.FromArgb(51, Color.Black)))
                {
                    e.Graphics.DrawLine(pen, new Point(0, y), new Point(separator.Width, y));
                }
                return;
            }

            // Items that are neither separators nor menu items get no custom drawing.
            if (!(sender is ToolStripMenuItem menuItem))
            {
                return;
            }

            Color backColor = Color.White;
            // The highlight appears only on an item that is both selected and enabled, so a
            // hovered disabled item stays white.
            if (menuItem.Selected && menuItem.Enabled)
            {
                backColor = Color.FromArgb(219, 225, 252);
            }

            using (Brush brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }

            int wholeBarHeight = SystemInformation.SmallIconSize.Height;
            int leftMargin;
            if (ShowImage)
            {
                // The left bar is 37/16 of the small-icon height, using integer division, e.g. 16
                // gives 37, and the icon then sits (37-16)/2 = 10 pixels in.
                int wholeBarWidth = 37 * wholeBarHeight / 16;
                leftMargin = wholeBarWidth;

                if (menuItem.Image != null)
                {
                    Image image = menuItem.Enabled ? menuItem.Image : ToolStripRenderer.CreateDisabledImage(menuItem.Image);
                    // The image is drawn at its native size and centred vertically in a box of
                    // small-icon height.
                    e.Graphics.DrawImageUnscaled(image,
                        new Rectangle((wholeBarWidth - wholeBarHeight) / 2,
                        (menuItem.Height - wholeBarHeight) / 2,
                        menuItem.Image.Width,
                        menuItem.Image.Height));
                }
            }
            else
            {
                // Without images, the text starts half an icon height from the left, e.g. 8 pixels
                // for 16.
                leftMargin = wholeBarHeight / 2;
            }

            // NoWrap with no trimming keeps the text on one line, with no ellipsis added.
            using (StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap))
            {
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Trimming = StringTrimming.None;

                if (menuItem.Enabled)
                {
                    using (Brush brush = new SolidBrush(Color.FromArgb(204, Color.Black)))
                    {
                        e.Graphics.DrawString(menuItem.Text, menuItem.Font, brush,
                            new RectangleF(leftMargin, 0, menuItem.Width - leftMargin, menuItem.Height),
                            stringFormat);
                    }
                }
                else
                {
                    e.Graphics.DrawString(menuItem.Text, menuItem.Font, SystemBrushes.GrayText,
                        new RectangleF(leftMargin, 0, menuItem.Width - leftMargin, menuItem.Height),
                        stringFormat);
                }
            }
        }

        /// <summary>
        /// Only the disposed flag is set, because this class creates no long-lived resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
