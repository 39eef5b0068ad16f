/*
 * Result of a button action: filing destination IDs, filing profile and options, and a settable
 * Cancel flag.
 */
using System.Collections.Generic;


namespace daldaTia.Work.Tools
{
    public interface IOutlookActionResponse
    {
        List<string> FilingDestinationIDs { get; }
        bool Cancel { get; set; }
        IWFilingProfile FilingProfile { get; }
        IWFilingOptions FilingOptions { get; }
    }
}
