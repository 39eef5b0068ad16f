namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The buttons of a prompt; the values of the message box buttons
    /// </summary>
    public enum WIPCMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
    }

    /// <summary>
    /// Asks the agent to show a message box; the link runs when the user answers OK
    /// </summary>
    [DataContract]
    public class WIPCPromptRequest : WIPCActivity
    {
        [DataMember(Name = "message_text")]
        public string MessageText { get; set; }

        [DataMember(Name = "buttons")]
        public int Buttons { get; set; }

        [DataMember(Name = "iwl_on_ok")]
        public string IWLOnOK { get; set; }
    }
}
