/*
 * Carries three per-document flags and an expiry time through a JSON string. ToString copies the
 * properties into the nested Data contract and serializes it with WJsonConvert. FromJson rebuilds
 * an instance only while that expiry lies in the future. The expiry is fixed when the sender
 * constructs the object and is copied unchanged on parse, so a round trip never extends it.
 */
using System;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;


namespace daldaTia.iwObjects
{
    public class WDocumentInteropContext : IWDocumentInteropContext
    {

        /// <summary>
        /// The constructor adds this to DateTime.Now, a local time, so each new context expires one
        /// minute after it is created.
        /// </summary>
        const int CONTEXT_MAX_AGE = 60;  // 60 seconds

        [DataContract]
        public class Data
        {
            [DataMember(Name = "openThisVersion")]
            public bool OpenThisVersion { get; set; }

            [DataMember(Name = "printedThisVersion")]
            public bool PrintedThisVersion { get; set; }

            [DataMember(Name = "RequestedProfile")]
            public bool RequestedProfile { get; set; }

            [DataMember(Name = "contextExpiry")]
            public DateTime ContextExpiry { get; set; }
        }

        public WDocumentInteropContext()
        {
            this.OpenThisVersion = false;
            this.PrintedThisVersion = false;
            this.RequestedProfile = false;
            this.ContextExpiry = DateTime.Now.AddSeconds(CONTEXT_MAX_AGE);
        }

        public bool OpenThisVersion { get; set; }

        public bool PrintedThisVersion { get; set; }

        public bool RequestedProfile { get; set; }

        public DateTime ContextExpiry { get; set; }

        public override string ToString()
        {
            Data data = new Data
            {
                OpenThisVersion = this.OpenThisVersion,
                PrintedThisVersion = this.PrintedThisVersion,
                RequestedProfile = this.RequestedProfile,
                ContextExpiry = this.ContextExpiry
            };

            return WJsonConvert.ToJsonString(data);
        }

        public static IWDocumentInteropContext FromJson(string jsonInput)
        {
            WDocumentInteropContext result = null;
            Data data = WJsonConvert.FromJsonString<Data>(jsonInput);
            // Null data or a passed expiry yields null. For example, a context built at time t has
            // expiry t+60s; parsed at t+61s, the caller gets null rather than stale flags.
            if (data != null && DateTime.Now < data.ContextExpiry)
            {
                result = new WDocumentInteropContext
                {
                    OpenThisVersion = data.OpenThisVersion,
                    PrintedThisVersion = data.PrintedThisVersion,
                    RequestedProfile = data.RequestedProfile,
                    ContextExpiry = data.ContextExpiry
                };
            }
            return result;
        }
    }
}
