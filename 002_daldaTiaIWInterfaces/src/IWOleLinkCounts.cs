/*
 * Declares per-EnumOleLinkType link counters with an indexer, an Increase that returns an int, Any
 * and three totals.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWOleLinkCounts
    {
        int this[EnumOleLinkType linkType] { get; }

        int Increase(EnumOleLinkType linkType);

        bool Any(EnumOleLinkType linkType);

        int Total();
        
        int TotalDaldatiaLinks();
        
        int TotalWorkLinks();
    }
}
