using System.Globalization;

namespace daldaTia.Work.Tools
{
    public interface IOutlookPlugInHost
    {
        /// <summary>
        /// Returned as object for the same reason as ExcelApplication; cast it to the Outlook
        /// Interop Application type.
        /// </summary>
        object OutlookApplication { get; }
        
        /// <summary>
        /// The current regional settings used by Outlook
        /// </summary>
        CultureInfo Locale { get; }

    }
}
