/*
 * Defines the data-contract types for documents, email attachments and sessions that are exchanged
 * with the share service. Attachment inherits all of Document's fields but overrides ParentID and
 * ID, so code holding a Document reference gets the right identifiers for either kind.
 * EmitDefaultValue=false leaves null strings, zero sizes and false flags out of the serialized
 * output.
 */
using System.Runtime.Serialization;

#pragma warning disable 1591

namespace daldaTia.Share.Rest
{
    /// <summary>
    /// Document entity
    /// </summary>
    [DataContract]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class Document
    {
        [DataMember(EmitDefaultValue =false)]
        public string documentId;
        [DataMember(EmitDefaultValue = false)]
        public string folderId;
        [DataMember(EmitDefaultValue = false)]
        public string name;
        [DataMember(EmitDefaultValue = false)]
        public string library;
        [DataMember(EmitDefaultValue = false)]
        public long size;
        [DataMember(EmitDefaultValue = false)]
        public string extension;
        /// <summary>
        /// These are virtual so that Attachment can report emailId and id. A plain Document reports
        /// folderId and documentId.
        /// </summary>
        public virtual string ParentID { get { return folderId; } }
        public virtual string ID { get { return documentId; } }
        /// <summary>
        /// Link has no DataMember attribute, so data-contract serialization neither writes nor
        /// reads it.
        /// </summary>
        public string Link { get; set; }
    }
    /// <summary>
    /// Email attachment entity
    /// </summary>
    [DataContract]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class Attachment : Document
    {
        [DataMember(EmitDefaultValue = false)]
        public string id;
        [DataMember(EmitDefaultValue = false)]
        public string emailId;
        [DataMember(EmitDefaultValue = false)]
        public override string ParentID { get { return emailId; } }
        public override string ID { get { return id; } }
	}

    /// <summary>
    /// DaldaTia SMAL session enetity
    /// </summary>
    [DataContract]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class Session
    {
        [DataMember(EmitDefaultValue = false)]
        public string userId;
        [DataMember(EmitDefaultValue = false)]
        public bool manageWatermarkAllowed;
    }
}
