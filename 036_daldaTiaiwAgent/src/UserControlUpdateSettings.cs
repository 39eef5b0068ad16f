/*
 * Shows the auto-update settings: a channel drop-down, an auto-download check box with a partly
 * bold explanatory message, and a back image that acts as a close button. SetUpdateChannels fills
 * or hides these controls from the server's WUpdateChannels, while user edits flow out as
 * UpdateChannelSelectionChanged and AutodownloadOptionChanged events. A selected channel is
 * compared with PrevSelectedChannel, so an event fires only for an actual change. The drop-down's
 * open or closed state decides whether a selection change is checked immediately or when the list
 * closes.
 */
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]
    public class UserControlUpdateSettings : LocalizableUserControlUpdateSettings
    {
        private bool disposedValue = false;

        /// <summary>
        /// Holds the last channel seen by CheckSelectedChannel; it starts empty, which makes the
        /// first recorded selection silent.
        /// </summary>
        private string PrevSelectedChannel { get; set; }

        /// <summary>
        /// True while the drop-down list is open, so arrowing through items does not raise a
        /// channel change until the list closes.
        /// </summary>
        private bool ChannelsListVisible { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public UserControlUpdateSettings()
        {
            SetUpControlsLocalizeText();
            RegisterEventHandlers();
            PrevSelectedChannel = string.Empty;
        }

        public event EventHandler ButtonCloseClicked = null;
        public event DisplayedOptionChangedEventHandler AutodownloadOptionChanged;
        public event DisplayedOptionChangedEventHandler UpdateChannelSelectionChanged;

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
            base.Dispose(disposing);
        }

        private void RegisterEventHandlers()
        {
            Load += UserControl_Load;
            comboBoxChannels.SelectedIndexChanged += ComboBoxChannels_SelectedIndexChanged;
            comboBoxChannels.DropDown += ComboBoxChannels_DropDown;
            comboBoxChannels.DropDownClosed += ComboBoxChannels_DropDownClosed;
            pictureBoxBack.Click += PictureBoxBack_Click;
            checkBoxAutodownload.CheckedChanged += CheckBoxAutodownload_CheckedChanged;
        }

        private void ComboBoxChannels_DropDownClosed(object sender, EventArgs e)
        {
            ChannelsListVisible = false;
            // The selection is checked once when the list closes, covering mouse choices that
            // SelectedIndexChanged skipped while the list was open.
            CheckSelectedChannel(comboBoxChannels.SelectedItem.ToString());
        }

        private void ComboBoxChannels_DropDown(object sender, EventArgs e)
        {
            ChannelsListVisible = true;
        }

        private void ComboBoxChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!ChannelsListVisible)
            {
                // Check for selected channel when selection made with keypress
                CheckSelectedChannel(comboBoxChannels.SelectedItem.ToString());
            }
        }

        private void CheckSelectedChannel(string selectedChannel)
        {
            if (selectedChannel != PrevSelectedChannel)
            {
                // With an empty previous value the selection is only recorded, so the first
                // selection raises no event; later differing selections report the combo box's
                // current item.
                if (!string.IsNullOrEmpty(PrevSelectedChannel))
                {
                    UpdateChannelSelectionChanged?.Invoke(this, new DisplayedOptionChangedEventArgs
                    {
                        OptionType = EDisplayedOption.SelectedUpdateChannel,
                        OptionValue = comboBoxChannels.SelectedItem.ToString()
                    });
                }

                PrevSelectedChannel = selectedChannel;
            }
        }

        private void CheckBoxAutodownload_CheckedChanged(object sender, EventArgs e)
        {
            // The change is reported only while this control is visible; the message below is
            // refreshed either way.
            if (Visible)
            {
                AutodownloadOptionChanged?.Invoke(sender, new DisplayedOptionChangedEventArgs
                {
                    OptionType = EDisplayedOption.AutoDownloadUpdate,
                    OptionValue = checkBoxAutodownload.Checked
                });
            }

            // Checked selects the first message resource, which is shown as plain text; unchecked
            // selects the second, which may carry bold markers.
            SetAutoDownloadMessage(checkBoxAutodownload.Checked, checkBoxAutodownload.Checked ?
                        LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE :
                        LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE2
            );

            labelVersion.Text = LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELVERSION ?? string.Empty;
        }

        private void PictureBoxBack_Click(object sender, EventArgs e)
        {
            ButtonCloseClicked?.Invoke(sender, e);
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            SetImages();

            // With no channels loaded yet, the version label, check box and drop-down stay hidden
            // until SetUpdateChannels supplies some.
            if (comboBoxChannels.Items.Count == 0)
            {
                labelVersion.Visible = false;
                checkBoxAutodownload.Visible = false;
                comboBoxChannels.Visible = false;
            }
        }

        private void SetImages()
        {
            pictureBoxBack.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Goback);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter or Space on the focused back image acts like clicking it, and returning true
            // consumes the key. Here the event's sender is this control and its argument is a
            // KeyEventArgs, unlike the click path.
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                if (pictureBoxBack.Focused)
                {
                    ButtonCloseClicked?.Invoke(this, new KeyEventArgs(keyData));
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public void SetUpdateChannels(WUpdateChannels channels)
        {
            // If desired query has no results, show outdated UI
            if (channels?.Channels == null || !channels.Channels.Any())
            {
                labelVersion.Visible = false;
                checkBoxAutodownload.Visible = false;
                comboBoxChannels.Items.Clear();
                comboBoxChannels.Visible = false;
            }
            else
            {
                labelVersion.Visible = true;
                comboBoxChannels.Visible = true;
                checkBoxAutodownload.Visible = true;

                // Assigning only on a difference avoids a CheckedChanged event, and with it an
                // AutodownloadOptionChanged event, when nothing changed.
                if (checkBoxAutodownload.Checked != channels.AutoDownload)
                {
                    checkBoxAutodownload.Checked = channels.AutoDownload;
                }
                // The drop-down is disabled when either the server data or the
                // ChannelSelectionEnabled option forbids choosing a channel.
                if (channels.DisableChannelSelection || !WOptionsSettings.AutoUpdate.ChannelSelectionEnabled)
                {
                    comboBoxChannels.Enabled = false;
                }

                // When the counts match, each new description must equal some existing item
                // exactly, including case. If all do and the current selection matches the
                // selected channel ignoring case, the list is left untouched; for example, the
                // same three channels with the same selection return here without rebuilding.
                if (channels.Channels.Length == comboBoxChannels.Items.Count)
                {
                    // Need to check if the content of the channels are same
                    bool newChannelsFound = false;
                    foreach (WUpdateChannel channel in channels.Channels)
                    {
                        bool channelFound = false;
                        foreach (var item in comboBoxChannels.Items)
                        {
                            if (string.Compare(item.ToString(), channel.Description) == 0)
                            {
                                channelFound = true;
                                break;
                            }
                        }
                        if (!channelFound)
                        {
                            newChannelsFound = true;
                            break;
                        }
                    }
                    if (!newChannelsFound && string.Compare(comboBoxChannels.Items[comboBoxChannels.SelectedIndex].ToString(), channels.SelectedChannel.Description, true) == 0)
                    {
                        //No change in available update channels or selected channel so return
                        return;
                    }
                }

                // Need to create/update available channel list
                comboBoxChannels.Items.Clear();
                foreach (WUpdateChannel ch in channels.Channels)
                {
                    comboBoxChannels.Items.Add(ch.Description);
                }
                WUpdateChannel selectedChannel = channels.SelectedChannel;
                int indx = 0;
                // Finds the selected channel by case-insensitive description; if none matches,
                // index 0 stays selected.
                for (int i = 0; i < comboBoxChannels.Items.Count; i++)
                {
                    if (string.Compare(comboBoxChannels.Items[i].ToString(), selectedChannel.Description, true) == 0)
                    {
                        indx = i;
                        break;
                    }
                }
                // Setting the index raises SelectedIndexChanged, which records the channel through
                // CheckSelectedChannel while the list is closed.
                comboBoxChannels.SelectedIndex = indx;
            }
        }

        private void SetUpControlsLocalizeText()
        {
            labelTitle.Text = LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELTITLE ?? string.Empty;
            labelAutomaticallyDownloadInstall.Text = LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELAUTOMATICALLYDOWNLOADINSTALL ?? string.Empty;
            // Uses the check box's initial state to pick the message, as CheckedChanged does
            // later.
            SetAutoDownloadMessage(checkBoxAutodownload.Checked, checkBoxAutodownload.Checked ?
                        LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE :
                        LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE2
            );
            labelVersion.Text = LocalizableResources.IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELVERSION ?? string.Empty;
        }

        private void SetAutoDownloadMessage(bool autoDownLoadChecked, string message)
        {
            string richEditString = "";
            try
            {
                if (autoDownLoadChecked)
                {
                    richEditString = message;

                    richTextBoxAutoDownloadMessage.Text = richEditString;
                }
                else
                {
                    // In the unchecked message, {1} and {2} mark the start and end of a bold span.
                    // For example, "Turn {1}on{2} now" becomes "Turn 1on2 now", giving indexBold1
                    // = 5. Removing the 1 gives "Turn on2 now", where 2 sits at index 7, so the
                    // length is 2. The final text "Turn on now" shows "on" in bold.
                    if (message.Contains("{1}") && message.Contains("{2}"))
                    {
                        int indexBold1 = -1;
                        int indexBold2 = -1;
                        richEditString = message.Replace("{1}", "1").Replace("{2}", "2");
                        indexBold1 = richEditString.IndexOf("1");
                        richEditString = richEditString.Replace("1", "");
                        indexBold2 = richEditString.IndexOf("2") - indexBold1;
                        richEditString = richEditString.Replace("2", "");

                        richTextBoxAutoDownloadMessage.Text = richEditString;
                        richTextBoxAutoDownloadMessage.SelectionStart = indexBold1;
                        richTextBoxAutoDownloadMessage.SelectionLength = indexBold2;
                        richTextBoxAutoDownloadMessage.SelectionFont = new System.Drawing.Font(richTextBoxAutoDownloadMessage.SelectionFont, System.Drawing.FontStyle.Bold);
                    }
                    else
                    {
                        // Without both markers, any lone marker is stripped and the text is shown
                        // without bold.
                        richEditString = message.Replace("{1}", "").Replace("{2}", "");
                        richTextBoxAutoDownloadMessage.Text = richEditString;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a null message in the unchecked case, leaves the box empty
                // instead of propagating.
                richTextBoxAutoDownloadMessage.Text = "";
            }
        }
    }
}
