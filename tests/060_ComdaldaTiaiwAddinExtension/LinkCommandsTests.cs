using System;
using System.Reflection;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// Copy and send link, run through the add-in commands against a document of the stand-in
    /// server: the link on the clipboard, the link in the new mail.
    /// </summary>
    public class LinkCommandsTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public LinkCommandsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        internal static WAddinFile ConnectedFile(ServerFixture fixture, string id)
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
            string config = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "P060 " + Guid.NewGuid().ToString("N") + ".config");
            System.IO.File.WriteAllText(config, $"<configuration><P060Server><url>{fixture.Url}</url></P060Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(fixture.Url);
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));
            var doc = new WDocument { ID = id, DocExtension = "docx" };
            doc.SetAttributeByID(WSProfileAttributeID.imProfileDescription, "Contract");
            return new WAddinFile { FullName = "/tmp/Contract.docx", WDocument = doc };
        }

        /// <summary>Stands for the copy-link popup: keeps the text it was given.</summary>
        private sealed class Popup : IFIwCopyLink
        {
            public string LinkInfo { get; set; }
            public bool EnableAccessibility { get; set; }
            public int FormVisibleMinimumTime { get; set; }
            public bool ShowModelessForm(IWin32Window owner) => true;
            public void ShowModelessForm() { }
            public DialogResult ShowForm() => DialogResult.OK;
            public DialogResult ShowForm(IWin32Window owner) => DialogResult.OK;
            public void CloseForm() { }
            public void DisposeForm() { }
        }

        [Fact]
        public void CopyLink_PutsTheDocumentLink_OrTheCoauthoringLink_OnTheClipboard()
        {
            WAddinFile file = ConnectedFile(fixture, "Active!7.1");
            Popup popup = null;
            var saved = CopyLinkForm2.CreateInstance;
            CopyLinkForm2.CreateInstance = (info, accessible) => popup = new Popup { LinkInfo = info };
            try
            {
                Assert.Equal(0, new WAddinCopyLink { ActiveFile = file }.Execute());
                Assert.Equal(fixture.Url + "work/link/d/Active!7.1", Clipboard.GetText());
                Assert.Contains("Contract", popup.LinkInfo);

                file.NgcFile = new WNgcFile(file.WDocument, "https://cloud.example/sites/m/Contract.docx");
                var ngc = new WAddinNgcCopyLink { ActiveFile = file };
                Assert.Equal(0, ngc.Execute());
                Assert.Equal("ms-word:ofe|u|https://cloud.example/sites/m/Contract.docx", Clipboard.GetText());
                Assert.StartsWith("Edit link to Contract", popup.LinkInfo);

                Assert.Equal(0, new WAddinNgcReadonlyCopyLink { ActiveFile = file }.Execute());
                Assert.Equal(fixture.Url + "work/link/d/Active!7.1", Clipboard.GetText());
            }
            finally
            {
                CopyLinkForm2.CreateInstance = saved;
            }
        }

        [Fact]
        public void CoauthoringCopyLinkPopup_StaysOpen_WhenTheFocusGoesAwayWhileItIsShown()
        {
            var popup = new CopyNGCLink(null, false, "https://cloud.example/sites/m/Contract.docx", "ms-word:ofe|u|https://cloud.example/sites/m/Contract.docx", false);
            // another window takes the focus while the popup is still appearing
            popup.Load += (s, e) => typeof(Control).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup, new object[] { EventArgs.Empty });
            popup.ShowModelessForm();
            Assert.False(popup.IsDisposed);
            Assert.True(popup.Visible);
            popup.CloseForm();
        }
    }
}
