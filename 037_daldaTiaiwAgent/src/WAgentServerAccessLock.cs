using System;
using System.Threading;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Serializes the services that sign in to the servers (downloads, library index), so one
    /// login runs at a time. A named mutex: under Mono it is shared within the process only.
    /// </summary>
    public sealed class WAgentServerAccessLock : IDisposable
    {
        private const string MUTEX_NAME = @"Global\daldaTia.Work.AgentServerAccess";
        private readonly Mutex _mutex = new Mutex(false, MUTEX_NAME);
        private bool _owned;

        /// <summary>
        /// True when the lock was taken within the timeout (in ms).
        /// </summary>
        public bool Lock(int timeout)
        {
            if (!_owned)
            {
                try
                {
                    _owned = _mutex.WaitOne(timeout);
                }
                catch (AbandonedMutexException)
                {
                    _owned = true;
                }
            }
            return _owned;
        }

        /// <summary>
        /// Releases the lock when it is held; otherwise does nothing.
        /// </summary>
        public void Release()
        {
            if (_owned)
            {
                _owned = false;
                _mutex.ReleaseMutex();
            }
        }

        public void Dispose()
        {
            Release();
            _mutex.Dispose();
        }
    }
}
