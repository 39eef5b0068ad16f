using System;
namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// Network delegate. Each supported network extension will have
    /// similar events; this interface permits that.
    /// </summary>
    public interface IWorkNetworkDelegate
    {
        /// <summary>
        /// Occurs when login cancelled.
        /// </summary>
        event EventHandler LoginCancelled;

        /// <summary>
        /// Occurs when authentication is required.
        /// </summary>
        event AuthRequiredHandler AuthRequired;

        /// <summary>
        /// Occurs when post data received.
        /// </summary>
        event PostDataHandler PostDataReceived;
    }
}
