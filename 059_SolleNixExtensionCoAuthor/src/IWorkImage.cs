/*
 * Wraps a System.Drawing Image behind IfIWorkImage. A static factory delegate, which can be
 * reassigned, creates each wrapper. Object and Image both return the same stored instance.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class IWorkImage : IfIWorkImage
    {
        public Image Image { get; set; }

        public IWorkImage(Image obj)
        {
            Image = obj;
        }

        #region interface members
        public Image Object { get => Image; }
        #endregion

        #region interface functors
        public static Func<Image, IfIWorkImage> CreateInstance { get; set; } =
            (obj) => new IWorkImage(obj);
        #endregion
    }
}
