using daldaTia.Utilities;
using System;

using System.Windows.Forms;
using System.Drawing;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Seam over a RichTextBox so callers can reach the control, its window handle and font without
    /// depending on the concrete control.
    /// </summary>
    public interface IfIWorkRichTextBoxWrapper
    {
        RichTextBox Object { get; }
        IntPtr Handle { get; }
        Font Font { get; set; }

    }

}
