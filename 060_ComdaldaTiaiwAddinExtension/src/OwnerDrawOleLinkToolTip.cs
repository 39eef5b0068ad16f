/*
 * Draws tooltips as white text with a white border on black, sized from the measured text of each
 * associated control. The margins and maximum text width scale with the system icon height against
 * a 32 px base. Popup sets the size, and Draw paints inside the bounds Popup chose, using the
 * control's font. Errors in either handler are published instead of thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    [ExcludeFromCodeCoverage]
    public class OwnerDrawOleLinkToolTip : ToolTip
    {
        #region Properties

        private Size Margin { get; set; }
        private int MaxWidth { get; set; }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        #endregion


        #region Constructor

        public OwnerDrawOleLinkToolTip() : base()
        {
            this.OwnerDraw = true;
            this.Draw += this.OwnerDrawToolTip_Draw;
            this.Popup += this.OwnerDrawToolTip_Popup;
            this.SetLayoutParameters();
        }

        private void SetLayoutParameters()
        {
            // A 48 px icon gives a scale of 1.5, so the margin is (16,4) after truncating 16.5 and
            // 4.5, and the maximum width is 408.
            float scale = SystemInformation.IconSize.Height / 32f;
            this.Margin = new Size((int)(11 * scale), (int)(3 * scale));
            this.MaxWidth = (int)(272 * scale);
        }

        private void OwnerDrawToolTip_Popup(object sender, PopupEventArgs e)
        {
            try
            {
                string text = this.GetToolTip(e.AssociatedControl);
                Log.Debug(text);

                using (Graphics dc = e.AssociatedControl.CreateGraphics())
                {
                    // Wrapping at MaxWidth keeps long text multi-line instead of one wide strip.
                    SizeF textSize = dc.MeasureString(text, e.AssociatedControl.Font, this.MaxWidth);
                    Log.Debug(string.Format("measured string size: {0}, with font: {1}, {2}pt", textSize, e.AssociatedControl.Font.FontFamily.Name, e.AssociatedControl.Font.SizeInPoints));
                    // Adds three horizontal margins and two vertical margins plus one extra font
                    // line, leaving slack around the text inset in Draw.
                    e.ToolTipSize = new Size((int)textSize.Width + this.Margin.Width * 3, (int)textSize.Height + this.Margin.Height * 2 + e.AssociatedControl.Font.Height);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Closure, ex, "OwnerDrawToolTip_Popup");
            }
        }

        private void OwnerDrawToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            try
            {
                Log.Debug(string.Format("tooltip bounds: {0}, font: {1}, {2}pt", e.Bounds, e.Font.FontFamily.Name, e.Font.SizeInPoints));

                e.Graphics.FillRectangle(Brushes.Black, e.Bounds);

                // One pixel less in each direction keeps the right and bottom border lines inside
                // the bounds.
                Rectangle borderRectangle = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
                e.Graphics.DrawRectangle(Pens.White, borderRectangle);

                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.Character;
                    // Shrinking by the margins on each side gives the text area, in which the text
                    // is vertically centered and trimmed at the character level.
                    borderRectangle.Inflate(-this.Margin.Width, -this.Margin.Height);

                    Log.Debug(string.Format("text rectangle: {0}", borderRectangle));
                    e.Graphics.DrawString(e.ToolTipText, e.AssociatedControl.Font, Brushes.White, borderRectangle, format);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Closure, ex, "OwnerDrawToolTip_Draw");
            }
        }
        #endregion

        /// <summary>
        /// The flag only records that disposal ran; the base ToolTip does the actual release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
