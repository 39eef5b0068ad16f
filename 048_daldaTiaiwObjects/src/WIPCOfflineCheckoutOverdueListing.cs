namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify complete Offline Listing Context
    /// JSON object to be sent in following format
    ///
    /// For single item with overdue checkout
    ///  {
    ///     "type"  : "iwos.offline_checkoutoverdue",
    ///     "version"   : "9.3.0",
    ///     "src_library"   : "active",
    ///     "code"  : "0",
    ///     "status"    : { "code" : "5", "desc" : "Offline status refersh in progress ..." },
    ///     "catcode"    : 5,
    ///     "docnum"    : "1.1",
    ///     "vernum"    : "0",
    ///     "chksoverdue": [
    ///                      {
    ///                       "alias"     : "library1",
    ///                       "app_name"  : "daldaTia",
    ///                       "author"    : "author1",
    ///                       "checkout_comment"  : " ",
    ///                       "checkout_description"  : " ",
    ///                       "checkout_due_date" : "2018-10-17 00:20:00",
    ///                       "checkout_location" : "IPM Full",
    ///                       "checkout_portable" : "M",
    ///                       "database"  : "library1",
    ///                       "descrip"   : "3.6_SP1_RESTAPI_U_ToDo",
    ///                       "id"    : "library1!1.0",
    ///                       "in_use_by" : "user1",
    ///                       "in_use_by_description" : "",
    ///                       "checkout_path" : "\\fileserver\share\user1\3.6_SP1_RESTAPI_U_ToDo.docx"
    ///                  }
    ///                    ]
    ///
    /// }
    ///
    /// For multiple items with overdue checkout
    ///  [
    ///     {
    ///     "type"  : "iwos.offline_checkoutoverdue",
    ///     "version"   : "9.3.0",
    ///     "src_library"   : "active",
    ///     "code"  : "0",
    ///     "status"    : { "code" : "5", "desc" : "Offline status refersh in progress ..." },
    ///     "catcode"    : 5,
    ///     "docnum"    : "1.1",
    ///     "vernum"    : "0",
    ///     "chksoverdue": [
    ///                      {
    ///                       "alias"     : "library1",
    ///                       "app_name"  : "daldaTia",
    ///                       "author"    : "author1",
    ///                       "checkout_comment"  : " ",
    ///                       "checkout_description"  : " ",
    ///                       "checkout_due_date" : "2018-10-17 00:20:00",
    ///                       "checkout_location" : "IPM Full",
    ///                       "checkout_portable" : "M",
    ///                       "database"  : "library1",
    ///                       "descrip"   : "3.6_SP1_RESTAPI_U_ToDo",
    ///                       "id"    : "library1!1.0",
    ///                       "in_use_by" : "user1",
    ///                       "in_use_by_description" : "",
    ///                       "checkout_path" : "\\fileserver\share\abc\3.6_SP1_RESTAPI_U_ToDo.docx"
    ///                  }
    ///                    ]
    ///     },
    ///     {
    ///     "type"  : "iwos.offline_checkoutoverdue",
    ///     "version"   : "9.3.0",
    ///     "src_library"   : "active",
    ///     "code"  : "0",
    ///     "status"    : { "code" : "5", "desc" : "Offline status refersh in progress ..." },
    ///     "catcode"    : 5,
    ///     "docnum"    : "3.1",
    ///     "vernum"    : "0",
    ///     "chksoverdue": [
    ///                      {
    ///                       "alias"     : "library1",
    ///                       "app_name"  : "daldaTia",
    ///                       "author"    : "author1",
    ///                       "checkout_comment"  : " ",
    ///                       "checkout_description"  : " ",
    ///                       "checkout_due_date" : "2018-10-17 00:20:00",
    ///                       "checkout_location" : "IPM Full",
    ///                       "checkout_portable" : "M",
    ///                       "database"  : "library1",
    ///                       "descrip"   : "3.6_SP1_RESTAPI_U_ToDo",
    ///                       "id"    : "library1!1.0",
    ///                       "in_use_by" : "user1",
    ///                       "in_use_by_description" : "",
    ///                       "checkout_path" : "\\fileserver\share\test\3.6_SP1_RESTAPI_U_ToDo.docx"
    ///                  }
    ///                    ]
    ///     }
    /// ]
    /// </summary>
    [DataContract]
    public class WIPCOfflineCheckoutOverdueListing : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCOfflineCheckoutOverdueListing()
        {
            // Uses the runtime type name, like the other activities. This class still shares the
            // OfflineListing activity type, so a receiver cannot pick the overdue listing out by
            // activity type alone.
            TypeFullName = GetType().FullName;
            // The overdue entries themselves travel inside File. A listing with several documents
            // arrives as an array of these objects, one per document.
            ActivityType = WIPCActivityType.OfflineListing;
        }

        /// <summary>
        /// File object with list of checkout overdue
        /// </summary>
        [DataMember(Name = "file")]
        public WIPCOfflineCheckoutOverdueFile File { get; set; }
    }
}
