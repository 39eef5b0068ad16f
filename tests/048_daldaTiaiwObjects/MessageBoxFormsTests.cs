using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using daldaTia.iwObjects;
using Xunit;

namespace Tests.P048
{
    /// <summary>
    /// The message, error, stack trace, progress and save-as-PDF forms, shown with the layout their
    /// .resx gives (needs a display: xvfb-run -a).
    /// </summary>
    public class MessageBoxFormsTests
    {
        private static void OnUiThread(Action action)
        {
            Exception failure = null;
            var ui = new Thread(() => { try { action(); } catch (Exception e) { failure = e; } });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (failure != null) throw failure;
        }

        /// <summary>Runs <paramref name="act"/> once on the open form of type T, while its modal loop runs.</summary>
        private static System.Windows.Forms.Timer WhenOpen<T>(Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, args) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                try { act(form); }
                finally { if (form.Visible && form.DialogResult == DialogResult.None) form.DialogResult = DialogResult.Abort; }
            };
            timer.Start();
            return timer;
        }

        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void MessageBoxReturnsTheClickedButtonsResultAndErrorBoxShowsTheExceptionUnderDetails()
        {
            OnUiThread(() =>
            {
                string[] shownButtons = null;
                using (WhenOpen<iwMessageBox>(box =>
                {
                    shownButtons = new[] { "bttnOk", "bttnNo", "bttnCancel" }.Select(n => Find<Button>(box, n)).Where(b => b.Visible).Select(b => b.Text).ToArray();
                    Find<Button>(box, "bttnNo").PerformClick();
                }))
                {
                    Assert.Equal(DialogResult.No, iwMessageBox.Show("Save the changes?", "Save", MessageBoxButtons.YesNo));
                }
                Assert.Equal(2, shownButtons.Length);
                Assert.All(shownButtons, t => Assert.False(string.IsNullOrEmpty(t)));

                string message = null, details = null;
                bool detailsHidden = false, detailsShown = false;
                int heightGrowth = 0;
                using (WhenOpen<iwErrorBox>(box =>
                {
                    var panel = Find<Panel>(box, "panelDetails");
                    message = Find<Label>(box, "labelMessage").Text;
                    detailsHidden = !panel.Visible;
                    int height = box.Height;
                    Find<Button>(box, "bttnDetails").PerformClick();
                    detailsShown = panel.Visible;
                    heightGrowth = box.Height - height;
                    details = Find<TextBox>(box, "richTextBoxDetails").Text;
                    Find<Button>(box, "bttnOk").PerformClick();
                }))
                {
                    iwErrorBox.Show("The document could not be saved.", new InvalidOperationException("The disk is full."));
                }
                Assert.Equal("The document could not be saved.", message);
                Assert.True(detailsHidden);
                Assert.True(detailsShown);
                Assert.True(heightGrowth > 0);
                Assert.Contains(typeof(InvalidOperationException).ToString(), details);
                Assert.Contains("The disk is full.", details);
            });
        }

        [Fact]
        public void MessageBoxAcceptsTheAskedDefaultButtonOnEnter()
        {
            OnUiThread(() =>
            {
                foreach (var (buttons, defaultButton, name) in new[] {
                    (MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2, "bttnNo"),
                    (MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button3, "bttnCancel") })
                {
                    IButtonControl accepted = null, expected = null;
                    using (WhenOpen<iwMessageBox>(box => { accepted = box.AcceptButton; expected = Find<Button>(box, name); }))
                    {
                        iwMessageBox.Show("Save the changes?", "Save", buttons, MessageBoxIcon.Question, defaultButton);
                    }
                    Assert.NotNull(expected);
                    Assert.Same(expected, accepted);
                }
            });
        }

        [Fact]
        public void StackTraceProgressAndSaveAsPdfFormsShowAndClose()
        {
            OnUiThread(() =>
            {
                using (var window = new StackTraceWindow { StackTraceText = "at Caller.Method()" })
                {
                    string text = null;
                    window.Shown += (sender, args) => { text = Find<TextBox>(window, "stackTraceLabel").Text; Find<Button>(window, "bttnClose").PerformClick(); };
                    Assert.Equal(DialogResult.Cancel, window.ShowDialog());
                    Assert.Equal("at Caller.Method()", text);
                }

                // The progress form takes its message and its end from another thread.
                var progress = (frmProgressForm)frmProgressForm.CreateInstance();
                progress.Shown += (sender, args) => new Thread(() =>
                {
                    try { ((IMProgressForm)progress).Message = "Saving the document"; }
                    finally { ((IMProgressForm)progress).Terminate(); }
                }).Start();
                ((IMProgressForm)progress).ShowDialog();
                Assert.Equal("Saving the document", Find<Label>(progress, "labelMessage").Text);
                progress.Dispose();

                using (var form = new LocalizableSaveAsFixedFormatDocumentForm())
                {
                    form.Shown += (sender, args) => Find<Button>(form, "btnCancel").PerformClick();
                    Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                    Assert.True(Find<RadioButton>(form, "radioButtonSendLink").Checked);
                }
            });
        }
    }
}
