/*
 * Gives tool strips a flat look: the color table paints all three gradient stops in the system
 * control color, and the renderer uses that table and draws no border.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    internal class CustomProfessionalColorTable : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => SystemColors.Control;

        public override Color ToolStripGradientMiddle => SystemColors.Control;

        public override Color ToolStripGradientEnd => SystemColors.Control;

        public CustomProfessionalColorTable() { }
    }

    internal class CustomToolStripProfessionalRenderer : ToolStripProfessionalRenderer
    {
        public CustomToolStripProfessionalRenderer() : base(new CustomProfessionalColorTable()) { }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) { } // prevent border drawing
    }

}
