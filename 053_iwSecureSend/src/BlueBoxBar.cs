/*
 * A horizontal progress bar: an inner panel's width is kept at the stored percentage of the
 * control's own width. Value stores the percentage and redraws, and the Resize handler redraws
 * again so the fill keeps its proportion when the control is resized.
 */
using System;
using System.Windows.Forms;

namespace iwSecureSend
{
    public partial class BlueBoxBar : UserControl
    {
        private int percentProgress;
        public BlueBoxBar()
        {
            InitializeComponent();

            panelProgress.BackColor = ColorConstants.DaldaTiaBlue;
            // The bar starts empty, replacing the designer's initial inner-panel width.
            panelProgress.Width = 0;
        }

        
        private void ReWidth()
        {
            // For example, a width of 470 at 40 percent gives 470 * 0.4 = 188 pixels; 0 percent
            // hides the fill.
            int width = Convert.ToInt32(this.Width * (percentProgress / 100.0));
            panelProgress.Width = width;
        }

        public void Value(int percent)
        {
            if ((percent < 0) || (percent > 100))
            {
                throw new ArgumentException("You can't set the BlueBoxBar to display progress less than 0 or greater than 100; you can't, for instance, set it to " + percent);
            }
            percentProgress = percent;
            ReWidth();
        }

        private void BlueBoxBar_Resize(object sender, EventArgs e)
        {
            ReWidth();
        }
    }
}
