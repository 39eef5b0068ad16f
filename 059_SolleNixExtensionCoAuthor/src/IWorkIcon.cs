/*
 * Wraps a System.Drawing Icon behind IfIWorkIcon. Its static factory delegates can be reassigned,
 * so callers get icons without calling the Icon constructors directly: from an existing Icon, from
 * a native handle, or resized from an original. Each factory returns a new wrapper around the Icon
 * it produced.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class IWorkIcon : IfIWorkIcon
    {
        public Icon Icon { get; set; }

        public IWorkIcon(Icon obj)
        {
            Icon = obj;
        }

        #region interface members
        public Icon Object { get => Icon; }

        /// <summary>
        /// Reads the handle straight from the wrapped Icon, so Icon must be set before this is
        /// read.
        /// </summary>
        public IntPtr Handle => Icon.Handle;
        #endregion

        #region interface functors
        public static Func<Icon, IfIWorkIcon> CreateInstance { get; set; } = 
            (obj) => new IWorkIcon(obj);

        public static Func<IntPtr, IfIWorkIcon> FromHandle { get; set; } =
             (handle) => new IWorkIcon(Icon.FromHandle(handle));

        /// <summary>
        /// Builds a new Icon at the requested size from the original and wraps it; the original
        /// icon is not changed.
        /// </summary>
        public static Func<Icon, Size, IfIWorkIcon> New { get; set; } =
             (original, size) => new IWorkIcon(new Icon(original, size));
        #endregion
    }
}
