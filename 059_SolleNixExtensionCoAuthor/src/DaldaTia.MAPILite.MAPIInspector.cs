/*
 * Builds a Simple MAPI message from a template file and hands it to MAPISendMail. The recipients
 * and attachments are packed into unmanaged arrays of MAPI descriptors. The subject and body come
 * from the template's <subject> and <body> sections, run through the transformer, which also
 * supplies the attachment paths. The whole routine sits in a settable static delegate, so callers
 * can swap in another implementation.
 */
using daldaTia.Utilities;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace SolleNix.Extension.CoAuthor
{
    public static class MapiInspector
    {
        public static Action<string, string[], IfIWorkEmailTransformer, bool> NewEmailByTemplate { get; set; } =
        (
            string templateFile,
            string[] emailToList,
            IfIWorkEmailTransformer transformer,
            bool reviewInEmailClient
        )
        =>
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => templateFile, () => emailToList, () => transformer);

            // This check comes before any unmanaged memory is allocated, because the transformer
            // is needed for both the text and the attachments.
            if (transformer == null)
            {
                throw new ArgumentNullException(nameof(transformer));
            }

            NativeMethods.MapiMessage message = new NativeMethods.MapiMessage();

            if ((emailToList != null) && emailToList.Any())
            {
                message.recipCount = emailToList.Length;

                Int32 sizeOfMapiDescriptor = IWorkMarshal.SizeOf(typeof(NativeMethods.MapiRecipDesc));

                // A single block holds all the descriptors back to back. One descriptor is reused
                // and only its name changes; each copy is written at the next offset. Three
                // addresses give three structs spaced by the descriptor size, all with the
                // recipient class To.
                IntPtr pRecipients = Marshal.AllocHGlobal(emailToList.Length * sizeOfMapiDescriptor);

                NativeMethods.MapiRecipDesc recipient = new NativeMethods.MapiRecipDesc();
                recipient.recipClass = (int)(NativeMethods.MapiRecipClass.To);

                Int64 recipPointer = (Int64)(pRecipients);

                foreach (String e in emailToList)
                {
                    recipient.name = e;
                    // The false argument is used because the block comes fresh from AllocHGlobal
                    // and holds no earlier structure whose fields would need releasing.
                    Marshal.StructureToPtr(recipient, (IntPtr)(recipPointer), false);
                    recipPointer += sizeOfMapiDescriptor;
                }

                message.recips = pRecipients;
            }
            else
            {
                message.recipCount = 0;
                message.recips = IntPtr.Zero;
            }

            string subject = String.Empty;
            string noteText = String.Empty;

            try
            {
                if (IWorkFile.Exists(templateFile))
                {
                    string content = IWorkFile.ReadAllText(templateFile);

                    // SUBJECT
                    Match m = Regex.Match(content, @"(?smi)<subject>(.*)</subject>");

                    // The s option lets . span line breaks, and the match is greedy, so with two
                    // </subject> tags the text runs to the last one; the tags match in any case.
                    // The subject loses leading and trailing CR/LF characters and the body only
                    // its leading ones. A missing file or section leaves the text empty.
                    string t = (m.Success && (m.Groups.Count == 2)) ? m.Groups[1].Value.Trim('\r', '\n') : string.Empty;
                    subject = transformer.Transform(t);

                    // BODY
                    m = Regex.Match(content, @"(?smi)<body>(.*)</body>");

                    t = (m.Success && (m.Groups.Count == 2)) ? m.Groups[1].Value.TrimStart('\r', '\n') : string.Empty;
                    noteText = transformer.Transform(t);
                }

                message.subject = subject;
                message.noteText = noteText;
            }
            catch (Exception ex)
            {
                // An error while reading or transforming the template is only logged, and the mail
                // is still passed to MAPISendMail.
                IWorkLogger.Error(ex);
            }

            List<string> attList = new List<string>();

            if ((transformer.Attachments != null) && transformer.Attachments.Any())
            {
                foreach (string e in transformer.Attachments)
                {
                    // Paths that do not exist are dropped without notice, and fileCount is taken
                    // from the filtered list.
                    if (IWorkFile.Exists(e))
                    {
                        attList.Add(e);
                    }
                }
            }

            message.fileCount = attList.Count;

            if (attList.Any())
            {
                Int32 sizeOfMapiFileDescriptor = IWorkMarshal.SizeOf(typeof(NativeMethods.MapiFileDesc));

                IntPtr pAttachments = Marshal.AllocHGlobal(attList.Count * sizeOfMapiFileDescriptor);

                NativeMethods.MapiFileDesc attachment = new NativeMethods.MapiFileDesc();
                // -1 is the Simple MAPI value meaning the attachment is not placed at a position
                // in the body text. The name field gets the bare file name and the path field the
                // full path.
                attachment.position = -1;

                Int64 attPointer = (Int64)(pAttachments);

                foreach (string e in attList)
                {
                    attachment.name = Path.GetFileName(e);
                    attachment.path = e;

                    Marshal.StructureToPtr(attachment, (IntPtr)(attPointer), false);
                    attPointer += sizeOfMapiFileDescriptor;
                }

                message.files = pAttachments;
            }
            else
            {
                message.files = IntPtr.Zero;
            }

            // The logon UI is always allowed. reviewInEmailClient chooses a modal compose dialog;
            // otherwise a modeless one is used.
            Int32 flags = (int)(NativeMethods.MapiSendMailFlags.MapiLogonUi);

            if (reviewInEmailClient)
            {
                flags |= (int)(NativeMethods.MapiSendMailFlags.MapiDialog);
            }
            else
            {
                flags |= (int)(NativeMethods.MapiSendMailFlags.MapiDialogModeless);
            }

            // Zero session and window handles are passed. The result code is only logged, not
            // checked or turned into an exception.
            Int32 result = IWorkNativeMethods.MAPISendMail(new IntPtr(0),
                                                           new IntPtr(0),
                                                           message,
                                                           flags,
                                                           0);

            IWorkLogger.Debug("MAPISendMail result: {0}", result);
            IWorkLogger.CallReturn(null);
        };
    }
}
