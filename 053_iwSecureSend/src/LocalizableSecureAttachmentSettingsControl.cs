/*
 * A settings pane with an expiration date picker, a restricted-access checkbox and an optional
 * watermark checkbox. Public properties change these controls in code with the matching outgoing
 * event switched off, so ExpirationDateChanged and AllowSharingCheckedChanged are raised for user
 * edits but not for property assignments. Every picker change asks NeedDaysString subscribers for
 * the text of the days label. MaxShareExpiryTime caps the picker at MinDate plus that many
 * milliseconds.
 */
using System;
using System.Windows.Forms;

namespace iwSecureSend
{
    public partial class LocalizableSecureAttachmentSettingsControl : UserControl
    {
        public event ExpirationDateChangedEvent ExpirationDateChanged;
        public event AllowSharingCheckedChangedEvent AllowSharingCheckedChanged;
        public event NeedDaysStringEvent NeedDaysString;


        /// <summary>
        /// When true, the matching event is passed on to subscribers. Setters set it to false
        /// around their own changes and back to true afterwards.
        /// </summary>
        bool enableExpirationDateChanged = true;
        bool enableAllowSharingCheckedChanged = true;

        private long m_iMaxShareExpiryTime;


        public LocalizableSecureAttachmentSettingsControl() : base()
        {
            daldaTia.Utilities.FormUtils.InitializeComponent(Properties.Resources.Culture, () => InitializeComponent());
            labelExpiresOn.ForeColor = ColorConstants.PrimaryText;
            labelRecipients.ForeColor = ColorConstants.PrimaryText;
            chkAccessRestricted.ForeColor = ColorConstants.PrimaryText;

            // Dates before today cannot be picked, and MaxShareExpiryTime is measured from this
            // minimum.
            dateTimePickerExpires.MinDate = DateTime.Today;
            // The watermark option is hidden, and therefore unchecked, until a caller allows it.
            this.AllowAddWatermark = false;
        }

        public string ExpiresSettingString { get; set; }

        public DateTime ExpirationDate
        {
            get
            {
                return this.dateTimePickerExpires.Value;
            }
            set
            {
                // Only ExpirationDateChanged is suppressed. The picker's ValueChanged handler
                // still runs, so the days label is refreshed for a date set in code.
                this.DisableExpirationDateChanged();
                // Values before MinDate or after MaxDate are clamped rather than passed on, since
                // the picker throws for a value outside its range.
                if (value < this.dateTimePickerExpires.MinDate)
                {
                    this.dateTimePickerExpires.Value = this.dateTimePickerExpires.MinDate;
                }
                else if (value > this.dateTimePickerExpires.MaxDate)
                {
                    this.dateTimePickerExpires.Value = this.dateTimePickerExpires.MaxDate;
                }
                else
                {
                    this.dateTimePickerExpires.Value = value;
                }
                this.EnableExpirationDateChanged();
            }
        }

        public bool AllowSharingSetting
        {
            get
            {
                // The checkbox means restricted access, so sharing is allowed exactly when it is
                // unchecked.
                return !chkAccessRestricted.Checked;
            }
            set
            {
                this.DisableAllowSharingCheckedChanged();
                chkAccessRestricted.Checked = !value;
                this.EnableAllowSharingCheckedChanged();
            }
        }

        public bool AddWatermark
        {
            get
            {
                return this.checkBoxAddWatermark.Checked;
            }
        }

        public bool AllowAddWatermark
        {
            get
            {
                return this.checkBoxAddWatermark.Visible;
            }
            set
            {
                this.checkBoxAddWatermark.Visible = value;
                // Hiding the option also clears it, so AddWatermark never reports true while the
                // checkbox is invisible.
                if (!this.checkBoxAddWatermark.Visible)
                {
                    this.checkBoxAddWatermark.Checked = false;
                }
            }
        }

        public long MaxShareExpiryTime
        {
            get
            {
                return this.m_iMaxShareExpiryTime;
            }
            set
            {
                this.m_iMaxShareExpiryTime = value;
                // Zero or a negative value is stored but leaves the picker's range unchanged. For
                // example, 604800000 ms sets MaxDate to today plus seven days and moves the picker
                // to that date.
                if (this.m_iMaxShareExpiryTime > 0)
                {
                    this.DisableExpirationDateChanged();
                    this.dateTimePickerExpires.MaxDate = this.dateTimePickerExpires.MinDate.AddMilliseconds(this.m_iMaxShareExpiryTime);
                    // Moving to the new maximum refreshes the days label through ValueChanged, but
                    // no ExpirationDateChanged reaches subscribers.
                    this.dateTimePickerExpires.Value = this.dateTimePickerExpires.MaxDate;
                    this.EnableExpirationDateChanged();
                }
            }
        }

        void DisableExpirationDateChanged()
        {
            this.enableExpirationDateChanged = false;
        }

        void EnableExpirationDateChanged()
        {
            this.enableExpirationDateChanged = true;
        }

        void DisableAllowSharingCheckedChanged()
        {
            this.enableAllowSharingCheckedChanged = false;
        }

        void EnableAllowSharingCheckedChanged()
        {
            this.enableAllowSharingCheckedChanged = true;
        }

        void FireExpirationDateChanged()
        {
            if (this.enableExpirationDateChanged)
            {
                this.ExpirationDateChanged?.Invoke(this);
            }
        }

        private void  chkAllowSharing_CheckedChanged(object sender, EventArgs e)
        {
            if (this.enableAllowSharingCheckedChanged)
            {
                // Subscribers receive the checkbox as the sender, not this control.
                this.AllowSharingCheckedChanged?.Invoke(sender);
            }
        }

        private void dateTimePickerExpires_ValueChanged(object sender, EventArgs e)
        {
            string daysString = string.Empty;
            // The text starts empty. Without a subscriber, or if a subscriber leaves it unchanged,
            // the label is cleared.
            NeedDaysString?.Invoke(sender, dateTimePickerExpires.Value, ref daysString);
            labelDaysFromNow.Text = daysString;
            this.FireExpirationDateChanged();
        }
    }
}
