/*
 * Declares a COM-visible named option with an ApplyToAll flag and its IWOptionKeys name-value
 * collection.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("DB59E88D-9704-4137-88BB-48B72A9FD6A1")]
    public interface IWOption
    {
        string Name {get;set;}
        bool ApplyToAll {get;set;}
        IWOptionKeys OptionNameValueCollection {get;set;}	
    }	
}
