namespace daldaTia.Work.Tools
{
    /// <summary>
    /// This will contain a complete Form definition, rather than
    /// just a dictionary of parameterized changes requested.
    /// If plug-in developers don't like the use of WInterfaces
    /// then they can easily access to the underlying IFormNewProfile
    /// object through the OriginalPropertySet and PropertyChangeSet 
    /// members along with the PropertyValue[All] methods of the 
    /// IWProperty interface.
    ///    IWPropertySet adds a layer that is more convenient to use
    ///    within PlugIns and can easily be marshaled between
    ///    appdomains.
    /// </summary>
    public class WFormEventArgs : WEventArgs
    {
        /// <summary>
        /// Both sets are stored as passed, with no null check; PropertyChangeSet may be unused for
        /// events other than Validate and SaveAs.
        /// </summary>
        public WFormEventArgs(IWPropertySet original, IWPropertySet changeset)
        {
            OriginalPropertySet = original;
            PropertyChangeSet = changeset;
        }

        /// <summary>
        /// Set only by the constructor or a subclass, so handlers cannot swap the set itself.
        /// </summary>
        public IWPropertySet OriginalPropertySet { get; protected set; }

        /// <summary>
        /// Validate and SaveAs events only
        /// </summary>
        public IWPropertySet PropertyChangeSet { get; protected set; }
    }
}
