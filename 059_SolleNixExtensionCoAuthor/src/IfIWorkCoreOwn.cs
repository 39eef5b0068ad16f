// The IfIWork* wrappers of the co-authoring extension that daldaTia.Utilities does not hold;
// IfIWorkCore.cs, which also repeats daldaTia.Utilities' wrappers, stays out of the build.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public interface IfIWorkImage
    {
        Image Object { get; }

    }

    public interface IfIWorkIcon
    {
        Icon Object { get; }
        System.IntPtr Handle { get; }

    }

    public interface IfIWorkAppDomain
    {
        Assembly[] GetAssemblies();
        event ResolveEventHandler AssemblyResolve;
    }

    public interface IfIWorkListBox
    {
        ListBox Object { get; }
        void ClearItems();
        int AddItem(object item);
    }

    public interface IfIWorkGraphics : IDisposable
    {
        System.Drawing.Graphics Object { get; }
        System.IntPtr GetHdc();
        void ReleaseHdc(IntPtr hdc);
    }

}
