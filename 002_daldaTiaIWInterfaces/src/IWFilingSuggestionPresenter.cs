using System;
using System.Collections.Generic;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Adds recent and suggested filing locations to the workspace search presenter.
    /// Implementations own disposable resources.
    /// </summary>
    public interface IWFilingSuggestionPresenter : IWWorkspaceSearchPresenter, IDisposable
    {
        /// <summary>
        /// Gets or sets List of recent locations
        /// </summary>
        Hashtable[] RecentLocations { get; set; }

        /// <summary>
        /// Gets or sets List of suggestion locations
        /// </summary>
        Hashtable[] SuggestedLocations { get; set; }

    }
}
