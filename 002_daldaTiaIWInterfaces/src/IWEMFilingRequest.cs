namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// To be noted that this IWObject should only be used internally by IW. Using this class in
    /// outside IW might cause issues as this class has not be tested outside IW, and it has very
    /// few requrement to qualify it as stable yet.
    /// </summary>
    public interface IWEMFilingRequest : IWObject
    {
        /// <value>
        /// Property containing the request filter, the filter that is used throughout the duration of email filing,
        /// this also implies the search filter used in searching for the email from
        /// exchange/outlook.
        /// </value>
        IWStrings Filters { get; }

        /// <value>
        /// Property containing the operation, either FILE or PREVIEW
        /// </value>
        WEMOperation Operation { get; set; }

        /// <value>
        /// Property that hold option properties using name/value pairs
        /// </value>
        IWStrings OtherProperties { get; }

        /// <value>
        /// Property that holds the doc profileFiling
        /// </value>
        IWDocument DocProfile { get; }

        /// <value>
        /// Create email filing request based on an array of email id
        /// </value>
        IWObject CreateMultiple(IWStrings EMObjectIDs);

        /// <value>
        /// Property that holds the email filing profile
        ///</value>
        IWEmailFilingProfile EmailFilingProfile { get; }
    }
}
