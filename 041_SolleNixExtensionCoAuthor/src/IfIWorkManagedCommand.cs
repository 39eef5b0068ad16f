namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Change this interface to an external command to be managed; managed means the command will only be exposed to solleNix
    /// only and new metadata can be provided when cancelling the command
    /// </summary>
    public interface IfIWorkManagedCommand
    {
        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="options"></param>
        void Execute(IfIWorkContextItems ctx, IfWorkOptions options);
    }
}
