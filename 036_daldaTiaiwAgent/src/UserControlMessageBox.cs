using System;
using System.Windows.Forms;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// A prompt in the status list: the text, an OK button and a Cancel link (Yes/No or
    /// Retry/Cancel captions where the prompt asks for them).
    /// </summary>
    public class UserControlMessageBox : LocalizableUserControlMessageBox, IViewUserControlMessageBox
    {
        public event EventHandler ButtonOKClicked;
        public event EventHandler ButtonCancelClicked;

        public UserControlMessageBox()
        {
            buttonOK.Text = LocalizableResources.IDS_OK;
            labelCancel.Text = LocalizableResources.IDS_CANCEL;
            labelCancel.Cursor = Cursors.Hand;
            buttonOK.Click += (s, e) => ButtonOKClicked?.Invoke(this, e);
            labelCancel.Click += (s, e) => ButtonCancelClicked?.Invoke(this, e);
            Load += (s, e) => pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Attention);
        }

        public object Object => this;

        public void SetMessage(string s)
        {
            labelText.Text = s;
        }

        public void ShowYesNoButtons()
        {
            buttonOK.Text = LocalizableResources.IDS_YES;
            labelCancel.Text = LocalizableResources.IDS_NO;
        }

        public void ShowRetryCancelButtons()
        {
            buttonOK.Text = LocalizableResources.IDS_RETRY;
            labelCancel.Text = LocalizableResources.IDS_CANCEL;
        }

        /// <summary>
        /// A prompt with the OK button alone.
        /// </summary>
        public void HideCancel()
        {
            labelCancel.Visible = false;
        }
    }
}
