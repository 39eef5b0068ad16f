/*
 * Declares one OLE link: its type and IWOleLinkState, source full name, IWOleLinkInstances, source
 * object and untyped snapshot. It also has Clone. LinkToLatestVersion is a nullable bool, so it
 * holds three states rather than two.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWOleLink
    {
        EnumOleLinkType LinkType { get; set; }

        IWOleLinkState LinkState { get; set; }

        string SourceFullName { get; }

        IWOleLinkInstances LinkInstances { get;  }

        IWObject LinkSourceObject { get; set; } //type is either IWDocument or IWDriveDocument

        bool? LinkToLatestVersion { get; set; }

        object LinkSourceSnapshot { get; set; }

        IWOleLink Clone();
    }
}
