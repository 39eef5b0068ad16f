namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Tracks a rename by keeping the original value next to the edited one, so a change shows
    /// whenever the two differ.
    /// </summary>
    public interface IWEmailRenameData
    {
        string ID { get; set; }
        string InitialValue { get; set; }
        string CurrentValue { get; set; }
    }

    /// <summary>The rename entries of the messages being renamed, in order.</summary>
    public interface IWEmailRenameDataSource : System.Collections.Generic.IList<IWEmailRenameData>
    {
    }
}
