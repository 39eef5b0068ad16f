/*
 * String constants that name the kinds of advanced-search criteria, such as workspaces, documents,
 * emails, folders and custom tab metadata.
 */
namespace Com.daldaTia.Common
{
    internal static class AdvancedSearchCriteriaTypes
    {
        public const string WORKSPACES = "workspaces";

        public const string DOCUMENTS = "documents";

        public const string EMAILS = "emails";

        public const string FOLDERS = "folders";

        public const string DOCS_AND_EMAILS = "docsandemails";

        public const string CUSTOM_TAB_METADATA = "customtabmetadata";
    }
}
