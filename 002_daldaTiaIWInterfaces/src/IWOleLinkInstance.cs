namespace daldaTia.IWInterfaces
{
    public interface IWOleLinkInstance
    {
        /// <summary>
        /// Used as the key name in the Work information service.
        /// </summary>
        string LinkId { get; } //used as Work information service key name

        /// <summary>
        /// Name of the cached work document.
        /// </summary>
        string ActualFileName { get; } //the cached work document name

        bool IsFeatureEnabled(EnumOleLinkInstanceFeatures e);

        IWOleLinkInstance Clone();
    }
}
