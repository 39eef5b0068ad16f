/*
 * Fills in the placeholder tokens of a co-author finish email. Each token name is matched
 * case-insensitively to a value from the sender, the link fields, the recipients or one of three
 * document objects. Any token without a fixed case is resolved against the new document's profile.
 * Callers must set the new and original document properties before transforming, since some tokens
 * and the default branch read them. Logging wraps each call, recording the input, the resolved
 * output and the result.
 */
using daldaTia.Utilities;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorFinishTransformer : IWorkEmailTransformer, IfCoAuthorFinishTransformer
    {
        public CoAuthorFinishTransformer() { }


        /// <summary>
        /// Read by the new-file-name token and by the default branch, so it must be set before
        /// either can run; if it is null, those paths throw a NullReferenceException.
        /// </summary>
        public IfIWorkDocument NewDocumentOjbect { get; set; }
        public IfIWorkDocument OriginalDocumentObject { get; set; }

        #region Transform a source value into a destinatation value.
        protected override bool TransformVariable(string input, ref string output, ref int maxLen)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => input);

            bool ret = true;
            // Lowercasing the input makes matching case-insensitive, so "ImProfileSender" and
            // "IMPROFILESENDER" both reach the first case.
            switch (input.ToLowerInvariant())
            {
                case "improfilesender":
                    output = this.SenderName;
                    break;
                case "improfilefilename":
                    output = this.DocumentObject.CoAuthorCheckoutFileName;
                    break;
                case "improfilestartversion":
                    output = this.DocumentObject.Version.ToString();
                    break;
                case "improfileiwllink":
                    output = this.IWLLink;
                    break;
                case "improfilenewfilename":
                    output = NewDocumentOjbect.CoAuthorCheckoutFileName;
                    break;
                case "improfileniwllink":
                    output = NewDocIwl;
                    break;
                case "improfileoriginalfilename":
                    output = OriginalDocumentObject.CoAuthorCheckoutFileName;
                    break;
                case "improfilerecipients":
                    // Only this branch and the default one can make the method return false; every
                    // fixed token leaves the result true.
                    ret = this.TransformRecepients(ref output);
                    break;

                default:
                    // Unmatched tokens are looked up in the new document's profile, not in
                    // DocumentObject.
                    ret = this.TransformDocumentProfile(NewDocumentOjbect, input, ref output);
                    break;
            }
            IWorkLogger.Debug("output = {0}", output);

            IWorkLogger.CallReturn(ret);
            return ret;
        }
        #endregion


        #region Create our instance of the IfCoAuthorFinishTransformer object.
        /// <summary>
        /// Create an instance of the IfCoAuthorFinishTransformer.
        /// </summary>
        public static Func<IfCoAuthorFinishTransformer> CreateInstance { get; set; } = new Func<IfCoAuthorFinishTransformer>(() => new CoAuthorFinishTransformer());
        #endregion

    }
}
