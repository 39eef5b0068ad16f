/*
 * Declares the Acrobat document lifecycle and print events a host exposes, all using the shared
 * WOfficeEventHandler delegate.
 */
namespace daldaTia.Work.Tools
{
    public interface IAcrobatPlugInHost
    {
        event WOfficeEventHandler PDDocDidOpen;
        event WOfficeEventHandler PDDocWillSave;
        event WOfficeEventHandler PDDocDidSave;
        event WOfficeEventHandler PDDocWillClose;
        event WOfficeEventHandler PDDocDidClose;
        event WOfficeEventHandler AVDocWillPrint;
        event WOfficeEventHandler AVDocDidPrint;
    }
}
