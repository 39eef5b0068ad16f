/*
 * Chooses whether a tag shows the FID, client-matter, or both.
 */
namespace dalveMex
{
    public enum LuggageTagFormat
    {
        FIDOnly = 0,
        ClientMatterOnly = 1,
        ClientMatterWithFID = 2
    }
}
