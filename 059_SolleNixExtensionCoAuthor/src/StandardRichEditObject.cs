/*
 * Renders a label string into a bitmap and shows it as a PictureBox image sized to that text,
 * using the font and back color of a given RichTextBox. The constructor stores the display flags,
 * copies the box's back color and calls drawBitmap, which builds the text from those flags and
 * measures it on the box's window device context. drawBitmap then draws the text onto a 32-bit
 * bitmap and underlines it along the bottom row: a red zigzag when Ambiguous is set, otherwise a
 * dotted green line when ShowAmbiguousDefault is set, otherwise a solid black line. Every native
 * call goes through the settable static delegates in StaticMethods, which forward to the
 * NativeMethods imports by default.
 */
using daldaTia.Utilities;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    public class StandardRichEditObject : PictureBox
    {
        /// <summary>
        /// Horizontal step in pixels between successive vertices of the zigzag underline drawn for
        /// ambiguous items.
        /// </summary>
        protected const int THREAD_DIST = 2;
        /// <summary>
        /// Stays null when DisplayText is empty, because drawBitmap returns before creating a
        /// bitmap.
        /// </summary>
        protected Bitmap _bitmap;


        public Bitmap Bitmap
        {
            get
            {
                return _bitmap;
            }
        }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public bool ShowAlias { get; set; }
        /// <summary>
        /// With both flags set, Name and Description become "Name &lt;Description&gt;", e.g. "abc"
        /// and "x" give "abc &lt;x&gt;", and just "abc" if Description is null or empty. One flag
        /// alone gives that single value, and neither flag gives an empty string, which means no
        /// bitmap is drawn.
        /// </summary>
        public string DisplayText
        {
            get
            {
               
               string ret = string.Empty;
                if ((this.ShowAlias == true) && (this.ShowDescription == true))
                {
                    ret = this.Name;
                    if (string.IsNullOrEmpty(this.Description) == false)
                    {
                        ret += string.Format(" <{0}>", this.Description);
                    }
                }
                else if (this.ShowAlias == true)
                {
                    ret = this.Name;
                }
                else if (this.ShowDescription == true)
                {
                    ret = this.Description;
                }
                return ret;

            }
        }
        public bool ShowDescription { get; set; }
        public bool Ambiguous { get; set; }
        public bool ShowAmbiguousDefault { get; set; }

        /// <summary>
        /// A null rtb throws before any property is set. The properties and BackColor must be
        /// assigned before drawBitmap, because it reads DisplayText, the flags and this.BackColor.
        /// If no bitmap results, Size and Image keep their defaults.
        /// </summary>
        public StandardRichEditObject(string id, string name, string description, bool showAlias, bool showDescription, 
            bool ambiguous, bool showAmbiguousDefaultItem, RichTextBox rtb)
        {
            if (rtb == null)
            {
                throw new ArgumentNullException("rtb");
            }
            this.ID = id;
            this.Name = name;
            this.Description = description;
            this.ShowAlias = showAlias;
            this.ShowDescription = showDescription;
            this.Ambiguous = ambiguous;
            this.ShowAmbiguousDefault = showAmbiguousDefaultItem;

            this._bitmap = null;
            this.BackColor = rtb.BackColor;
            this.drawBitmap(rtb);
            if (_bitmap != null)
            {
                this.Size = _bitmap.Size;
                this.Image = _bitmap;
            }
            

        }

        /// <summary>
        /// The window DC obtained here is released in the outer finally on every path, including
        /// the early return for empty text. Each font and pen handle is selected out again before
        /// it is deleted.
        /// </summary>
        protected virtual void drawBitmap(RichTextBox rtbControl)
        {
            IfIWorkRichTextBoxWrapper ifRtb = IWorkRichTextBoxWrapper.CreateInstance.Invoke(rtbControl);
            // The DC belongs to the wrapped control's window and is used only for measuring, so
            // the text is measured with the same font that is later drawn.
            var hDc = StaticMethods.GetDC(ifRtb.Handle);
            try
            {
                var text = this.DisplayText;
                if (string.IsNullOrEmpty(text) == true)
                {
                    // Returning here leaves _bitmap null, so the constructor skips setting Size
                    // and Image.
                    return;
                }

                Size size = new Size();
                // ToHfont creates a new GDI font handle that must be deleted explicitly. The
                // previous font is restored first, because a GDI object should not be deleted
                // while it is still selected into a DC.
                var hFont = ifRtb.Font.ToHfont();
                try
                {
                    var hPrevFont = StaticMethods.SelectObject(hDc, hFont);
                    try
                    {
                        bool br = StaticMethods.GetTextExtentPoint32(hDc, text, text.Length, ref size);
                    }
                    finally
                    {
                        StaticMethods.SelectObject(hDc, hPrevFont);
                    }
                }
                finally
                {
                    StaticMethods.DeleteObject(hFont);
                }

                // The bitmap is one pixel wider than the measured text, and the underline is drawn
                // to endX = size.Width + 1.
                _bitmap = new Bitmap(size.Width + 1, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var graphic = IWorkGraphics.FromImage(_bitmap))
                {
                    var graphicsHdc = graphic.GetHdc();
                    try
                    {
                        // With bottom alignment, the y passed to TextOut is the bottom of the text
                        // cell, so drawing at size.Height puts the text's bottom on the bitmap's
                        // lower edge. The background color fills the text cell with the control's
                        // back color.
                        StaticMethods.SetTextAlign(graphicsHdc, NativeMethods.TA.BOTTOM);
                        var bkColor = StandardRichEditObject.RGB(this.BackColor);
                        StaticMethods.SetBkColor(graphicsHdc, bkColor);
                        // This is a second font handle, because the first one was already deleted
                        // after measuring. It is selected into the bitmap's DC instead of the
                        // window DC.
                        var hFont2 = ifRtb.Font.ToHfont();
                        try
                        {
                            var hPrevFont2 = StaticMethods.SelectObject(graphicsHdc, hFont2);
                            try
                            {
                                StaticMethods.TextOut(graphicsHdc, 0, size.Height, text, text.Length);
                            }
                            finally
                            {
                                StaticMethods.SelectObject(graphicsHdc, hPrevFont2);
                            }
                        }
                        finally
                        {
                            StaticMethods.DeleteObject(hFont2);
                        }

                        int nPts = 0;
                        int startX = 0;
                        int startY = 0;
                        int endX = size.Width + 1;
                        // The underline runs along the last pixel row of the bitmap, overlapping
                        // the bottom of the text cell.
                        int endY = size.Height - 1;
                        try
                        {
                            IntPtr hPen;
                            Point[] points;
                            if (this.Ambiguous == true)
                            {
                                hPen = StaticMethods.CreatePen(NativeMethods.PS.SOLID, 1, StandardRichEditObject.RGB(255, 0, 0));

                                // The zigzag needs one point for every two pixels plus the start
                                // point. For a text width of 10, endX is 11, so nPts = (11 + 1) /
                                // 2 + 1 = 7, and the X values become 0, 2, 4, 6, 8, 10, 11, with
                                // the last one clamped to endX.
                                nPts = ((endX - startX  + THREAD_DIST - 1) / 2) + 1;

                                points = new Point[nPts];
                                int curX = startX;
                                int curY = endY;
                                
                                for (int i = 0; i < nPts; i++)
                                {
                                    points[i].X = curX;
                                    points[i].Y = curY;
                                    curX += THREAD_DIST ;
                                    if (curX > endX)
                                    {
                                        curX = endX;
                                    }
                                    // Y alternates between endY and endY - 1, which gives a
                                    // one-pixel wave starting on the bottom row.
                                    if (curY == endY)
                                    {
                                        curY--;
                                    }
                                    else
                                    {
                                        curY++;
                                    }

                                }
                            }
                            else if (this.ShowAmbiguousDefault == true)
                            {
                                // Dotted green horizontal line across the bottom row, built from
                                // two points.
                                hPen = StaticMethods.CreatePen(NativeMethods.PS.DOT, 1, StandardRichEditObject.RGB(0, 127, 0));
                                nPts = 2;
                                points = new Point[nPts];
                                points[0].X = startX;
                                points[0].Y = endY;
                                points[1].X = endX;
                                points[1].Y = endY;

                            }
                            else
                            {
                                // Default case: a solid black horizontal line across the bottom
                                // row.
                                hPen = StaticMethods.CreatePen(NativeMethods.PS.SOLID, 1, StandardRichEditObject.RGB(0, 0, 0));
                                nPts = 2;
                                points = new Point[nPts];
                                points[0].X = startX;
                                points[0].Y = endY;
                                points[1].X = endX;
                                points[1].Y = endY;
                            }

                            // The pen is selected only for the Polyline call and the previous pen
                            // is restored before DeleteObject frees it.
                            var hPrevPen = StaticMethods.SelectObject(graphicsHdc, hPen);
                            try
                            {
                                StaticMethods.Polyline(graphicsHdc, points, nPts);
                            }
                            finally
                            {
                                StaticMethods.SelectObject(graphicsHdc, hPrevPen);
                            }

                            StaticMethods.DeleteObject(hPen);

                        }
                        catch
                        {
                        }

                        return;
                    }
                    finally
                    {
                        // The HDC must be released before the Graphics object is disposed, since
                        // GDI+ drawing on that Graphics is blocked while the HDC is held.
                        graphic.ReleaseHdc(graphicsHdc);
                    }
                }
            }
            finally
            {
                StaticMethods.ReleaseDC(ifRtb.Handle, hDc);
            }

        }

        /// <summary>
        /// Packs a Win32 COLORREF with red in the low byte, green in the middle byte and blue in
        /// the high byte. For example, RGB(255, 0, 0) gives 255 and RGB(0, 127, 0) gives 127 * 256
        /// = 32512.
        /// </summary>
        private static int RGB(short red, short green, short blue)
        {
            return red + green * 256 + blue * 256 * 256;
        }

        /// <summary>
        /// The Color channels are bytes, so they widen to short and each stays within 0 to 255.
        /// </summary>
        private static int RGB(Color color)
        {
            return RGB(color.R, color.G, color.B);
        }

        /// <summary>
        /// Platform-invoke declarations for the user32 and gdi32 functions, with the flag enums
        /// they take.
        /// </summary>
        [
        ExcludeFromCodeCoverage
        ]
        internal sealed class NativeMethods
        {
           
            [DllImport("user32.dll")]
            public static extern IntPtr GetDC(IntPtr hWnd);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hDC, [In] IntPtr font);

            /// <summary>
            /// The Unicode charset marshals the string as UTF-16, so cbString is a character count,
            /// which is why callers pass text.Length.
            /// </summary>
            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GetTextExtentPoint32(IntPtr hdc, string lpString, int cbString, ref Size lpSize);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);

            [DllImport("user32.dll")]
            public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

            /// <summary>
            /// LEFT and TOP are both zero, so LEFT_BOTTOM has the same value as BOTTOM.
            /// </summary>
            public enum TA : uint
            {
                LEFT = 0,
                RIGHT = 2,
                CENTER = 6,
                TOP = 0,
                BOTTOM = 8,
                LEFT_BOTTOM = 8
            }
            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern UInt32 SetTextAlign(IntPtr hdc, TA fMode);

            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern bool TextOut(IntPtr hdc,
             int nXStart,
             int nYStart,
             string lpString,
             int cbString);

            public enum BK_MODE
            {
                TRANSPARENT = 1,
                OPAQUE = 2
            }
            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern int SetBkMode(IntPtr hdc, BK_MODE iBkMode);

            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern int SetBkColor(IntPtr hdc, int crColor);

            /// <summary>
            /// In GDI, the DOT and DASH styles are honored only for pens of width 1, which matches
            /// the width passed in drawBitmap.
            /// </summary>
            public enum PS
            {
                SOLID = 0,
                DASH = 1,
                DOT = 2,
                DASHDOT = 3,
                DASHDOTDOT = 4,
                NULL = 5,
                INSIDEFRAME = 6,
                USERSTYLE = 7,
                ALTERNATE = 8
            }
            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr CreatePen(PS fnPenStyle, int nWidth, int crColor);


            /// <summary>
            /// System.Drawing.Point holds two ints, matching the Win32 POINT layout that Polyline
            /// reads from the array.
            /// </summary>
            [DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool Polyline(IntPtr hdc,
                 Point[] lppt,
                 int cPoints);

        }

        /// <summary>
        /// Each property defaults to a lambda that forwards to the matching NativeMethods import.
        /// Because the properties are static and settable, assigning one changes that call for
        /// every instance.
        /// </summary>
        [
        ExcludeFromCodeCoverage
        ]
        internal sealed class StaticMethods
        {
           
            public static Func<IntPtr, IntPtr> GetDC { get; set; } = (hWnd) =>
            {
                return NativeMethods.GetDC(hWnd);
            };

            public static Func<IntPtr, IntPtr, IntPtr> SelectObject { get; set; } = (hDC, font) =>
            {
                return NativeMethods.SelectObject(hDC, font);
            };

            public static Func<IntPtr, int, int, string, int, bool> TextOut { get; set; } = (hdc, nXStart, nYStart, lpString, cbString) =>
            {
                return NativeMethods.TextOut(hdc, nXStart, nYStart, lpString, cbString);
            };

    
            /// <summary>
            /// A custom delegate is needed because Func cannot declare a ref parameter, and
            /// GetTextExtentPoint32 writes the measured size back through lpSize.
            /// </summary>
            public delegate TResult Func_T1_T2_T3_refT4<in T1, in T2, in T3, T4, out TResult>(T1 arg1, T2 arg2, T3 arg3, ref T4 arg4);
            public static Func_T1_T2_T3_refT4<IntPtr, string, int, Size, bool> GetTextExtentPoint32 { get; set; } = (IntPtr hdc, string lpString, int cbString, ref Size lpSize) =>
            {
                return NativeMethods.GetTextExtentPoint32(hdc, lpString, cbString, ref lpSize);
            };
            public static Func<IntPtr, bool> DeleteObject { get; set; } = (hObject) =>
            {
                return NativeMethods.DeleteObject(hObject);
            };

            public static Func<IntPtr, IntPtr, int> ReleaseDC { get; set; } = (hWnd, hdc) =>
            {
                return NativeMethods.ReleaseDC(hWnd, hdc);
            };
       
            public static Func<IntPtr, NativeMethods.TA, uint> SetTextAlign { get; set; } = (hdc, fMode) =>
            {
                return NativeMethods.SetTextAlign(hdc, fMode);
            };

            public static Func<IntPtr, int, int> SetBkColor { get; set; } = (hdc, crColor) =>
            {
                return NativeMethods.SetBkColor(hdc, crColor);
            };


            public static Func<NativeMethods.PS, int, int, IntPtr> CreatePen { get; set; } = (fnPenStyle, nWidth, crColor) =>
            {
                return NativeMethods.CreatePen(fnPenStyle, nWidth, crColor);
            };

            public static Func<IntPtr, Point[], int, bool> Polyline { get; set; } = (hdc, lppt, cPoints) =>
            {
                return NativeMethods.Polyline(hdc, lppt, cPoints);
            };
        }
    }
}
