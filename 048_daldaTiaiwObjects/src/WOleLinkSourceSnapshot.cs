/*
 * Records the identity and state of a linked source document at one moment, in a form that can be
 * serialized by data contract or to JSON. Update copies the fields from an IWDocument and stamps
 * TakenTime in UTC. The DateTime properties are not serialized directly; the OnSerializing and
 * OnDeserialized callbacks mirror them into string members using WRestJsonConvert. Clone gives a
 * separate copy, and IsValid tells whether enough identifying data was captured.
 */
using daldaTia.IWInterfaces;
using daldaTia.Work.RestServices;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace daldaTia.iwObjects
{
    [DataContract]
    public class WOleLinkSourceSnapshot
    {
        [DataMember(Name = "doc_id")]
        public string DocId { get; set; }

        [DataMember(Name = "doc_description")]
        public string DocDescription { get; set; }

        [DataMember(Name = "doc_number")]
        public long DocNumber { get; set; }

        [DataMember(Name = "doc_version")]
        public long DocVersion { get; set; }

        [DataMember(Name = "doc_extension")]
        public string DocExtension { get; set; }

        /// <summary>
        /// The string members are the serialized form. They are refreshed from the DateTime
        /// properties only in OnSerializing, so between serializations they can lag behind.
        /// </summary>
        [DataMember(Name = "doc_edit_date")]
        public string DocEditDateString { get; set; }

        [IgnoreDataMember]
        public DateTime DocEditDate { get; set; }

        [DataMember(Name = "doc_file_modify_date")]
        public string DocFileModifyDateString { get; set; }

        [IgnoreDataMember]
        public DateTime DocFileModifyDate { get; set; }

        [DataMember(Name = "doc_file_size")]
        public long DocFileSize { get; set; }

        [DataMember(Name = "doc_httplink")]
        public string DocHttpLink { get; set; }

        [DataMember(Name = "doc_author")]
        public string DocAuthor { get; set; }

        [DataMember(Name = "workspace_id")]
        public string WorkspaceId { get; set; }

        [DataMember(Name = "workspace_name")]
        public string WorkspaceName { get; set; }

        [DataMember(Name = "taken_time")]
        public string TakenTimeString { get; set; }

        [IgnoreDataMember]
        public DateTime TakenTime { get; set; }

        /// <summary>
        /// Runs before each serialization so that the string members reflect the current DateTime
        /// values.
        /// </summary>
        [OnSerializing]
        void OnSerializing(StreamingContext ctx)
        {
            DocFileModifyDateString = WRestJsonConvert.SerializeDateTime(DocFileModifyDate);
            DocEditDateString = WRestJsonConvert.SerializeDateTime(DocEditDate);
            TakenTimeString = WRestJsonConvert.SerializeDateTime(TakenTime);
        }

        /// <summary>
        /// Rebuilds the DateTime properties after deserialization. What a missing or unparsable
        /// string yields depends on WRestJsonConvert.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext ctx)
        {
            DocFileModifyDate = WRestJsonConvert.DeserializeDateTime(DocFileModifyDateString);
            DocEditDate = WRestJsonConvert.DeserializeDateTime(DocEditDateString);
            TakenTime = WRestJsonConvert.DeserializeDateTime(TakenTimeString);
        }

        /// <summary>
        /// Private, so only the serializer and Clone can create an empty snapshot; other callers
        /// must supply a document.
        /// </summary>
        [JsonConstructor]
        private WOleLinkSourceSnapshot() { }

        public WOleLinkSourceSnapshot(IWDocument wdoc)
        {
            Update(wdoc);
        }

        public void Update(IWDocument wdoc)
        {
            DocId = wdoc.ID;
            DocDescription = wdoc.Description;
            DocNumber = wdoc.DocNum;
            DocVersion = wdoc.VersionNumber;
            DocExtension = wdoc.DocExtension;
            DocEditDate = wdoc.EditDate;
            DocFileModifyDate = wdoc.FileModifyDate;
            DocFileSize = wdoc.Size;
            DocHttpLink = wdoc.HttpLink;
            DocAuthor = wdoc.Author;
            WorkspaceId = wdoc.workspace_id;
            WorkspaceName = wdoc.workspace_name;
            // TakenTime is always the current UTC time, so updating from the same document twice
            // gives snapshots that differ in TakenTime.
            TakenTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Copies the DateTime properties but not their string mirrors. Those are regenerated if
        /// the clone is serialized.
        /// </summary>
        public WOleLinkSourceSnapshot Clone()
        {
            return new WOleLinkSourceSnapshot()
            {
                DocId = this.DocId,
                DocDescription = this.DocDescription,
                DocNumber = this.DocNumber,
                DocVersion = this.DocVersion,
                DocExtension = this.DocExtension,
                DocEditDate = this.DocEditDate,
                DocFileModifyDate = this.DocFileModifyDate,
                DocFileSize = this.DocFileSize,
                DocHttpLink = this.DocHttpLink,
                DocAuthor = this.DocAuthor,
                WorkspaceId = this.WorkspaceId,
                WorkspaceName = this.WorkspaceName,
                TakenTime = this.TakenTime,
            };
        }

        public bool IsValid
        {
            get
            {
                // Dates, file size, author and workspace are not checked. A snapshot with document
                // number 0 or version 0 is invalid.
                return !string.IsNullOrEmpty(DocId)
                    && !string.IsNullOrEmpty(DocDescription)
                    && DocNumber > 0
                    && DocVersion > 0
                    && !string.IsNullOrEmpty(DocExtension)
                    && !string.IsNullOrEmpty(DocHttpLink);
            }
        }

        /// <summary>
        /// Sets both dates to DateTime.MinValue without touching TakenTime or any other field. The
        /// string mirrors follow only on the next serialization.
        /// </summary>
        public void InvalidateDateModified()
        {
            DocFileModifyDate = DateTime.MinValue;
            DocEditDate = DateTime.MinValue;
        }
    } // class WOleLinkSourceSnapshot
} // namespace daldaTia.iwObjects
