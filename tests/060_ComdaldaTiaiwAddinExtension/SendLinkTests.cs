using System;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Utilities;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>Send link: the add-in commands open a new mail holding the document's link (or its co-authoring link).</summary>
    public class SendLinkTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public SendLinkTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SendLink_OpensAMailWithTheDocumentLink_OrTheCoauthoringLink()
        {
            WAddinFile file = LinkCommandsTests.ConnectedFile(fixture, "Active!8.1");
            string mail = null;
            var saved = IWorkProcess.StartWithFileName;
            IWorkProcess.StartWithFileName = name => { mail = name; return null; };
            try
            {
                Assert.Equal(0, new WAddinSendLink { ActiveFile = file }.Execute());
                Assert.StartsWith("mailto:?subject=Contract.docx&body=", mail);
                Assert.Contains(Uri.EscapeDataString(fixture.Url + "work/link/d/Active!8.1"), mail);

                file.NgcFile = new WNgcFile(file.WDocument, "https://cloud.example/sites/m/Contract.docx");
                Assert.Equal(0, new WAddinNgcSendLink { ActiveFile = file }.Execute());
                Assert.Contains(Uri.EscapeDataString("ms-word:ofe|u|https://cloud.example/sites/m/Contract.docx"), mail);
                Assert.DoesNotContain(Uri.EscapeDataString("work/link/d/"), mail);
            }
            finally
            {
                IWorkProcess.StartWithFileName = saved;
            }
        }
    }
}
