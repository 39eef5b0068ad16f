/*
 * Data contract for search criteria. The lastSync string is what gets serialized. The LastSync
 * DateTime is kept in step by the serialization hooks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace iwWCS
{
    [ExcludeFromCodeCoverage]
    [DataContract]
    class SearchCriteria
    {
        [DataMember(Name = "daysToRgress", EmitDefaultValue = true)]
        public int DaysToRgrss { get; set; }

        [DataMember(EmitDefaultValue = true)]
        public string lastSync { get; set; }

        [IgnoreDataMember]
        public DateTime LastSync { get; set; }

        [OnDeserialized]
        void OnDeserialized(StreamingContext ctx)
        {
            DateTime valDateTime;
            // A null or unparseable lastSync gives DateTime.MinValue.
            LastSync = (DateTime.TryParse(lastSync, out valDateTime)) ? valDateTime : new DateTime();
        }

        [OnSerializing]
        void OnSerializing(StreamingContext ctx)
        {
            // The "s" format writes yyyy-MM-ddTHH:mm:ss with no time zone.
            this.lastSync = this.LastSync.ToString("s");
        }
    }
}
