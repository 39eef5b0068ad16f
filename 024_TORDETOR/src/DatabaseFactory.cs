/*
 * Creates a new database object on every call: a SuggestionDatabase, a SuggestionDatabase built
 * with the true constructor argument, or a WCSDatabase.
 */
namespace TORDETOR
{
    //----------------------------------------------------------------------------------------------
    //
    //----------------------------------------------------------------------------------------------
    public static class DatabaseFactory
    {
        //------------------------------------------------------------------------------------------
        public static SuggestionDatabase GetSuggestionDatabase()
        {
            // Nothing is cached, so two calls give two separate instances and each caller holds
            // its own.
            return new SuggestionDatabase();
        }

        //------------------------------------------------------------------------------------------
        public static SuggestionDatabase GetSuggestionDatabaseReadOnly()
        {
            // Same type as GetSuggestionDatabase, but built through the constructor overload that
            // takes true.
            return new SuggestionDatabase(true);
        }

        //------------------------------------------------------------------------------------------
        public static WCSDatabase GetWCSDatabase()
        {
            return new WCSDatabase();
        }
    }
}
