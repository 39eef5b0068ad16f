using System;
using daldaTia.IWInterfaces;

#nullable disable
namespace daldaTia.iwObjects
{
    /// <summary>
    /// A single application setting record. Value is kept as a string, and Type tells how to read
    /// it.
    /// </summary>
    public class WAppSetting : IWAppSetting
    {
        /// <summary>
        /// The date of the last update.
        /// </summary>
        public DateTime EditDate { get; set; }

        /// <summary>
        /// App Setting object ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Describes the data type of the value property.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// App Setting object value.
        /// </summary>
        public string Value { get; set; }
    }

}
