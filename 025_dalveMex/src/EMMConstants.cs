namespace dalveMex
{
    public static class EMMConstants
    {
        /// <summary>A message's filing state (its FilingStatusCode), which picks its icon: 1 queued, 2 filed, -1 error.</summary>
        public enum MessageIcons
        {
            ERROR = -1,
            NOT_FILED = 0,
            QUEUED = 1,
            FILED = 2
        }
    }
}
