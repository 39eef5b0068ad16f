// The co-authoring commands' context items: the caller's own IfIWorkContextItems, or
// Com.daldaTia.iwCommandUtilities' IWorkContextItems over the object model's WContextItems.
using System;
using daldaTia.IWInterfaces;

namespace SolleNix.Extension.CoAuthor
{
    public static class IWorkContextItems
    {
        public static Func<IfIWorkContextItems> NewInstance { get; set; } = () => Com.daldaTia.iwCommandUtilities.IWorkContextItems.NewInstance();

        public static Func<object, IfIWorkContextItems> CreateInstance { get; set; } = (ctx) =>
            ctx as IfIWorkContextItems ?? Com.daldaTia.iwCommandUtilities.IWorkContextItems.CreateInstance(ctx as IWContextItems);
    }
}
