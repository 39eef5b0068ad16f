/*
 * Inserts each email hashtable as a row under the given request and returns the IDs that came back
 * non-empty, so the list can be shorter than the input.
 */
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public static class WFilingEmails
    {
        //  Insert an array of emails and return a list of SIDs for successful insertions.
        public static List<string> InsertMultiple(IConnection connection, Hashtable[] htEMails, string sRequestID)
        {
            var emailSIDs = new List<string>();
            foreach (Hashtable email in htEMails)
            {
                string sSearchKey = InputParser.GetValueByName(email, "SearchKey");
                string sEMail = InputParser.GetValueByName(email, "EMail");
                string sDescription = InputParser.GetValueByName(email, "Description");

                // A null or empty ID means the row was not written; it is left out, and the later
                // task creation then has no tasks for that email.
                string id = Table.FilingEmails.InsertRow(connection, sRequestID, sEMail, sSearchKey, sDescription);
                if (!string.IsNullOrEmpty(id))
                {
                    emailSIDs.Add(id);
                }
            }
            return emailSIDs;
        }
    }
}
