using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Mutable state of one link.
    /// </summary>
    public class WOleLinkState : IWOleLinkState
    {
        // current ole link state value
        public EnumOleLinkState Value { get; set; }

        // is source doc checked out
        public bool Checkedout { get; set; }

        // has source doc updated since last time ole object is in sync
        public bool OutOfDated { get; set; }

        // what to do after synchronized the ole object
        public EnumOleLinkAction PostSyncAction { get; set; }

        // the updated document profile
        public IWDocument UpdatedDocumentProfile { get; set; }


        public WOleLinkState()
        {
            Clear();
        }

        public void Clear()
        {
            // default(EnumOleLinkState) is the enum's zero value, whichever member that is.
            Value = default(EnumOleLinkState);
            Checkedout = false;
            OutOfDated = false;
            PostSyncAction = EnumOleLinkAction.DoNothing;
            UpdatedDocumentProfile = null;
        }

        public bool IsBroken
        {
            get  { return (this.Value == EnumOleLinkState.Broken); }
        }

        public bool IsNormal
        {
            // SyncRequired counts as normal, so IsNormal and IsSyncRequired can both be true.
            // Broken and SyncOnDrive are not normal.
            get { return (this.Value == EnumOleLinkState.Normal || this.Value == EnumOleLinkState.SyncRequired); }
        }

        public bool IsSyncRequired
        {
            get { return (this.Value == EnumOleLinkState.SyncRequired); }
        }

        public bool IsSyncOnDrive
        {
            get { return (this.Value == EnumOleLinkState.SyncOnDrive); }
        }

        public IWOleLinkState Clone()
        {
            // Shallow copy: the clone shares the same UpdatedDocumentProfile reference.
            return new WOleLinkState() {
                Value = this.Value,
                Checkedout = this.Checkedout,
                OutOfDated = this.OutOfDated,
                PostSyncAction = this.PostSyncAction,
                UpdatedDocumentProfile = this.UpdatedDocumentProfile,
            };
        }
    }
}
