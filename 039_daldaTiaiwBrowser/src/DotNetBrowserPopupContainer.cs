using System.Drawing;
using System.Windows.Forms;
using DotNetBrowser;
using DotNetBrowser.WinForms;

namespace daldaTia.iwBrowser
{
    /// <summary>
    /// Shows an internal popup link in a child window of the pane's form (or control), opening the
    /// given address in the popup's browser.
    /// </summary>
    public class DotNetBrowserPopupContainer : PopupContainer
    {
        private readonly Control parent;
        private readonly string url;

        public DotNetBrowserPopupContainer(Control parent, string url)
        {
            this.parent = parent;
            this.url = url;
        }

        public void InsertBrowser(Browser browser, Rectangle initialBounds)
        {
            var view = new WinFormsBrowserView(browser) { Dock = DockStyle.Fill };
            var window = new Form { Text = browser.Title, StartPosition = FormStartPosition.CenterParent };
            if (!initialBounds.IsEmpty)
            {
                window.ClientSize = initialBounds.Size;
            }
            window.Controls.Add(view);
            window.FormClosed += (s, e) => browser.Dispose();
            window.Show(parent.FindForm() ?? parent);
            browser.LoadURL(url);
            window.Text = browser.Title;
        }
    }
}
