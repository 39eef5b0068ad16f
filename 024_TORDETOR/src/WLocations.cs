/*
 * Records the folder an item was filed to, together with its conversation thread and actors, and
 * answers filing-suggestion queries by trying luggage tags, then conversation threads, then
 * actors. It also deletes single locations and clears all history tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public static class WLocations
    {
        public static string Add(IConnection connection, Hashtable htInputParams)
        {
            string sSID = string.Empty;   // return String.Empty if insertion fails at any step
            if (connection != null)
            {
                var parsed = new InputParserLocations(htInputParams);

                // Is this new?
                if (!Table.Locations.UpdateIfExists(connection, parsed, out sSID))
                {
                    sSID = Table.Locations.InsertRow(connection, parsed);
                }

                // The conversation thread and actors are linked to the location's SID whether it
                // was new or updated.
                string sThreadSID = Table.Conversations.GetOrInsert(connection, parsed.ConversationThread, parsed.Subject);
                List<string> listActorSIDs = Table.Actors.InsertMultiple(connection, parsed.GetActors());

                Table.ConversationLocations.InsertRow(connection, sThreadSID, sSID);
                Table.ActorsLocations.InsertMultiple(connection, listActorSIDs, sSID);
            }
            return sSID;
        }

        public static Hashtable[] GetFilingSuggestions(IConnection connection, Hashtable htInputParams)
        {
            // First, check luggage tags
            // If no match, then check conversation threads
            // If no match, then check actors

            Hashtable[] htResults = null;
            if ( htInputParams != null)
            {
                var parsed = new InputParserSuggestions(htInputParams);
                htResults = Table.Locations.SelectByLuggageTag(connection, parsed);
                // The cascade moves on only when the previous query returned an empty array; a
                // null result stops it, and 829 then returns an empty array.
                if (htResults != null && htResults.Length == 0)
                {
                    htResults = Table.Locations.SelectByConversationThread(connection, parsed);
                    if ( htResults != null && htResults.Length == 0)
                    {
                        htResults = Table.Locations.SelectByActors(connection, parsed);
                    }
                }
            }
            return htResults ?? new Hashtable[] {};
        }

        public static int Delete(IConnection connection, string sFolderMoniker)
        {
            int count = -1;
            if (connection != null && !String.IsNullOrEmpty(sFolderMoniker))
            {
                count = Table.Locations.Delete(connection, sFolderMoniker);
                // Orphaned conversations are removed only when a location was deleted, and their
                // count is added to the result.
                if (count > 0)
                {
                    count += Table.Conversations.DeleteOrphans(connection);
                }
            }
            return count;
        }

        public static int DeleteAllHistory(IConnection connection)
        {
            int count = 0;
            if (connection != null)
            {
                // The result counts tables that had rows to delete, from 0 to 5, not rows; link
                // tables are cleared before the tables they point to.
                count += Table.ConversationLocations.DeleteAll(connection) > 0 ? 1 : 0;
                count += Table.Conversations.DeleteAll(connection) > 0 ? 1 : 0;
                count += Table.ActorsLocations.DeleteAll(connection) > 0 ? 1 : 0;
                count += Table.Actors.DeleteAll(connection) > 0 ? 1 : 0;
                count += Table.Locations.DeleteAll(connection) > 0 ? 1 : 0;
            }
            return count;
        }
    }
}
