/*
 * Three settings: mark as queued always, never, or except on Exchange Online.
 */
namespace dalveMex
{
    public enum MarkAsQueuedCondition
    {
        Always = 0,
        NotIfExchangeOnline = 1,
        Never = 2,
    }
}
