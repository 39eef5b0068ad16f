using System;

namespace iwWCS
{
    /// <summary>The dispose pattern: derived classes release in Dispose(bool) and set bDisposed.</summary>
    public abstract class BaseDisposable : IDisposable
    {
        protected bool bDisposed;

        protected abstract void Dispose(bool disposing);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
