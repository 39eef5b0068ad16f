/*
 * Describes a server migration carried in a message's data: the source and target server URLs,
 * plus an optional UTC effective date split into separate year, month, day, hour and minute
 * fields. ServerMigrationEffectiveDate.ToDateTime turns those fields into a UTC DateTime. It
 * returns null and logs a warning when the date part is missing or out of range. A missing or
 * out-of-range time of day becomes the last minute of the day's final hour.
 */
using daldaTia.Utilities;
using System;
using System.Runtime.Serialization;

namespace daldaTia.iwObjects
{
    // This class maps the data stored in json property message_data
    [DataContract]
    public class ServerMigrationData
    {
        /// <summary>
        /// IsRequired makes a data contract deserializer reject the payload when either URL key is
        /// absent. The effective date may be omitted, and then it stays null.
        /// </summary>
        [DataMember(Name = "from_server_url", IsRequired = true)]
        public string FromServerUrl { get; protected set; }
        [DataMember(Name = "to_server_url", IsRequired = true)]
        public string ToServerUrl { get; protected set; }
        [DataMember(Name = "utc_effective_date", IsRequired = false)]
        public ServerMigrationEffectiveDate EffectiveDate { get; protected set; }
    }

    [DataContract]
    public class ServerMigrationEffectiveDate
    {
        /// <summary>
        /// EmitDefaultValue = false leaves null fields out when serializing, so a partly filled
        /// date is written with only the keys that were set.
        /// </summary>
        [DataMember(Name = "year", IsRequired = false, EmitDefaultValue = false)]
        public int? Year { get; set; }
        [DataMember(Name = "month", IsRequired = false, EmitDefaultValue = false)]
        public int? Month { get; set; }
        [DataMember(Name = "day", IsRequired = false, EmitDefaultValue = false)]
        public int? Day { get; set; }
        [DataMember(Name = "hour", IsRequired = false, EmitDefaultValue = false)]
        public int? Hour { get; set; }
        [DataMember(Name = "minute", IsRequired = false, EmitDefaultValue = false)]
        public int? Minute { get; set; }

        public DateTime? ToDateTime()
        {
            if (!Year.HasValue || Year.Value < 0)
            {
                Log.Warn($"ignore update due date, reason: missing or invalid year value");
                return null;
            }

            int year = Year.Value;

            if (!Month.HasValue || Month.Value < 1 || Month.Value > 12)
            {
                Log.Warn($"ignore update due date, reason: missing or invalid month value");
                return null;
            }

            int month = Month.Value;

            if (!Day.HasValue || Day.Value < 1)
            {
                Log.Warn($"ignore update due date, reason: missing or invalid day value");
                return null;
            }

            int day = Day.Value;

            if (day > DateTime.DaysInMonth(year, month))
            {
                day = DateTime.DaysInMonth(year, month) - 1;
            }

            // Time of day falls back to the end of the day. With year, month and day set but no
            // hour or minute, the result is 23:59:00 UTC on that day. An hour of 24 or a minute of
            // 60 is replaced the same way.
            int hour = Hour.HasValue && Hour.Value >= 0 && Hour.Value <= 23 ? Hour.Value : 23;
            int minute = Minute.HasValue && Minute.Value >= 0 && Minute.Value <= 59 ? Minute.Value : 59;

            return new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Utc);
        }
    }
}
