/*
 * A fixed RGB palette shared by the controls: three state colors for icons and two text colors,
 * all static readonly so every control reads the same values.
 */
using System.Drawing;

namespace iwSecureSend
{
    class ColorConstants
    {
        // Colors for icons
        public static readonly Color DaldaTiaBlue = System.Drawing.Color.FromArgb(59, 105, 242);
        public static readonly Color UploadedGreen = System.Drawing.Color.FromArgb(97, 183, 143);
        public static readonly Color FailedRed = System.Drawing.Color.FromArgb(219, 91, 89);

        // Text color
        public static readonly Color PrimaryText = System.Drawing.Color.FromArgb(51, 51, 51);
        public static readonly Color SecondaryText = System.Drawing.Color.FromArgb(153, 153, 153);
    }
}
