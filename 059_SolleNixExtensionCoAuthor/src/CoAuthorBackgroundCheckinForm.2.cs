/*
 * Lists documents queued for a background operation and, when asked to show progress for a
 * process, walks that list for the document whose file name matches the process window title. It
 * hands that document to m_upload_checkin and updates a progress bar and status label as it goes.
 * AddDocument fills the list view, and DisplayCheckinProgress runs the walk and then shows a
 * closing notice. A second form is created with this one. It is closed and disposed when this form
 * closes, unless a processed match has already set the flag that skips that step.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;


namespace SolleNix.Extension.CoAuthor
{
    // its enum and interface stand in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorBackgroundCheckinForm : Form, IfCoAuthorBackgroundCheckinForm
    {
        /////////////////////////////////////////////////////////////////
        // CoAuthorTemporaryCheckinForm
        Worksite.CoAuthorTemporaryCheckinForm m_coauthorShareUxForm = null; 
        

        /// <summary>
        /// Set after OnClosed has closed and disposed the second form, and also when
        /// DisplayProgress processes a matching document; while true, OnClosed leaves the second
        /// form alone.
        /// </summary>
        Boolean mouseMoveHandlerKilled = false;



        /// <summary>
        /// Exposes the form itself through the interface, so callers can reach Form members through
        /// it.
        /// </summary>
        public System.Windows.Forms.Form Object { get { return this; } }
        public CoAuthorBackgroundCheckinForm()
        {
            InitializeComponent();
            /////////////////////////////////////////////////////////////////
            // CoAuthorTemporaryCheckinForm
            m_coauthorShareUxForm = new Worksite.CoAuthorTemporaryCheckinForm();

        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The flag is set after Close and Dispose, so this block runs at most once.
            if (m_coauthorShareUxForm != null && !mouseMoveHandlerKilled)
            {
                m_coauthorShareUxForm.Close();
                m_coauthorShareUxForm.Dispose();
                mouseMoveHandlerKilled = true;
            }
        }

        public void AddDocument(IfOneDriveDocument odDoc, CoAuthorBackgroundOperation op)
        {
            try
            {

            // An exception while building or adding the item is caught, its message is read into a
            // local, and the document is left out of the list.
            CoAuthorBackgroundCheckinForm.CoAuthorBackgroundListItem item = new CoAuthorBackgroundCheckinForm.CoAuthorBackgroundListItem(odDoc, op);
            m_documentListView.Items.Add(item);
            }
            catch(Exception ex)
            {
                string message = ex.Message;
            }

        }

        /// <summary>
        /// Returns the number of listed documents, not the number processed: with 5 listed and the
        /// third matching, the third is processed, the walk stops, and 5 is still returned.
        /// </summary>
        int DisplayProgress(IfIWorkProcess process)
        {
            m_actionProgressBar.Visible = true;
            m_actionProgressBar.Refresh();
            m_buttonCancel.Visible = false;
            m_buttonCancel.Refresh();

            // nD counts items visited and feeds the "n/total" part of the label; nL counts
            // attempts and drives the first-item and progress-bar steps.
            int nD = 0;
            Int64 nL = 0;
            var parentOfProcLabel = m_actionProgressBar.Parent;
            // Layout of the bar's container stays suspended for the whole walk and resumes after
            // it, so reparenting the label does not relayout each time.
            parentOfProcLabel.SuspendLayout();
            foreach (CoAuthorBackgroundListItem item in m_documentListView.Items)
            {
                nD++;
                try
                {
                    nL++;
                    // On the first item the label is attached to the bar's container; items 2
                    // through 14 each pump pending messages and advance the bar by 10, and from
                    // the 15th item on the bar is left unchanged.
                    if (nL == 1)
                    {
                        m_checkinProcessLabel.Parent = parentOfProcLabel;
                        parentOfProcLabel.Refresh();
                    }
                    else if (nL < 15)
                    {
                        Application.DoEvents();
                        m_actionProgressBar.Increment(10);  // Makes progress bar visible
                        m_actionProgressBar.Refresh();
                    }


                    // Matching is on file name only, ignoring case: a title of C:\Docs\Report.docx
                    // matches an item whose text is report.docx.
                    if (item.Text.Equals(System.IO.Path.GetFileName(process.MainWindowTitle), StringComparison.OrdinalIgnoreCase))
                    {
                        // The status reads, for example, "Processing C:\Docs\Report.docx, 2/5 ...
                        // " while the document is handed on.
                        m_checkinProcessLabel.Text = "Processing " + process.MainWindowTitle + ", " + nD.ToString() + "/" + m_documentListView.Items.Count.ToString() + " ... ";
                        m_checkinProcessLabel.Refresh();
                        m_upload_checkin(item.OneDriveDocument);
                        m_checkinProcessLabel.Text = "";
                        parentOfProcLabel.Refresh();
                        mouseMoveHandlerKilled = true;
                        // The walk stops at the first match, so a later item with the same name is
                        // never processed.
                        break;
                    }
                    else
                    {
                        // When the first item does not match, the label is hidden and detached
                        // from the container and stays detached for the rest of the walk.
                        if (nL == 1)
                        {
                            m_checkinProcessLabel.Visible = false;
                            m_checkinProcessLabel.Refresh();
                            parentOfProcLabel.Controls.Remove(m_checkinProcessLabel);
                            m_checkinProcessLabel.Parent = null;

                        }
                    }

                }
                catch (Exception e)
                {
                    string message = e.Message;
                }

            }

            parentOfProcLabel.ResumeLayout();
            return m_documentListView.Items.Count;
        }

        public int DisplayCheckinProgress(IfIWorkProcess process)
        {
            // The list walk runs first; the closing notice is then pumped to the screen and the UI
            // thread sleeps 300 ms before the count is returned.
            var dwReturn = DisplayProgress(process);
            m_checkinProcessLabel.Text = "Closing... please wait.      ";
            m_checkinProcessLabel.Refresh();
            Application.DoEvents();
            Thread.Sleep(300);
            return dwReturn;
        }


        #region Private methods


        #endregion

        #region Events


        #endregion

        #region FormEvents



        #endregion
    }



}
