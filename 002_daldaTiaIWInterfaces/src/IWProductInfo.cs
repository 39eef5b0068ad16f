/*
 * Declares COM-visible, settable product identity strings: company, suite name and version,
 * product name and version.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("8590BC3A-8CE1-4DBD-A178-0250E0102E97")]
    public interface IWProductInfo
    {
        string CompanyName { get; set; }
        string SuiteName { get; set; }
        string SuiteVersion { get; set; }
        string ProductName { get; set; }
        string ProductVersion { get; set; }
    }
}
