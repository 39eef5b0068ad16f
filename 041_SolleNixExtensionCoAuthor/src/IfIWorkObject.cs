/*
 * Exposes read-only status flags, the wrapped object and its string identifier.
 */
namespace SolleNix.Extension.CoAuthor
{
    public interface IfIWorkObject
    {
        bool IsOK { get; }
        bool IsContentShortcut { get; }
        bool IsFolderShortcut { get; }
        object Object { get; }
        string ObjectID { get; }
    }
}
