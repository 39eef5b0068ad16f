/*
 * Read-only ID, name and Int64 size of one email attachment, returned in
 * IWEmailProfile.Attachments; CS0618 warnings are silenced around it.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
#pragma warning disable CS0618 // Type or member is obsolete

    [ComVisible(true)]
    [Guid("9F7691A5-4178-4385-8D78-45DA4FCE1DD4")]
    public interface IWEmailAttachment
    {
         string Id { get;}
         string Name { get;}
         Int64 Size { get;}
     }
#pragma warning restore CS0618 // Type or member is obsolete
}
