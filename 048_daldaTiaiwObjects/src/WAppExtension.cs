/*
 * Wraps app-extension details from a REST response in a read-only object, copying the flat fields
 * and lifting the nested publisher and package-link values to top-level properties.
 */
using daldaTia.IWInterfaces;
using daldaTia.Work.RestServices;

#nullable disable
namespace daldaTia.iwObjects 
{
    public class WAppExtension : IWAppExtension
    {
        /// <summary>
        /// A null Publisher, Links or Package gives a null property instead of an exception; a null
        /// details argument throws.
        /// </summary>
        public WAppExtension(WRestAppExtensions.AppExtentionDetails details)
        {
            Id = details.Id;
            Name = details.Name;
            LastFileUpdatedDate = details.LastFileUpdatedDate;
            PublisherOrganization = details.Publisher?.Organization;
            PublisherWebsite = details.Publisher?.Website;
            LinksPackageHref = details.Links?.Package?.Href;
        }
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string LastFileUpdatedDate { get; private set; }
        public string PublisherOrganization { get; private set; }
        public string PublisherWebsite { get; private set; }
        public string LinksPackageHref { get; private set; }
    }
}
