/*
 * Supplies the client and matter strings, each through a method.
 */
using daldaTia.IWInterfaces;

namespace dalveMex
{
    public interface ILuggageTagAttributes
    {
        string GetClient();

        string GetMatter();
    }
}
