namespace dalveMex
{
    // The message class string that solleNix Email Add-in sets to indicate the email is filed or pending filing.
    public static class MessageClasses
    {
        //Outlook and Exch- Specific..
        public const string Filed = "IPM.Note.WorkSite.Ems.Filed";
        /// <summary>
        /// Reply and forward classes add .Re or .Fw to the base Filed or Sent class.
        /// </summary>
        public const string FiledReplied = "IPM.Note.WorkSite.Ems.Filed.Re";
        public const string FiledForwarded = "IPM.Note.WorkSite.Ems.Filed.Fw";
        public const string Queued = "IPM.Note.WorkSite.Ems.Queued";
        public const string Error = "IPM.Note.WorkSite.Ems.Error";

        // Send And File...
        public const string Sent = "IPM.Note.WorkSite.Ems.Sent";
        public const string SentFiledReplied = "IPM.Note.WorkSite.Ems.Sent.Re";
        public const string SentFiledForwarded = "IPM.Note.WorkSite.Ems.Sent.Fw";

        // EAS Enabled ones...
        public const string FiledRepliedEAS = "IPM.Note.WorkSite.Ems.Filed.Re.EAS";
        public const string FiledForwardedEAS = "IPM.Note.WorkSite.Ems.Filed.Fw.EAS";
        public const string SentFiledRepliedEAS = "IPM.Note.WorkSite.Ems.Sent.Re.EAS";
        public const string SentFiledForwardedEAS = "IPM.Note.WorkSite.Ems.Sent.Fw.EAS";

        /// <summary>
        /// Every filing class above begins with this prefix.
        /// </summary>
        public const string daldaTiaMessageClass = "IPM.Note.WorkSite.Ems";
        public const string NDRClass = "REPORT.IPM.Note.NDR";
        public const string QueuedSMIME = "IPM.Note.WorkSite.Ems.Queued.SMIME";
        public const string SMIME = "IPM.Note.SMIME";
        public const string SMIME_Signed = "IPM.Note.SMIME.MultipartSigned";

        /// <summary>
        /// This is the plain class that the filing classes extend.
        /// </summary>
        public const string IPMNote = "IPM.Note"; //For Exchange Online...

        // Enterprise Vault...Hence to be handled accordingly...
        // if the item has already been processed by EV, we should update the stub item in Filed folder and queued/Processed folders
        public const string EnterpriseVaultStub = "IPM.NOTE.EnterpriseVault"; 
    }
}
