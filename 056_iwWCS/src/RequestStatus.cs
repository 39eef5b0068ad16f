namespace iwWCS
{
    /// <summary>A WCS marking request's state (the RequestStatus column): 0 still to be marked filed, 1 only the delete pending.</summary>
    public enum RequestStatus
    {
        ToBeMarkedAsFiled = 0,
        ToBeDeleted = 1
    }
}
