/*
 * State an Outlook button receives in GetEnabled and Execute: connectivity, filing suggestions and
 * selection, options, parent window, and a factory for action responses.
 */
using System.Collections.Generic;
using System;

namespace daldaTia.Work.Tools
{
    public interface IOutlookUIContext
    {
        bool IsNetworkConnected { get; }

        OutlookUIButtonContext ButtonContext { get; }

        List<IWFilingLocation> FilingSuggestions { get; }

        IWFilingLocation SelectedLocation { get; }

        IOutlookActionResponse CreateResponse();

        IWFilingOptions FilingOptions { get; }

        IntPtr ParentWindow { get; }

        List<IWFilingLocation> GetRecentFilingLocations();

        bool IsUnsentMessage { get; }
    }
}
