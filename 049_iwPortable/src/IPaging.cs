/*
 * Exposes a read-only offset and limit pair for paging through results.
 */
namespace iwPortable
{
    public interface IPaging
    {
        int offset { get; }
        int limit { get; }
    }
}
