/*
 * Shows a filing progress window anchored to the lower-right corner of a parent window, updates
 * its text with index and count progress, and tears it down on close. Show creates the underlying
 * form only on its first call, and later calls just change the icon and caption.
 * UpdateProgressDialog and IsClosed tolerate a missing form. Close and Dispose share one path that
 * sets the completed caption and image, closes and disposes the form, and marks the object
 * disposed so later closes do nothing.
 */
using daldaTia.IWInterfaces;
using daldaTia.Common.Properties;
using dalveMex;
using System;
using System.Drawing;
using RECT = daldaTia.Utilities.NativeMethods.RECT;

namespace seldeRel
{
    public class ProgressDialog : IProgressDialog, IDisposable
    {
        /// <summary>
        /// Gap in pixels kept between the form and both the right and bottom edges of the parent.
        /// </summary>
        private const int PROGRESSDLG_BOTTOM_OFFSET = 20;
        private IfiwFilingProgress m_oProgressDialog;
        private bool bDisposed;
        private ProgressDialog()
        {
        }

        public static ProgressDialog GetInstance()
        {
            return new ProgressDialog();
        }

        public ProgressDialog Show(IntPtr parentWindow, string sCaption, FilingProgress_Images nIconIndex)
        {
            RECT r = new RECT();
            // The parent's screen rectangle supplies the corner the form is placed against.
            UnManagedMethods.GetWindowRect(parentWindow, ref r);
            if (m_oProgressDialog == null)
            {
                m_oProgressDialog = iwFilingProgress.CreateInstance();
                m_oProgressDialog.Initialize(new Point(r.Right, r.Bottom));
                m_oProgressDialog.ShowControl();
                // The form is shown before its size is read. Example: parent right 1000, bottom
                // 800 and a 300x100 form give location (680, 680).
                m_oProgressDialog.SetLocation(new Point(r.Right - (m_oProgressDialog.FormWidth + PROGRESSDLG_BOTTOM_OFFSET), r.Bottom - (m_oProgressDialog.FormHeight + PROGRESSDLG_BOTTOM_OFFSET)));
            }
            m_oProgressDialog.SetFormImage((int)nIconIndex);
            m_oProgressDialog.Caption = sCaption;
            return this;
        }
        public void UpdateProgressDialog(int nIndex, int nCount)
        {
            // The message is built even when no form exists; the update is then skipped.
            string sMessage = string.Format(LocalizableResources.txtFilingProgressInfo, nIndex, nCount);
            m_oProgressDialog?.UpdateProgress(sMessage);
        }
        /// <summary>
        /// Reports true when no form exists, including before Show and after Close.
        /// </summary>
        public bool IsClosed => m_oProgressDialog?.IsClosed ?? true;

        private void CloseProgressDialog()
        {

            if (m_oProgressDialog != null)
            {
                m_oProgressDialog.Caption = LocalizableResources.txtFilingCompleted;
                m_oProgressDialog.SetFormImage((int)FilingProgress_Images.FI_COMPLETE);
                m_oProgressDialog.CloseForm();
                m_oProgressDialog.DisposeForm();
                // Clearing the field lets IsClosed report true and makes repeated calls skip this
                // block.
                m_oProgressDialog = null;
            }           
        }
        
        public void Close()
        {
            // After this the object is marked disposed, so a later Dispose does nothing.
            Dispose(true);
        }
       
        #region Dispose Logic       
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool bDisposing)
        {
            if (!bDisposed && bDisposing)
            {
                try
                {
                    // Errors while closing the form are swallowed, and the object is still marked
                    // disposed.
                    CloseProgressDialog();
                }
                catch { }
                bDisposed = true;
            }           
        }
        #endregion
    }
}
