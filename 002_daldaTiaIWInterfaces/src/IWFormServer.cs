/*
 * Declares what a form needs to reach a server: a settable URL and token plus read-only user and
 * customer IDs. IWFormServerEx adds a web URL prefix as a separate interface that has no
 * ComVisible attribute of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("D239509C-92CB-4C86-8383-5FFF913FA29D")]
    public interface IWFormServer
    {
        string Url { get; set; }
        string Token { get; set; }
        string LoginUserId { get; }
        string CustomerId { get; }
    }

    public interface IWFormServerEx
    {
        /// <summary>
        /// Get the Work Web server url prefix.
        /// </summary>
        string WebUrlPrefix { get; }
    }
}
