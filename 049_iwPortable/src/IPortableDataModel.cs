/*
 * Declares a data source whose queries each return their result already serialized as a JSON
 * string, covering recent items, workspace, folder, document and version lookups, and searches.
 * Several take a v2ResultsFormat flag that callers may omit, since it defaults to false.
 */
using System.Net;

namespace iwPortable
{
    public interface IPortableDataModel
    {
        string getRecentDocumentsAsJSONData(iwDocFilters filters, bool v2ResultsFormat = false);
        string getRecentMattersAsJSONData(iwPaging paging, bool v2ResultsFormat = false);
        string getRecentClientsAsJSONData();
        string getWorkspaceContentsAsJSONData(string workspace_id, iwDocFilters filters, bool v2ResultsFormat = false);
        string getFolderAsJSONData(string id);
        string getWorkspaceAsJSONData(string workspace_id);
        string getDocumentAsJSONData(string doc_id);
        string getVersionsAsJSONData(string doc_ud);
        string searchDocumentsAsJSONData(string scope, iwDocFilters filters, bool v2ResultsFormat = false);
        string searchWorkSpacesAsJSONData(iwWorkspaceFilters wsParams, iwPaging paging);
        /// <summary>
        /// Reports an HTTP status code as the return value and hands the JSON back through the out
        /// parameter.
        /// </summary>
        HttpStatusCode TryGetFolderAsJSONData(string id, out string jsonData);
    }
}
