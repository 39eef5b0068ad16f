namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Represents an solleNix session, which can be either a DMS(that you can access your libraries) or an NRT session,
    /// where real Work library object is back by the NRT session.
    /// </summary>
    public interface IfIWorkSession
    {
        /// <summary>
        /// The host session object that this wrapper sits on.
        /// </summary>
        object SessionObject { get; }

        /// <summary>
        /// List of libraries visible to current user in this session
        /// </summary>
        IfIWorkLibrary[] Libraries { get; }

        /// <summary>
        /// For debugging
        /// </summary>
        string UserID { get; }

        /// <summary>
        /// Finds the document that a co-authoring checkout URL points to. portableRoot gives the
        /// local root used to resolve it.
        /// </summary>
        IfIWorkDocument GetCoauthoredDocument(string checkoutUrl, string portableRoot);
    }
}
