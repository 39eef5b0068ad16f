namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Members take implicit values 0 and 1, so reordering changes their numbers.
    /// </summary>
    public enum ConfigFileCategory
    {
        /// <summary>
        /// The configuration file for Email Template.
        /// </summary>
        EmailTemplate,

        /// <summary>
        /// The configuration file for Office.
        /// </summary>
        OfficeConfig,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        EMAIL_TEMPLATE = EmailTemplate,
        OFFICE_CONFIG = OfficeConfig,
    }


}
