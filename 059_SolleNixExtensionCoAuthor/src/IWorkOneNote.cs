/*
 * Holds a settable factory delegate whose default creates a new OneNote interop ApplicationClass;
 * assigning another delegate changes what every later caller receives.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Office.Interop.OneNote;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    /// <summary> 
    /// iWork.OneNote.Application wrapper class for testability
    /// </summary> 
    public static class IWorkOneNote
    {
        public static Func<Object> Application
        {
            get;
            set;
        } = () => { return new ApplicationClass(); };
    }
}
