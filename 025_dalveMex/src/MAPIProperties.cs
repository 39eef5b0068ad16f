using System;

namespace dalveMex
{
    // See https://learn.microsoft.com/en-us/office/client-developer/outlook/mapi/mapi-properties

    /// <summary>
    /// Enumerations for some MAPI Properties that are not in Redemption objects.
    /// </summary>
    public static class MAPIProperties
    {
        /// <summary>
        /// Delivery time off a mail.
        /// </summary>
        public const UInt32 PR_MESSAGE_DELIVERY_TIME = 0x0E060040;

        // (Time in UTC)
        public const UInt32 PR_CLIENT_SUBMIT_TIME = 0x0039_0040;

        /// <summary>
        /// Name of display equivalent of PR_SENDER_EMAIL_ADDRESS
        /// </summary>
        public const UInt32 PR_SENDER_NAME = 0x0C1A001F;
        /// <summary>
        /// Tags ending in 001F hold Unicode strings.
        /// </summary>
        public const UInt32 PR_DISPLAY_CC_W = 0x0E03001F; // This property specifies the CC recipients when the message was delivered.
        public const UInt32 PR_DISPLAY_BCC_W = 0x0E02001F; // This property specifies the Bcc recipients when the message was delivered.
        /// <summary>
        /// Set this prefix before PR_SUBJECT, as noted here.
        /// </summary>
        public const UInt32 PR_SUBJECT_PREFIX_W = 0x003D001F; //This property holds a reply or forward prefix, such as "RE:"  (This must be set before PR_SUBJECT).
        public const UInt32 PR_SENDER_EMAIL_ADDRESS = 0x0C1F001F; //This property holds the e-mail address of the sending message. 

    }
}
