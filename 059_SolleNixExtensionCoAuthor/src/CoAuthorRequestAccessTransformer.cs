/*
 * Fills in template variables for a request-access email by overriding TransformVariable of
 * IWorkEmailTransformer. Names match case-insensitively. Five names read the sender, checkout file
 * name, link, personal message and recipients, and any other name falls back to the document
 * profile lookup. The return value reports whether the variable was handled.
 */
namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorRequestAccessTransformer : IWorkEmailTransformer, IfCoAuthorRequestAccessTransformer
    {
        public static System.Func<IfCoAuthorRequestAccessTransformer> CreateInstance { get; set; } = () => new CoAuthorRequestAccessTransformer();

        public CoAuthorRequestAccessTransformer() : base() 
        { 
        }

        public string PersonalMessage
        {
            get; set;
        }

        protected override bool TransformVariable(string input, ref string output, ref int maxLen)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod(), () => input);

            var ret = true;

            // Input is lowercased, so IMProfileSender matches too. The four direct cases keep ret
            // true even when their value is null.
            switch (input.ToLowerInvariant())
            {
                case "improfilesender":
                    output = this.SenderName;
                    break;
                case "improfilefilename":
                    output = this.DocumentObject.CoAuthorCheckoutFileName;
                    break;
                case "improfileiwllink":
                    output = this.IWLLink;
                    break;
                case "improfilemessage":
                    output = this.PersonalMessage;
                    break;
                case "improfilerecipients":
                    ret = TransformRecepients(ref output);
                    break;
                default:
                    ret = TransformDocumentProfile(this.DocumentObject, input, ref output);
                    break;
            }

            IWorkLogger.Debug("output = {0}", output);

            IWorkLogger.CallReturn(ret);
            return ret;
        }
    }
}
