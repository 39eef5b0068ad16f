/*
 * Format text for failure logs: {0} gets the exception's type name and {1} its message.
 */
namespace telveFen
{
    public static class LogMessages
    {
        public const string UNEXPECTED_EXCEPTION = "An unexpected exception of type '{0}' was thrown, with the message '{1}'.";
    }
}
