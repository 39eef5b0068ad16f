using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>Compare of the open Word document (stand-in Word) with a document of the stand-in server.</summary>
    public class CompareTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public CompareTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Compare_OpenDocument_WithServerVersion_MarksTheChanges()
        {
            IWDaldaTiaServer server = DocumentCommandsTests.Connect(fixture);
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "one\ntwo");
            string id = Upload(source);
            IWDocument onServer = server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = id, Database = "Active" }, true, true);

            object local = Path.Combine(Path.GetTempPath(), "P060compare " + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText((string)local, "one\nthree");
            Word.Application word = new Word.Application();
            object missing = Type.Missing;
            word.Documents.Open(ref local, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

            // The dialog is confirmed as shown: the server document is the original, the open document the revised one.
            var create = WAddinCompareForm.CreateInstance;
            WAddinCompareForm.CreateInstance = (wordCompare, title, functionality) =>
            {
                var form = new WAddinCompareForm(wordCompare, title, functionality);
                form.Shown += (s, e) => ((Button)form.Controls.Find("buttonOK1", true).Single()).PerformClick();
                return form;
            };
            try
            {
                var compare = new WAddinCompareFiles { ApplicationName = "Microsoft Word", ApplicationObject = word, IsUIVisible = false };
                compare.Initialize(new WContextItems());
                compare.ContextItems.Add("daldaTia.UnitTest", true);
                compare.ContextItems.Add("daldaTia.Compare.OriginalDocument", onServer);
                Assert.Equal(0, compare.Execute());
                Assert.Equal(IWEnumAttemptFileOperation.WIAttemptFileOperationCompareDocument, compare.AttemptFileOperation);

                var compared = (Word.Document)BaseOfficeAppPatcher.CompareDocument(word, (IWAddinCommandRaiseEventExtension)new NoEvents().GetTransparentProxy(), compare);
                var selection = compared.ActiveWindow.Selection;
                selection.WholeStory();
                Assert.Equal("one\r[-two-]\r[+three+]", selection.Text);
            }
            finally
            {
                WAddinCompareForm.CreateInstance = create;
            }
        }

        /// <summary>The add-in's event sink, with no listener.</summary>
        private sealed class NoEvents : RealProxy
        {
            public NoEvents() : base(typeof(IWAddinCommandRaiseEventExtension)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(null, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        private string Upload(string localFile) => DocumentCommandsTests.Upload(fixture, "Compared P060", "txt", localFile);
    }
}
