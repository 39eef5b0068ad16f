namespace iwZipHttpServer
{
    /// <summary>
    /// The result of a launched iwl task as the "task" endpoint reports it ("result"); the task
    /// is running while it is eIWLResult_Running.
    /// </summary>
    public enum EIWLResult
    {
        eIWLResult_Running = 0,
        eIWLResult_Succeeded = 1,
        eIWLResult_Failed = 2
    }
}
