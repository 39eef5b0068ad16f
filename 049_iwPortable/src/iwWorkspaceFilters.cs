using System;
using System.Collections.Specialized;

namespace iwPortable
{
    /// <summary>
    /// Workspace search filters from the query parameters "name", "description" and "anywhere".
    /// Each one given must occur in the workspace name, ignoring case; none given matches all.
    /// </summary>
    public class iwWorkspaceFilters
    {
        public string name = string.Empty;
        public string description = string.Empty;
        public string anywhere = string.Empty;

        public iwWorkspaceFilters()
        {
        }

        public iwWorkspaceFilters(NameValueCollection queryParameters)
        {
            name = queryParameters?.Get("name") ?? string.Empty;
            description = queryParameters?.Get("description") ?? string.Empty;
            anywhere = queryParameters?.Get("anywhere") ?? string.Empty;
        }

        public bool Matches(iwPortableWorkspace workspace)
        {
            return iwDocFilters.Contains(workspace.name, name)
                && iwDocFilters.Contains(workspace.name, description)
                && iwDocFilters.Contains(workspace.name, anywhere);
        }
    }
}
