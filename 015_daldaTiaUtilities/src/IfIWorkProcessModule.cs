/*
 * The main module of a process: its file path and its wrapped version info.
 */
using System;

namespace daldaTia.Utilities
{
    public interface IfIWorkProcessModule
    {
        String FileName { get; }
        IfIWorkFileVersionInfo FileVersionInfo { get; }
    }
}
