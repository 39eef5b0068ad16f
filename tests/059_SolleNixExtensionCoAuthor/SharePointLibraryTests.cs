using System;
using System.IO;
using daldaTia.Utilities;
using SolleNix.Extension.CoAuthor;
using Xunit;

namespace Tests.P059
{
    // The co-authoring extension's SharePoint wrappers (upload, version history, lock check) over
    // the SharePoint CSOM stand-in, which keeps its library in SHAREPOINT_STANDIN_ROOT.
    [Collection("P059 SharePoint folder")]
    public class SharePointLibraryTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "p059-" + Guid.NewGuid().ToString("N"));

        public SharePointLibraryTests() { Environment.SetEnvironmentVariable("SHAREPOINT_STANDIN_ROOT", root); }

        public void Dispose() { Environment.SetEnvironmentVariable("SHAREPOINT_STANDIN_ROOT", null); try { Directory.Delete(root, true); } catch { } }

        void Upload(IfSharePointClientContext ctx, string url, string text)
        {
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".docx");
            File.WriteAllText(local, text);
            using (IfIWorkFileStream s = IWorkFileStream.CreateStream(local, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                SharePointFile.SaveBinaryDirect(ctx, url, s, true);
            File.Delete(local);
        }

        [Fact]
        public void UploadingAgainKeepsTheEarlierTextAsAVersion()
        {
            using (IfSharePointClientContext ctx = SharePointClientContext.CreateInstance("http://localhost/personal/me"))
            {
                Upload(ctx, "/Documents/Memo.docx", "first");
                Upload(ctx, "/Documents/Memo.docx", "second");

                IfSharePointFile file = ctx.Web.GetFileByServerRelativeUrl("/Documents/Memo.docx");
                IfSharePointFileVersionCollection versions = file.Versions;
                ctx.Load(versions.Object);
                ctx.ExecuteQuery();
                Assert.Equal(1, versions.Count);
                IfSharePointClientResultStream old = versions[0].OpenBinaryStream();
                ctx.ExecuteQuery();
                Assert.Equal("first", new StreamReader(old.Value.Object).ReadToEnd());
                Assert.Equal(2, file.MajorVersion);
            }
        }

        [Fact]
        public void AFileIsInUseOnlyWhenSomeoneHoldsItsLock()
        {
            using (IfSharePointClientContext ctx = SharePointClientContext.CreateInstance("http://localhost/personal/me"))
            {
                Upload(ctx, "/Documents/Memo.docx", "text");
                IfSharePointFile file = ctx.Web.GetFileByServerRelativeUrl("/Documents/Memo.docx");
                ctx.Load(file.Object, f => f.CheckedOutByUser, f => f.LockedByUser);
                ctx.ExecuteQuery();
                Assert.False(file.LockedByUser.Object.IsPropertyAvailableOrInstantiated(u => u.LoginName));

                string lockFile = Path.Combine(root, "localhost", ".meta", "Documents", "Memo.docx.lock");
                Directory.CreateDirectory(Path.GetDirectoryName(lockFile));
                File.WriteAllText(lockFile, "lockedBy\tann@example.com\n");
                file = ctx.Web.GetFileByServerRelativeUrl("/Documents/Memo.docx");
                ctx.Load(file.Object, f => f.CheckedOutByUser, f => f.LockedByUser);
                ctx.ExecuteQuery();
                Assert.True(file.LockedByUser.Object.IsPropertyAvailableOrInstantiated(u => u.LoginName));
            }
        }
    }
}
