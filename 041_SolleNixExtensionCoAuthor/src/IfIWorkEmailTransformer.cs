namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Fills in e-mail templates for co-authoring notices. The properties have to be set before
    /// Transform is called so that the tokens resolve.
    /// </summary>
    public interface IfIWorkEmailTransformer
    {
        /// <summary>
        /// The current user name, as the email sender
        /// </summary>
        string SenderName { get; set; }

        /// <summary>
        /// The current document object
        /// </summary>
        IfIWorkDocument DocumentObject { get; set; }

        /// <summary>
        /// The Co-authoring link 
        /// </summary>
        string IWLLink { get; set; }

        /// <summary>
        /// transform the email template with given tokens
        /// </summary>
        /// <param name="input">input template</param>
        /// <returns>transformed text</returns>
        string Transform(string input);

        /// <summary>
        /// List of the attachments
        /// </summary>
        string[] Attachments { get; }

        /// <summary>
        /// Save As a New File, %%IWL%% is allowed in the attchment
        /// Other Future purpose, Edit Mode, only save locally, then reimport
        /// </summary>
        bool AllowAttachment { get; set; }
        /// <summary>
        /// Iwl link that the target for the document, can be used to open in a different library
        /// some cases, only subset of the allow to co-authoring check
        /// </summary>
        string NewDocIwl { get; set; }
    }
}
