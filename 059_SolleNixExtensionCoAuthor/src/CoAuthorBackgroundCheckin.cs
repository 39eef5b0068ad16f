/*
 * Runs one shared background check-in dialog for co-authored documents. Checkin and DeleteOnline
 * both go through QueueOrShow. The first request creates the dialog, adds its document and shows
 * it modally on a pool thread, and any request made while the dialog is open is only added to it.
 * The static _form and _active fields, guarded by _sync, hold that dialog and whether it is open;
 * they are cleared when it closes, so the next request opens a new one.
 */
using System;
using System.Threading.Tasks;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorBackgroundCheckin
    {
        protected CoAuthorBackgroundCheckin ()
        {            
        }

        private static IfCoAuthorBackgroundCheckinForm _form = null;
        private static bool _active = false;
        private static readonly object _sync = new object ();
        protected static IfCoAuthorBackgroundCheckinForm GetForm ()
        {
            return _form;
        }
        protected static void SetForm (IfCoAuthorBackgroundCheckinForm value)
        {
            _form = value;
        }
        protected static bool GetActive ()
        {
            return _active;
        }
        protected static void SetActive (bool value)
        {
            _active = value;
        }

        /// <summary>
        /// The flag picks the operation: true queues a check-in that makes a new version, false one
        /// that does not.
        /// </summary>
        public static Func<IfOneDriveDocument, bool, Task> Checkin { get; set; } = 
            (IfOneDriveDocument odDoc, bool newVersion) =>
                QueueOrShow(odDoc, newVersion ? CoAuthorBackgroundOperation.NewVersion : CoAuthorBackgroundOperation.NoNewVersion);

        public static Func<IfOneDriveDocument, Task> DeleteOnline { get; set; } = 
            (IfOneDriveDocument odDoc) => QueueOrShow(odDoc, CoAuthorBackgroundOperation.DeleteOnline);

        private static async Task QueueOrShow (IfOneDriveDocument odDoc, CoAuthorBackgroundOperation operation)
        {
            IfCoAuthorBackgroundCheckinForm form;
            lock (_sync) {
                // A request joining an open dialog returns at once, so its task is already
                // complete and does not wait for the dialog to close.
                if (_active) {
                    _form.AddDocument(odDoc, operation);
                    return;
                }

                _active = true;
                _form = CoAuthorBackgroundCheckinForm.CreateInstance ();
                _form.AddDocument (odDoc, operation);
                form = _form;
            }
            // The form is shown modally on a pool thread; the returned task
            // completes only when the dialog closes.
            await Task.Run (() => {
                form.ShowDialog();
                // Reset under the same lock that guards the active check, so the next request
                // starts a fresh dialog.
                lock (_sync) {
                    _active = false;
                    _form = null;
                }
            });
        }
    }
}
