/*
 * Puts a rich text box behind an interface exposing its handle and font, created through a
 * replaceable factory so substitutes can be supplied.
 */
using daldaTia.Utilities;
using System;

using System.Windows.Forms;
using System.Drawing;

namespace SolleNix.Extension.CoAuthor
{
    public interface IfIWorkRichTextBoxWrapper
    {
        RichTextBox Object { get; }
        IntPtr Handle { get; }
        Font Font { get; set; }

    }


    /// <summary>The rich text box of a co-authoring dialog, behind its interface.</summary>
    public class IWorkRichTextBoxWrapper : IfIWorkRichTextBoxWrapper
    {
        public IWorkRichTextBoxWrapper(RichTextBox o) { Object = o; }

        public RichTextBox Object { get; private set; }

        /// <summary>
        /// Reading Handle creates the control's window if it does not exist yet.
        /// </summary>
        public IntPtr Handle { get { return Object.Handle; } }

        public Font Font { get { return Object.Font; } set { Object.Font = value; } }

        /// <summary>
        /// Assigning another function makes every later CreateInstance call return a different
        /// implementation.
        /// </summary>
        public static Func<RichTextBox, IfIWorkRichTextBoxWrapper> CreateInstance { get; set; } = (o) => new IWorkRichTextBoxWrapper(o);
    }
}
