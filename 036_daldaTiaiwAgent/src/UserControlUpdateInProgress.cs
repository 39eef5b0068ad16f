/*
 * Draws an indeterminate progress bar: a blue block slides right by 10 pixels on each repaint and
 * wraps back to the left edge. A timer forces a repaint on every tick while the control is
 * visible. Block, WrappedBlock and Dpi carry the animation state between paints. On Load the
 * Cancel button is hidden and the progress area is widened over its space.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;



namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]  // This class has UI logic only    
    public class UserControlUpdateInProgress : LocalizableUserControlUpdateInProgress
    {
        #region Constants
        /// <summary>
        /// Block size at a scale factor of 1; the painted size is this times Dpi.
        /// </summary>
        private const int BLOCK_WIDTH = 49;
        private const int BLOCK_HEIGHT = 4;
        #endregion

        private bool disposedValue = false; // To detect redundant calls

        #region Properties
        /// <summary>
        /// Null until the first paint, then fixed at the icon height divided by 32; for example,
        /// 48-pixel icons give 1.5 and a block of 73.5 by 6.
        /// </summary>
        private float? Dpi { get; set; }
        private RectangleF? Block { get; set; }
        /// <summary>
        /// The part of the block that has run past the right edge, drawn again from the left. It is
        /// cleared at the start of every paint.
        /// </summary>
        private RectangleF? WrappedBlock { get; set; }
        #endregion

        #region Delegates and Events

        public event EventHandler ButtonCancelClicked;
        #endregion

        public UserControlUpdateInProgress()
        {
            RegisterEventHandlers();
            this.Block = null;
            this.WrappedBlock = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #region Private functions
        private void RegisterEventHandlers()
        {
            this.Load += UserControl_Load;
            this.VisibleChanged += UserControlUpdateInProgress_VisibleChanged;
            this.pictureBoxProgress.Paint += PictureBoxProgress_Paint;
            this.timerProgress.Tick += TimerProgress_Tick;
            this.buttonCancel.Click += ButtonCancel_Click;
        }
        #endregion

        #region Event Handlers
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            ButtonCancelClicked?.Invoke(sender, e);
        }

        private void TimerProgress_Tick(object sender, EventArgs e)
        {
            if (pictureBoxProgress.Visible)
            {
                pictureBoxProgress.Refresh();
            }
        }

        private void UserControlUpdateInProgress_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // The timer runs only while the control is visible.
                this.timerProgress.Start();
            }
            else
            {
                this.timerProgress.Stop();
            }
        }

        private void PictureBoxProgress_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(pictureBoxProgress.BackColor);
            using (Brush brush = new SolidBrush(Color.FromArgb(59, 105, 242)))
            {
                this.WrappedBlock = null;

                if (this.Dpi == null)
                {
                    this.Dpi = SystemInformation.IconSize.Height / 32F;
                }

                if (this.Block == null)
                {
                    // The first paint places the block 3 pixels from the left, centred vertically.
                    this.Block = new RectangleF(3F, (pictureBoxProgress.Height - BLOCK_HEIGHT * this.Dpi.Value) / 2, BLOCK_WIDTH * this.Dpi.Value, BLOCK_HEIGHT * this.Dpi.Value);
                }
                else
                {
                    // Each paint advances the block by 10, so any repaint moves it, not only the
                    // timer's Refresh.
                    float x = this.Block.Value.Left + 10;
                    float y = this.Block.Value.Top;
                    float width = this.Block.Value.Width;
                    float height = this.Block.Value.Height;

                    // With a 200-pixel-wide picture and Dpi 1 the usable right edge is 197. A
                    // block at 143 moves to 153, its width is clipped to 44 and a 5-wide piece is
                    // drawn at 3. The next paint gives x 163, width 34 and a 15-wide piece. Once x
                    // passes 197 the block restarts at 3 with its full width.
                    if (x > (pictureBoxProgress.Width - 3))
                    {
                        x = 3F;
                        width = BLOCK_WIDTH * this.Dpi.Value;
                    }
                    else if ((x + width) > (pictureBoxProgress.Width - 3))
                    {
                        width = (pictureBoxProgress.Width - 3) - x;
                        this.WrappedBlock = new RectangleF(3F, y, BLOCK_WIDTH * this.Dpi.Value - width, height);
                    }

                    this.Block = new RectangleF(x, y, width, height);
                }

                e.Graphics.FillRectangle(brush, this.Block.Value);
                if (this.WrappedBlock != null)
                {
                    e.Graphics.FillRectangle(brush, this.WrappedBlock.Value);
                }
            }
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            this.buttonCancel.Visible = false;
            // Widens the progress picture until its right edge reaches the hidden Cancel button's
            // right edge.
            this.pictureBoxProgress.Width += this.buttonCancel.Right - this.pictureBoxProgress.Right;
        }
        #endregion

        #region Public functions
        public void SetProgressText(string text)
        {
            this.labelProgress.Text = text;
        }
        #endregion
    }
}
