/*
 * Writes mark contents, built from the current UTC time, to MarkAccess.MarkFileFullPath. Any
 * exception from building or writing them is caught and logged as fatal with its type name and
 * message, instead of escaping Main.
 */
using System;
using daldaTiaStayExecCommon;

namespace telveFen
{
    public class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                string markContents = MarkStructure.CreateMarkContents(DateTime.UtcNow);
                MarkAccess.WriteMarkFile(MarkAccess.MarkFileFullPath, markContents);
            }
            catch(Exception e)
            {
                Log.Fatal(string.Format(LogMessages.UNEXPECTED_EXCEPTION, e.GetType().Name, e.Message));
                return;
            }
        }
    }
}
