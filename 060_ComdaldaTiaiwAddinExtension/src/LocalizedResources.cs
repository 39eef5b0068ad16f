namespace Com.daldaTia.iwAddinExtension.Properties
{
    /// <summary>
    /// The add-in extension's localized strings under the name the OLE link commands use: the same
    /// string table as daldaTia.Common.Properties.LocalizableResources.
    /// </summary>
    public class LocalizedResources : global::daldaTia.Common.Properties.LocalizableResources
    {
        internal LocalizedResources()
        {
        }
    }
}
