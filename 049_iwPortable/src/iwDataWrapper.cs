namespace iwPortable
{
    /// <summary>
    /// REST answer shapes. A list answer is {"data": [...], "total_count": n}, or in the v2 form
    /// {"data": {"results": [...]}, "total_count": n}; a single object is {"data": {...}}.
    /// </summary>
    public class iwDataWrapper
    {
        public object data;
        public int total_count;
    }

    public class iwResultsWrapper
    {
        public object results;
    }

    public class iwDataFolderWrapper
    {
        public iwPortableWorkspaceFolder data;
    }

    public class iwDataWorkspaceWrapper
    {
        public iwPortableWorkspace data;
    }

    public class iwDataDocumentWrapper
    {
        public iwPortableDocument data;

        public iwDataDocumentWrapper(iwPortableDocument doc)
        {
            data = doc;
        }
    }
}
