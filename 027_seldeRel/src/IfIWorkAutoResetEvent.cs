/*
 * Declares wait, set and reset operations for an event, with an optional millisecond timeout on
 * WaitOne.
 */
namespace seldeRel
{
    public interface IfIWorkAutoResetEvent
    {
        bool WaitOne();
        bool WaitOne(int nMilliSeconds);
        void Set();
        void Reset();
    }
}
