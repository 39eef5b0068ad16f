using System;
namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Recepient information, a 'tuple' contains the name and email
    /// </summary>
    public class RecepientInfo : Tuple<string, string>
    {
        /// <summary>
        /// Name is stored in Item1 and Email in Item2, and a Tuple cannot be changed after it is
        /// built. Two instances with the same name and email count as equal.
        /// </summary>
        public RecepientInfo(string name, string email) : base(name, email) { }
        /// <summary>
        /// Name of the Recepient
        /// </summary>
        public string Name => this.Item1;
        /// <summary>
        /// Email of the recepient
        /// </summary>
        public string Email => this.Item2;
    }
}
