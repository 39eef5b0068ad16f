// The system's display metrics the co-authoring dialogs size themselves by.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public static class IWorkSystemInformation
    {
        public static Func<Size> IconSize { get; set; } = () => SystemInformation.IconSize;
    }
}
