/*
 * Wraps a System.Diagnostics.ProcessModule behind an interface that exposes the module itself, its
 * file name and its file version information.
 */
using System;

namespace daldaTia.Work.ADFS
{
    public interface IfIWorkProcessModule
    {
        System.Diagnostics.ProcessModule Object
        {
            get;
        }

        string FileName
        {
            get;
        }

        System.Diagnostics.FileVersionInfo FileVersionInfo
        {
            get;
        }

    }
}
