namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// WCheckoutInfo interface properties
    /// </summary>
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true), ExcludeFromCodeCoverage]
    [Guid("51F383BF-492B-419B-B624-E8DF86A7E5F8")]
    [ProgId("daldaTia.iwObjects.WCheckoutInfo")]
    [DefaultMember("Name")]
    public class WCheckoutInfo : IWCheckoutInfo
    {
        /// <summary>
        /// alias
        /// </summary>
        public string alias { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// app_name
        /// </summary>
        public string app_name { get; set; }
        /// <summary>
        /// author
        /// </summary>
        public string author { get; set; }
        /// <summary>
        /// checkout_comment
        /// </summary>
        public string checkout_comment { get; set; }
        /// <summary>
        /// checkout_date
        /// </summary>
        public DateTime checkout_date { get; set; }
        /// <summary>
        /// checkout_description
        /// </summary>
        public string checkout_description { get; set; }
        /// <summary>
        /// checkout_due_date
        /// </summary>
        public DateTime checkout_due_date { get; set; }
        /// <summary>
        /// checkout_location
        /// </summary>
        public string checkout_location { get; set; }
        /// <summary>
        /// checkout_path
        /// </summary>
        public string checkout_path { get; set; }
        /// <summary>
        /// checkout_portable
        /// </summary>
        public string checkout_portable { get; set; }
        /// <summary>
        /// database
        /// </summary>
        public string database { get; set; }
        /// <summary>
        /// document_number
        /// </summary>
        public long document_number { get; set; }
        /// <summary>
        /// version
        /// </summary>
        public long version { get; set; }
        /// <summary>
        /// in_use_by
        /// </summary>
        public string in_use_by { get; set; }
        /// <summary>
        /// in_use_by_description
        /// </summary>
        public string in_use_by_description { get; set; }
        
    }
}
