using System;
using System.Text;

namespace daldaTia.Utilities
{
    /// <summary>
    /// The stack trace of an exception and of each inner exception, outermost first, for the
    /// details of an error box.
    /// </summary>
    public static class ExceptionHelper
    {
        public static string GetCompleteStackTrace(this Exception exception)
        {
            var sb = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                sb.AppendLine($"{e.GetType().FullName}: {e.Message}");
                sb.AppendLine(e.StackTrace);
            }
            return sb.ToString();
        }
    }
}
