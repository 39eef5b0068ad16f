/*
 * A location keyed by LocationId with a tracker context, which can check its own validity and
 * export itself as a Hashtable.
 */
using System.Collections;
using dalveMexObjects;

namespace dalveMex
{
    public interface ICompactLocation
    {
        string LocationId { get; set; }

        ITrackerContext TrackerContext { get; set; }

        #region Implementation methods

        bool IsValid();

        Hashtable ToHashTable();

        #endregion Implementation methods
    }
}
