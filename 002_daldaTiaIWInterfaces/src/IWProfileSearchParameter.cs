/*
 * Declares a COM-visible search criterion with a get-only WSProfileAttributeID and a settable
 * string value.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("6E7289CB-596B-4627-A856-727379E6BCF9")]
    public interface IWProfileSearchParameter
    {
        WSProfileAttributeID Attribute { get; }
        string Value { get; set; }
    }
}
