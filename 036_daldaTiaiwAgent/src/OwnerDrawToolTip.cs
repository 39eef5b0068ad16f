using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// The agent's tooltip: drawn by itself in the list's colours, multi-line text as given.
    /// </summary>
    public class OwnerDrawToolTip : ToolTip
    {
        public OwnerDrawToolTip()
        {
            OwnerDraw = true;
            BackColor = Color.White;
            ForeColor = Color.FromArgb(51, 51, 51);
            Draw += OwnerDrawToolTip_Draw;
        }

        private void OwnerDrawToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font, e.Bounds, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
        }
    }
}
