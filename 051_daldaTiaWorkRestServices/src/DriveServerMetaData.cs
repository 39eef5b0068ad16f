/*
 * Extends the server document profile contract with its checkout_info object, as it appears in the
 * server_metadata member of a drive document.
 */
using System.Runtime.Serialization;
using static daldaTia.Work.RestServices.WRestResponseContracts;

namespace daldaTia.Work.RestServices
{
    [DataContract]
    public class DriveServerMetaData : DocProfile
    {
        [DataMember( Name = "checkout_info" )]
        public CheckoutInfo CheckoutInfo
        {
            get;
            set;
        }
    }
}
