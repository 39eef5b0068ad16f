/*
 * Contract for the process wrapper. It exposes the raw Process, the main module wrapper, the id,
 * the name and the main window handle, and lets callers kill the process.
 */
using System;


namespace daldaTia.Work.ADFS
{
    public interface IfIWorkProcess
    {
        System.Diagnostics.Process Object
        {
            get;
        }

        IfIWorkProcessModule MainModule
        {
            get;
        }

        int Id
        {
            get;
        }


        string ProcessName
        {
            get;
        }

        IntPtr MainWindowHandle
        {
            get;
        }

        void Kill();
    }
}
