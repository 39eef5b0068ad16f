using System;
using System.Linq;
using System.Windows.Forms;
using iwSecureSend;
using Xunit;

namespace Tests.P053
{
    /// <summary>
    /// The settings tab of the secure send panel on its own: user edits with nobody listening,
    /// and the property setters against the picker's range.
    /// </summary>
    public class LocalizableSecureAttachmentSettingsControlTests
    {
        static T Part<T>(Control control, string name) where T : Control
        {
            return (T)control.Controls.Find(name, true).Single();
        }

        [Fact]
        public void UserEdits_WithNoSubscriber_DoNotThrow()
        {
            var settings = new LocalizableSecureAttachmentSettingsControl();
            Part<DateTimePicker>(settings, "dateTimePickerExpires").Value = DateTime.Today.AddDays(4);
            Part<CheckBox>(settings, "chkAccessRestricted").Checked = true;
            Assert.Equal(DateTime.Today.AddDays(4), settings.ExpirationDate);
            Assert.False(settings.AllowSharingSetting);
        }

        [Fact]
        public void SettingMaxShareExpiryTime_RaisesNoExpirationEvent()
        {
            var settings = new LocalizableSecureAttachmentSettingsControl();
            int raised = 0;
            settings.ExpirationDateChanged += sender => raised++;
            settings.MaxShareExpiryTime = 2L * 24 * 3600 * 1000;
            Assert.Equal(DateTime.Today.AddDays(2), settings.ExpirationDate);
            Assert.Equal(0, raised);
        }

        [Fact]
        public void ExpirationDate_PastTheMaximum_IsClampedToIt()
        {
            var settings = new LocalizableSecureAttachmentSettingsControl();
            settings.MaxShareExpiryTime = 2L * 24 * 3600 * 1000;
            settings.ExpirationDate = DateTime.Today.AddDays(7);
            Assert.Equal(DateTime.Today.AddDays(2), settings.ExpirationDate);
        }
    }
}
