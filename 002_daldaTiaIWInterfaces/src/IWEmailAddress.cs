/*
 * Read-only name and address pair for one email participant, used in IWEmailProfile's From, To and
 * CC arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
#pragma warning disable CS0618 // Type or member is obsolete

    [ComVisible(true)]
    [Guid("179D8476-ED92-47B2-8C0B-3A05E4DC6D4F")]
    public interface IWEmailAddress
    {
         string Name { get;}
         string Address { get;}
     }
#pragma warning restore CS0618 // Type or member is obsolete
}
