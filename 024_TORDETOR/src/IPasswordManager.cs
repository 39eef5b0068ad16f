/*
 * Exposes a Password string that this interface lets callers read but not set.
 */
namespace TORDETOR
{
    public interface IPasswordManager
    {
        string Password { get; }
    }

}
