/*
 * Exposes a read-only GUID string for a database.
 */
namespace TORDETOR
{
    public interface IDatabaseInfo
    {
        string GUID { get; }
    }

}
