namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// PowerPoint document state.
    /// </summary>
    public interface IWPowerPointDocument
    {
        bool IsProtected();
        bool InMergeMode { get; }
    }
}
