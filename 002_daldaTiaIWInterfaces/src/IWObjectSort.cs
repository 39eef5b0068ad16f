/*
 * Declares a COM-visible comparison whose Less method takes two IWObject values and returns a
 * bool.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("9D8EAF01-945A-4B17-8940-7D78E06CE878")]
    public interface IWObjectSort
    {
        bool Less(IWObject object1, IWObject object2);
    }
}
