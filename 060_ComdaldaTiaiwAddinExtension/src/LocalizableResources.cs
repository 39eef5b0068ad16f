namespace Com.daldaTia.iwAddinExtension.Properties
{
    /// <summary>
    /// The add-in extension's localized strings: the same string table as
    /// daldaTia.Common.Properties.LocalizableResources (its static members are reached through this name).
    /// </summary>
    public class LocalizableResources : global::daldaTia.Common.Properties.LocalizableResources
    {
        internal LocalizableResources()
        {
        }
    }
}
