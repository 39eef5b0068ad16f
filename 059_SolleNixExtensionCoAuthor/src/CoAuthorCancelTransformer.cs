/*
 * Fills variables in co-authoring cancel email templates by extending IWorkEmailTransformer.
 * TransformVariable matches four names without regard to case and returns the sender, checkout
 * file name, IWL link or recipient list. Any other name goes to TransformDocumentProfile on
 * DocumentObject. CreateInstance can be replaced to supply another implementation.
 */
using System;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorCancelTransformer : IWorkEmailTransformer, IfCoAuthorCancelTransformer
    {
        // instance factory
        public static Func<IfCoAuthorCancelTransformer> CreateInstance { get; set; } =
            () => { return new CoAuthorCancelTransformer(); };

        public CoAuthorCancelTransformer()
        {
        }

        /// <summary>
        /// Example: "ImProfileSender" lowercases to a match. The result of TransformRecepients or
        /// TransformDocumentProfile becomes the return value, while maxLen is left unchanged.
        /// </summary>
        protected override bool TransformVariable(string input, ref string output, ref int maxLen)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod(), () => input);

            bool bSuccess = true;

            // these are simply mappings that exist in email template files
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
                case "improfilerecipients":
                    bSuccess = this.TransformRecepients(ref output);
                    break;
                default:
                    bSuccess = this.TransformDocumentProfile(this.DocumentObject, input, ref output);
                    break;
            }

            IWorkLogger.Debug("output = {0}", output);
            IWorkLogger.CallReturn(bSuccess);

            return bSuccess;
        }
    }
}
