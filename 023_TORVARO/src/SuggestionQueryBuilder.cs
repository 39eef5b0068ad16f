/*
 * Builds the SQL text for an autosuggest lookup from values held by an InputParser. GetQuery picks
 * a path by QueryContext and reads the value for that context, the actor list for Sender and
 * GetValueByQueryContext otherwise. It passes the value through EscapeSingleQuotes and formats it
 * into a template returned by GetBaseQueryString, after GetActorClause has turned it into a WHERE
 * fragment for Sender. Luggage tag and sender queries get a descending filed-time order appended
 * unless the input marks the last suggestion as sent by the current user. An empty string comes
 * back when the input value is empty or the context has no template.
 */
using System.Linq;

namespace TORVARO
{
    /// <summary>
    /// Holds one InputParser for its lifetime; GetQuery can be called repeatedly, once per context,
    /// and keeps no other state between calls.
    /// </summary>
    public class SuggestionQueryBuilder
    {
        /// <example>Sample HT:
        /// ["USER_ID"] = ""               // User_ID [OPTIONAL]
        /// ["LUGGAGE_TAG"] = 2100963568    // Luggage tag [OPTIONAL]
        /// ["CONV_ID"] = ""               // Conversation Id [OPTIONAL]
        /// ["ACTORS"]  = "|t|              // Delimited string of actor email ids
        /// ["EXT_USER"] = true/false      // Check to know if query made from external user
        /// ["SENT_BY_YOU"] = true/false   // To check if last sugesstion was generated from "SENT_ITEMS" tab
        /// </example>
        private readonly InputParser inputParams;
        /// <summary>
        /// Appended to the end of the luggage tag and sender templates, which carry no ORDER BY of
        /// their own; the leading space keeps it apart from the closing parenthesis of their WHERE
        /// clause.
        /// </summary>
        private const string SORT_BY_FILEDTIME = " ORDER BY LOC.FiledTime DESC";

        /// <summary>
        /// No null check is made here; a null parser only fails once GetQuery handles one of its
        /// three contexts.
        /// </summary>
        public SuggestionQueryBuilder(InputParser htInputParams)
        {
            inputParams = htInputParams;
        }

        /// <summary>
        /// Builds the suggestion query for the context with which autosuggest was invoked
        /// </summary>
        /// <param name="field">The context with which autosuggest was invoked</param>
        /// <returns>The query text, or an empty string when there is nothing to look up</returns>
        public string GetQuery(DbAccessIman.QueryContext field)
        {
            // Stays empty for any context the switch does not handle and when the handled
            // context's input value is null or empty.
            string query = string.Empty;
            // Declared outside the switch because all case sections share one scope; only the
            // Sender case fills it.
            string actorClause = string.Empty;

            // Only Luggage_Tag, Sender and Conversation_Thread build a query; every other
            // QueryContext value falls out of the switch with the empty result.
            switch (field) // which field is currently active or has text-entered
            {
                case DbAccessIman.QueryContext.Luggage_Tag:
                    // The luggage tag value comes from the parser keyed by this context; a null or
                    // empty value skips formatting and the empty query is returned.
                    var luggageClause = inputParams.GetValueByQueryContext(field);
                    if (!string.IsNullOrEmpty(luggageClause))
                    {
                        // The result of EscapeSingleQuotes fills the single {0} inside the quoted
                        // WHERE test, so an escaped value E ends the text as WHERE(LOC.Luggage =
                        // 'E').
                        query = string.Format(GetBaseQueryString(field), luggageClause.EscapeSingleQuotes());
                        // When IsSentByCurrentUser is true the query gets no ORDER BY at all, so
                        // rows come back in whatever order the database returns them; otherwise
                        // the newest filed locations come first.
                        if (string.Empty != query && !inputParams.IsSentByCurrentUser)
                        {
                            query += SORT_BY_FILEDTIME;
                        }
                    }
                    break;

                case DbAccessIman.QueryContext.Sender:
                    // Sender looks up by the actor list rather than by GetValueByQueryContext;
                    // GetActorClause returns empty for a null or empty list, which skips the
                    // query.
                    actorClause = GetActorClause(inputParams.Actors);
                    if (!string.IsNullOrEmpty(actorClause))
                    {
                        // Argument 1 fills '{0}' so every row carries the constant RECIPIENT_ORDER
                        // value '1', and the actor clause fills {1} inside AND(...); for a single
                        // escaped address A the tail reads AND(ACTORS.Address = 'A').
                        query = string.Format(GetBaseQueryString(field), 1, actorClause);
                        // Same ordering rule as the luggage tag case: filed-time descending unless
                        // the last suggestion was sent by the current user.
                        if (string.Empty != query && !inputParams.IsSentByCurrentUser)
                        {
                            query += SORT_BY_FILEDTIME;
                        }
                    }
                    break;

                case DbAccessIman.QueryContext.Conversation_Thread:
                    // The conversation id is read by context and, like the luggage tag, skipped
                    // when null or empty.
                    var convIdClause = inputParams.GetValueByQueryContext(field);
                    if (!string.IsNullOrEmpty(convIdClause))
                    {
                        // No filed-time order is appended here because this template already ends
                        // with ORDER BY LOC.FiledTime DESC; appending SORT_BY_FILEDTIME would put
                        // a second ORDER BY in the statement, and this order applies whatever
                        // IsSentByCurrentUser holds.
                        query = string.Format(GetBaseQueryString(field), convIdClause.EscapeSingleQuotes());
                    }
                    break;
            }
            // Returned as built, with or without the appended order; nothing here runs the query.
            return query;
        }

        #region Helpers

        /// <summary>
        /// Turns a delimited actor string into a predicate on ACTORS.Address: one entry gives an
        /// equality test, more give an IN list, and a null or empty input gives an empty string.
        /// </summary>
        private string GetActorClause(string sActors)
        {
            string query = string.Empty;
            if (!string.IsNullOrEmpty(sActors))
            {
                // Escaping runs once on the whole string, before the split, so every entry placed
                // between quotes below has already been through EscapeSingleQuotes.
                sActors = sActors.EscapeSingleQuotes();
                // Bars, semicolons and spaces all separate entries and empty pieces are dropped,
                // so '|alpha; beta|' yields the two entries alpha and beta.
                string[] sActorArr = sActors.Split(new[] { '|', ';', ' ' },
                        System.StringSplitOptions.RemoveEmptyEntries); // array of actors email ids

                // build actor query (if only one email)
                if (1 == sActorArr.Length)
                {
                    // With exactly one entry, for example from '|alpha|', the clause is
                    // ACTORS.Address = 'alpha'.
                    query = string.Format("ACTORS.Address = '{0}'", sActorArr[0]);
                }
                // if multiple actors.
                else
                {
                    // Two or more entries take this branch, and so does input made only of
                    // separators, such as '||', which leaves zero entries; the joining and quoting
                    // of entries is left to ToDelimitedQuotedString with a comma and a single
                    // quote.
                    var formattedActors = sActorArr.ToDelimitedQuotedString(",", "'");   // "a@a.com,b@b.com"
                    query = string.Format("ACTORS.Address IN ({0})", formattedActors);  // ("a@a.com","b@b.com")
                }
            }
            return query;
        }

        /// <summary>
        /// Returns a string.Format template per context, filled in by GetQuery, so any literal
        /// brace added to the SQL must be doubled and the placeholder numbers here must match the
        /// arguments GetQuery passes.
        /// </summary>
        private string GetBaseQueryString(DbAccessIman.QueryContext field)
        {
            switch (field)
            {
                // Luggage tag template: one row per location whose Luggage equals {0}, giving the
                // tag as Clue_Value, the location SID as LocationId, a constant Count of 1 and
                // Clue_Type 'LuggageTag'.
                case DbAccessIman.QueryContext.Luggage_Tag:
                    // All joins here are LEFT JOINs from LOCATIONS, so a location is returned even
                    // when its client, matter, workspace, custom, subclass or owner rows are
                    // missing, with those columns null; there is no DISTINCT and no ORDER BY.
                    return @"SELECT 
                                LOC.Luggage AS Clue_Value,
	                            LOC.SID AS LocationId,
                                1 AS Count,
                                'LuggageTag' AS Clue_Type,
                                LOC.FiledTime, 
                                LOC.FolderPath,
                                LOC.FolderName, 
                                LOC.WSName, 
                                LOC.Client, 
                                LOC.DBName, 
                                LOC.Matter, 
                                LOC.Moniker, 
                                LOC.WorkspaceID, 
                                LOC.DefaultSecurity,
                                CM1.CustomDescription AS ClientDescription, 
                                CM2.CustomDescription AS MatterDescription,
	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID
                                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1 = C1.SID
                                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2 = C2.SID
                                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3 = C3.SID
                                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4 = C4.SID
                                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5 = C5.SID
                                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6 = C6.SID
                                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7 = C7.SID
                                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8 = C8.SID
                                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9 = C9.SID
                                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10 = C10.SID
                                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11 = C11.SID
                                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12 = C12.SID
                                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29 = C29.SID
                                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30 = C30.SID
                                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                            WHERE(LOC.Luggage = '{0}')";

                // Conversation template: matches locations linked through Conversations_locations
                // to a Conversations row whose Conversation equals {0}, with Clue_Type 'ConvID'
                // and the same location and workspace columns as the luggage tag template.
                case DbAccessIman.QueryContext.Conversation_Thread:
                    // The LEFT JOIN chain comes before the comma-joined Conversations tables, and
                    // the WHERE clause ties them to LOC, so locations with no conversation link
                    // drop out; DISTINCT removes duplicate rows, and the template carries its own
                    // ORDER BY.
                    return

                               @"SELECT DISTINCT 
	                            CONV.Conversation AS Clue_Value, 
	                            CONVLOC.LocationId, 
                                1 AS Count, 
                                'ConvID' AS Clue_Type, 
                                LOC.FiledTime, 
                                LOC.FolderPath,
                                LOC.FolderName, 
                                LOC.WSName, 
                                LOC.Client, 
                                LOC.DBName, 
                                LOC.Matter, 
                                LOC.Moniker, 
                                LOC.WorkspaceID, 
                                LOC.DefaultSecurity,
                                CM1.CustomDescription AS ClientDescription, 
                                CM2.CustomDescription AS MatterDescription,
  	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID=CM1.SID 
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID=CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID=WS.SID 
	                            LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1=C1.SID 
	                            LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2=C2.SID 
	                            LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3=C3.SID 
	                            LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4=C4.SID 
	                            LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5=C5.SID 
	                            LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6=C6.SID 
	                            LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7=C7.SID 
	                            LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8=C8.SID 
	                            LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9=C9.SID 
	                            LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10=C10.SID 
	                            LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11=C11.SID 
	                            LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12=C12.SID 
	                            LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29=C29.SID 
	                            LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30=C30.SID 
	                            LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS=SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID,
                                Conversations CONV, Conversations_locations CONVLOC
                            WHERE 
	                            CONV.SID = CONVLOC.ConversationId 
	                            AND CONVLOC.LocationId = LOC.sid 
	                            AND (CONV.Conversation = '{0}') ORDER BY LOC.FiledTime DESC";

                // Sender template: finds locations linked through ACTORS_LOCATIONS to actors whose
                // address meets the clause in {1}, with the constant from {0} returned as
                // RECIPIENT_ORDER; unlike the other two templates it has no Clue_Type column.
                case DbAccessIman.QueryContext.Sender:
                    // ACTORS, ACTORS_LOCATIONS and LOCATIONS are comma-joined and tied together in
                    // WHERE while the LEFT JOINs hang off LOCATIONS; the clause sits inside
                    // AND(...) so either an equality test or an IN list stays one condition, and
                    // with no ORDER BY here GetQuery can append one.
                    return
                                @"SELECT DISTINCT 
                                '{0}' AS RECIPIENT_ORDER,
                                ACTORS.Address, 
	                            ACTLOC.locationId,                 
	                            1 AS Count,
                                LOC.FiledTime, 
	                            LOC.FolderPath,
	                            LOC.FolderName, 
	                            LOC.WSName, 
	                            LOC.Client, 
	                            LOC.DBName, 
	                            LOC.Matter, 
	                            LOC.Moniker, 
	                            LOC.WorkspaceID, 
	                            LOC.DefaultSecurity,
	                            CM1.CustomDescription AS ClientDescription, 
	                            CM2.CustomDescription AS MatterDescription,
	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM ACTORS, ACTORS_LOCATIONS ACTLOC, LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID
                                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1 = C1.SID
                                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2 = C2.SID
                                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3 = C3.SID
                                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4 = C4.SID
                                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5 = C5.SID
                                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6 = C6.SID
                                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7 = C7.SID
                                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8 = C8.SID
                                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9 = C9.SID
                                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10 = C10.SID
                                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11 = C11.SID
                                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12 = C12.SID
                                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29 = C29.SID
                                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30 = C30.SID
                                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                            WHERE ACTORS.sid = ACTLOC.actorId
                                AND LOC.sid = ACTLOC.LocationId
                                AND({1})";

                // Any other context yields an empty template, and formatting an empty template
                // yields an empty query.
                default: return string.Empty;
            }
        }

        #endregion Helpers
    }
}
