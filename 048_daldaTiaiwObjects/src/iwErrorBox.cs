/*
 * Modal error dialog that shows a headline message with an optional, collapsible details pane. The
 * static Show overloads get an instance from the replaceable CreateInstance factory. They build
 * the details text from the exception and then call ShowForm. Message and Details are copied onto
 * the instance only when it is exactly iwErrorBox. The Load handler reads them to fill the
 * controls, hides the details panel and resizes the form to fit the message. The Details button
 * stores its open or closed state in its own text suffix, and both the click handler and the
 * accessibility object read that suffix.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;
using System.Drawing;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class iwErrorBox : Form, IfiwErrorBox, IfiwErrorBox2
    {
        /// <summary>
        /// Button that supplies an accessibility object reporting an expanded or collapsed state.
        /// </summary>
        private class ExpandableButton : Button
        {
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new ExpandableButtonAccessibleObject(this);
            }
        }

        private class ExpandableButtonAccessibleObject : ControlAccessibleObject
        {
            /// <summary>
            /// Subscribes to the owner's Click so that every click raises StateChange, prompting
            /// accessibility clients to read State again.
            /// </summary>
            public ExpandableButtonAccessibleObject(Control owner) : base(owner)
            {
                owner.Click += Owner_Click;
            }

            private void Owner_Click(object sender, EventArgs e)
            {
                this.NotifyClients(AccessibleEvents.StateChange);
            }

            public override string Name
            {
                // Falls back to the visible button text when no AccessibleName has been set.
                get => this.Owner.AccessibleName ?? this.Owner.Text;

                set
                {
                    this.Owner.AccessibleName = value;
                }
            }

            public override AccessibleStates State
            {
                // Reports Collapsed while the text ends with EXPAND (details hidden), Expanded
                // otherwise, and adds Focused when the button has focus.
                get => (this.Owner.Text.EndsWith(EXPAND) ? AccessibleStates.Collapsed : AccessibleStates.Expanded) | (this.Owner.Focused ? AccessibleStates.Focused : AccessibleStates.None);
            }
        }

        /// <summary>
        /// Read by the Load handler, so both properties must be set before the dialog is shown.
        /// </summary>
        protected string Message { get; set; }
        protected string Details { get; set; }
        /// <summary>
        /// Replaceable factory: the default tries the plugin loader first and falls back to a new
        /// iwErrorBox when nothing loads.
        /// </summary>
        public static Func<IfiwErrorBox> CreateInstance { get; set; } = () =>
        {
            var ew = WUIPluginLoader.Load<IfiwErrorBox>();
            if (ew == null)
            {
                ew = new iwErrorBox();
            }
            return ew;
        };

        /// <summary>
        /// Same pattern for IfiwErrorBox2; none of the static Show methods here use it.
        /// </summary>
        public static Func<IfiwErrorBox2> CreateInstance2 { get; set; } = () =>
        {
            var ew = WUIPluginLoader.Load<IfiwErrorBox2>();
            if (ew == null)
            {
                ew = new iwErrorBox();
            }
            return ew;
        };

        /// <summary>
        /// The exact type comparison means subclasses do not receive Message or Details here. With
        /// uiVisible false, an instance is still created but nothing is shown.
        /// </summary>
        public static void Show(string message, string details, bool uiVisible = true)
        {
            var ew = CreateInstance();
            if (ew.GetType() == typeof(iwErrorBox))
            {
                (ew as iwErrorBox).Message = message;
                (ew as iwErrorBox).Details = details;
            }
            if (uiVisible)
            {
                ew.ShowForm(message, details);
            }
        }

        public static void Show(Exception e, string source = null, string additionalDetails = null, bool uiVisible = true)
        {
            Show(e.Message, e, source, additionalDetails, uiVisible);
        }

        /// <summary>
        /// Example: source "Import" and an IOException "Disk full", with no extra details and debug
        /// logging off, give the details lines "Import", blank, "System.IO.IOException", blank,
        /// "Disk full". A null or empty message falls back to e.Message as the headline.
        /// </summary>
        public static void Show(string message, Exception e, string source = null, string additionalDetails = null, bool isUIVisible = true)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(source))
            {
                sb.AppendLine(source);
                sb.AppendLine();
            }

            sb.AppendLine(e.GetType().ToString());

            sb.AppendLine();
            sb.Append(e.Message);

            if (!string.IsNullOrEmpty(additionalDetails))
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(additionalDetails);
            }

            if (Utilities.Log.IsDebugEnabled)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(Utilities.ExceptionHelper.GetCompleteStackTrace(e));
            }

            Show(!string.IsNullOrEmpty(message) ? message : e.Message, sb.ToString(), isUIVisible);
        }

        /// <summary>
        /// Shows nothing unless debug logging is enabled; a null message makes e.Message the
        /// headline.
        /// </summary>
        public static void DebugShow(Exception e, string message = null)
        {
            if (Utilities.Log.IsDebugEnabled)
            {
                Show(message, e, isUIVisible: true);
            }
        }

        /// <summary>
        /// The Details button text always ends with one of these suffixes. Its panel state is read
        /// back from that suffix, so changes to the button text must keep it.
        /// </summary>
        private const string EXPAND = " >>";
        private const string COLLAPSE = " <<";

        /// <summary>
        /// Button texts are set after InitializeComponent so they replace the resource-applied
        /// text. The dialog starts in the collapsed state (EXPAND).
        /// </summary>
        public iwErrorBox()
        {
            InitializeComponent();
            bttnOk.Text = LocalizableResources.IDS_OK;
            bttnDetails.Text = LocalizableResources.IDS_DETAILS + EXPAND;
        }

        /// <summary>
        /// Fills the texts, hides the details panel and shrinks the form by the panel's height,
        /// then fits the message. If the height changed, it moves the form by half the difference
        /// so the center stays put; for example, going from 300 to 260 pixels moves it down 20.
        /// </summary>
        private void iwErrorBox_Load(object sender, EventArgs e)
        {
            var point = this.Location;
            var initialSize = this.Size;
            this.SuspendLayout();
            pictureBox1.Image = new Icon(Properties.Resources.daldaTia, SystemInformation.IconSize).ToBitmap();
            labelMessage.Text = Message;
            if (string.IsNullOrEmpty(Details))
            {
                // With no details, the button is disabled so the empty panel can never be opened.
                bttnDetails.Enabled = false;
            }
            else
            {
                richTextBoxDetails.Text = Details;
            }
            panelDetails.Visible = false;

            // The designed height includes the panel; subtracting it gives the collapsed size, and
            // bttnDetails_Click adds it back.
            this.Height -= panelDetails.Height;

            AdjustMessageBoxSize();

            // Change location if size is changed.
            if (this.Size.Height != initialSize.Height)
            {
                this.Location = new Point(point.X, point.Y + ((initialSize.Height - this.Size.Height) / 2));
            }

            this.ResumeLayout();
        }
        /// <summary>
        /// Measures each word split on space, tab or newline against the label width. A word that
        /// is too wide gets a line break, placed either before a directory separator whose
        /// preceding text fits, or after an estimated number of characters per line. The form then
        /// grows by the wrapped text height plus two font heights, minus the label's current
        /// height.
        /// </summary>
        private void AdjustMessageBoxSize()
        {
            using (Graphics graphics = labelMessage.CreateGraphics())
            {
                // Words wider than the label get a line break inserted
                var largeWordsToBreak = new List<string>();

                var splittedMessage = labelMessage.Text.Split(new[] { ' ', '\t', '\n' });

                // Splitting again yields the same count as splittedMessage, because the label text
                // does not change inside this loop.
                for (int i = 0; i < labelMessage.Text.Split(new[] { ' ', '\t', '\n' }).Length; i++)
                {
                    var splittedText = splittedMessage[i];
                    var graphicsMeasureString = graphics.MeasureString(splittedText, labelMessage.Font);

                    if (graphicsMeasureString.Width > labelMessage.Width)
                    {
                        largeWordsToBreak.Add(splittedText);
                    }
                }

                foreach (var word in largeWordsToBreak)
                {
                    int wordIndex = labelMessage.Text.IndexOf(word);
                    bool dirSepFound = false;

                    if (word.Contains(Path.DirectorySeparatorChar.ToString()))
                    {
                        // Searches backwards from the end of the word: each pass looks for a
                        // separator before the last one found, and stops at the first whose
                        // preceding text is narrower than the label. The newline goes just before
                        // that separator.
                        int numerals = word.Length - 1;
                        do
                        {
                            numerals = word.LastIndexOf(Path.DirectorySeparatorChar, numerals);
                            if (numerals < 0)
                            {
                                break;
                            }
                            SizeF wordMeasurement1 = graphics.MeasureString(word.Substring(0, numerals), labelMessage.Font);
                            if (wordMeasurement1.Width < labelMessage.Width)
                            {
                                labelMessage.Text = labelMessage.Text.Insert(wordIndex + numerals, Environment.NewLine);
                                dirSepFound = true;
                                break;
                            }
                        }
                        while (--numerals > 0);
                    }

                    if (!dirSepFound)
                    {
                        // Example: a 200-pixel label with "A" measuring 8 pixels gives 25
                        // characters per line, so the break goes 26 characters into the word.
                        float charactersPerLine = labelMessage.Width / graphics.MeasureString("A", labelMessage.Font).Width;
                        labelMessage.Text = labelMessage.Text.Insert(wordIndex + (int)(charactersPerLine + 1), Environment.NewLine);
                    }
                }

                SizeF resizeFormMeasure = graphics.MeasureString(labelMessage.Text, labelMessage.Font, labelMessage.Width);
                // Example: window 260 high, label 40 high, wrapped text 60 and font 15 gives 260 +
                // 60 + 15 + 15 - 40 = 310.
                Size = new Size(this.Width, (int)(this.Height + resizeFormMeasure.Height + labelMessage.Font.Height + labelMessage.Font.Height - labelMessage.Height));
            }
        }
        private void bttnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void bttnDetails_Click(object sender, EventArgs e)
        {
            try
            {
                // The text suffix is the only record of whether the panel is open.
                if (bttnDetails.Text.EndsWith(EXPAND))
                {
                    bttnDetails.Text = bttnDetails.Text.Replace(EXPAND, COLLAPSE);
                    panelDetails.Visible = true;
                    this.Height += panelDetails.Height;
                    // With enhanced accessibility on, focus moves from the button to the next
                    // control so the details text that just appeared receives it.
                    if (WOptionsSettings.Accessibility.Enhanced)
                    {
                        this.SelectNextControl(bttnDetails, forward: true, tabStopOnly: false, nested: true, wrap: false);
                    }
                }
                else
                {
                    bttnDetails.Text = bttnDetails.Text.Replace(COLLAPSE, EXPAND);
                    panelDetails.Visible = false;
                    this.Height -= panelDetails.Height;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the form stays as it was.
                Log.PublishException(ExceptionType.Error, ex, "bttnDetails_Click");
            }
        }

        public DialogResult ShowForm()
        {
            return this.ShowDialog();
        }

        public DialogResult ShowForm(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        public void CloseForm()
        {
        }

        public void DisposeForm()
        {
        }

        public DialogResult ShowForm(string message, string details)
        {
            return this.ShowDialog();
        }

        /// <summary>
        /// Sets the fields before ShowDialog so the Load handler can read them.
        /// </summary>
        public DialogResult ShowForm(IWin32Window window, string message, string details)
        {
            this.Message = message;
            this.Details = details;
            return this.ShowDialog(window);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(iwErrorBox));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.bttnDetails = new ExpandableButton();
            this.bttnOk = new System.Windows.Forms.Button();
            this.panelDetails = new System.Windows.Forms.Panel();
            this.richTextBoxDetails = new System.Windows.Forms.TextBox();
            this.labelMessage = new CustomLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.panel1.Controls.Add(this.bttnDetails);
            this.panel1.Controls.Add(this.bttnOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // bttnDetails
            // 
            resources.ApplyResources(this.bttnDetails, "bttnDetails");
            this.bttnDetails.Name = "bttnDetails";
            this.bttnDetails.Click += new System.EventHandler(this.bttnDetails_Click);
            // 
            // bttnOk
            // 
            resources.ApplyResources(this.bttnOk, "bttnOk");
            this.bttnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnOk.Name = "bttnOk";
            this.bttnOk.Click += new System.EventHandler(this.bttnOk_Click);
            // 
            // panelDetails
            // 
            this.panelDetails.Controls.Add(this.richTextBoxDetails);
            resources.ApplyResources(this.panelDetails, "panelDetails");
            this.panelDetails.Name = "panelDetails";
            // 
            // richTextBoxDetails
            // 
            this.richTextBoxDetails.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
            resources.ApplyResources(this.richTextBoxDetails, "richTextBoxDetails");
            this.richTextBoxDetails.Name = "richTextBoxDetails";
            this.richTextBoxDetails.ReadOnly = true;
            // 
            // labelMessage
            // 
            this.labelMessage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.UseMnemonic = false;
            this.labelMessage.IsAccessible = true;
            this.labelMessage.AutoTabbing = true;
            // 
            // iwErrorBox
            // 
            this.AcceptButton = this.bttnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnOk;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.panelDetails);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "iwErrorBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.iwErrorBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panelDetails.ResumeLayout(false);
            this.panelDetails.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        private System.ComponentModel.IContainer components;
        public PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button bttnDetails;
        private System.Windows.Forms.Button bttnOk;
        private CustomLabel labelMessage;
        private System.Windows.Forms.Panel panelDetails;
        private System.Windows.Forms.TextBox richTextBoxDetails;
    }
}
