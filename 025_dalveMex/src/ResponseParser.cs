/*
 * Pulls the "code" and "code_message" values out of a JSON response by plain string search.
 */
namespace dalveMex
{
   public static class ResponseParser
    {
       public static void Parse(string Json, ref string ErrorCode, ref string ErrorMessage)
       {
           var cont = Json;
       
           int start = cont.IndexOf("code");
           if (start > 0)
           {
               // The value runs from just after the colon that follows the key up to the next
               // comma. Spaces and double quotes are then trimmed, so "code": "42", gives 42.
               start = cont.IndexOf(":",start) + 1;
               int end = cont.IndexOf(",", start);
               // If no comma follows the value, the ref argument keeps whatever the caller passed
               // in.
               if (end > 0)
               {
                   ErrorCode = cont.Substring(start, end - start);
                   ErrorCode = ErrorCode.Trim().Trim("\"".ToCharArray()).Trim();
               }
           }
           start = cont.IndexOf("code_message");
           if (start > 0)
           {
               start = cont.IndexOf(":",start) + 1;
               int end = cont.IndexOf(",", start);
               if (end > 0)
               {
                   ErrorMessage = cont.Substring(start, end - start);
                   ErrorMessage = ErrorMessage.Trim().Trim("\"".ToCharArray()).Trim();
               }
           }
       }
    }
}
