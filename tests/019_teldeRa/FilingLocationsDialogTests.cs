using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using teldeRa;
using Xunit;

namespace Tests.P019
{
    /// <summary>The filing locations dialog base, shown as a dialog (needs a display: xvfb-run -a).</summary>
    public class FilingLocationsDialogTests
    {
        /// <summary>Reaches the dialog's protected parts.</summary>
        private sealed class Dialog : LocalizableFilingLocationsDialog
        {
            public ImageList AllImages => imageListAllImages;
            public Button Cancel => buttonCancel;
        }

        private static void OnUiThread(Action action)
        {
            Exception failure = null;
            var ui = new Thread(() => { try { action(); } catch (Exception e) { failure = e; } });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (failure != null) throw failure;
        }

        [Fact]
        public void ShownDialogLaysOutItsTextsAndEndsAsCancelledThroughItsCancelButton()
        {
            OnUiThread(() =>
            {
                using (var dialog = new Dialog())
                {
                    string cancelText = null, locationsHeader = null;
                    dialog.Shown += (sender, args) =>
                    {
                        cancelText = dialog.Cancel.Text;
                        locationsHeader = ((ListView)dialog.Controls.Find("lvSelectedItems", true).Single()).Columns[0].Text;
                        dialog.Cancel.PerformClick();
                        // A Cancel button that didn't end the dialog: end it otherwise, as failed.
                        if (dialog.DialogResult == DialogResult.None) dialog.DialogResult = DialogResult.Abort;
                    };

                    Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                    Assert.Equal("Filing Locations", dialog.Text);
                    Assert.Equal("Cancel", cancelText);
                    Assert.Equal("Filing locations", locationsHeader);
                }
            });
        }

        [Fact]
        public void DisposeFreesTheImagesAndControlsAndCanRunTwice()
        {
            OnUiThread(() =>
            {
                var dialog = new Dialog();
                dialog.AllImages.Images.Add(new Bitmap(16, 16));

                dialog.Dispose();
                dialog.Dispose();

                Assert.Empty(dialog.AllImages.Images);
                Assert.True(dialog.Cancel.IsDisposed);
            });
        }
    }
}
