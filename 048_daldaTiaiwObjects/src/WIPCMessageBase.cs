namespace daldaTia.iwObjects
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of every message sent over the WIPC pipes. The receiving server reads it first as this
    /// type, then finds the concrete class by TypeFullName (Type.GetType) and reads it again.
    /// </summary>
    [DataContract]
    public class WIPCMessageBase
    {
        public WIPCMessageBase()
        {
            TypeFullName = GetType().FullName;
            Version = typeof(WIPCMessageBase).Assembly.GetName().Version.ToString();
            SenderProcId = Process.GetCurrentProcess().Id;
            SentTime = DateTime.Now;
        }

        /// <summary>
        /// Full name of the message class
        /// </summary>
        [DataMember(Name = "type", IsRequired = true)]
        public string TypeFullName { get; set; }

        /// <summary>
        /// Version of the sender
        /// </summary>
        [DataMember(Name = "version")]
        public string Version { get; set; }

        /// <summary>
        /// Process ID of the sender
        /// </summary>
        [DataMember(Name = "sender_proc_id")]
        public int SenderProcId { get; set; }

        /// <summary>
        /// Time the message was made
        /// </summary>
        [DataMember(Name = "sent_time")]
        public DateTime SentTime { get; set; }
    }
}
