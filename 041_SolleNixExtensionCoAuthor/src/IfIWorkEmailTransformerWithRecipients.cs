using System.Runtime.InteropServices;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Optional interface for the email transformer to include the recepients information in the email message.
    /// This interface assumes the work backend supports email directly. If it doesn't, this interface is ignored.
    /// </summary>
    public interface IfIWorkEmailTransformerWithRecipients
    {
        /// <summary>
        /// Work editor array
        /// </summary>
        RecepientInfo[] Editors { get; set; }

        /// <summary>
        /// Non-work editor array
        /// </summary>
        RecepientInfo[] ExternalEditors { get; set; }

        /// <summary>
        /// Work viewer array
        /// </summary>
        RecepientInfo[] Viewers { get; set; }

        /// <summary>
        /// Non-work viewer array
        /// </summary>
        RecepientInfo[] ExternalViewers { get; set; }
    }

}
