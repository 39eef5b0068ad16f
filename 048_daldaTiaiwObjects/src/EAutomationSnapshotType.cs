namespace daldaTia.iwObjects
{
    /// <summary>
    /// The kind of control a WAutomationControlSnapshot describes; written as "snapshot_type".
    /// </summary>
    public enum EAutomationSnapshotType
    {
        Control,
        PictureBox,
        CheckBox,
        ListBox
    }
}
