using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ClientPeoplePickerWebServiceInterface - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class SharePointClientPeoplePickerWebServiceInterface
    {
        /// <summary>
        /// Resolves a string entered in the People Picker control using the given query parameters.
        /// </summary>
        public static Func<IfSharePointClientContext, Microsoft.SharePoint.ApplicationPages.ClientPickerQuery.ClientPeoplePickerQueryParameters, IfSharePointClientResultString> ClientPeoplePickerResolveUser { get; set; } = (context, queryParams) => { return SharePointClientResultString.CreateInstance(Microsoft.SharePoint.ApplicationPages.ClientPickerQuery.ClientPeoplePickerWebServiceInterface.ClientPeoplePickerResolveUser(context.Object, queryParams)); };
    }

}
