/*
 * Contract for an object that releases itself and returns a boolean result.
 */
namespace telveTo
{
    public interface IWSelfRelease
    {
        bool ReleaseSelf();
    }
}
