using System;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Carries the link target from a clicked detail row to the presenter.
    /// </summary>
    public class ResultLinkEventArgs : EventArgs
    {
        /// <summary>
        /// url to open
        /// </summary>
        public string Url { get; set; }
    }
}
