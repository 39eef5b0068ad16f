// Example host of the secure send panel and uploader: signs in to the Share service, shows the
// panel with the given files uploading into a new draft email, then prints the secure message link
// and the path of Attachments.html. The window stays open until closed (--close: closes when done).
// Usage: mono SecureSendExample.exe SHARE_URL USER PASSWORD FILE... [--close]
//   (SHARE_URL of the stand-in server: http://127.0.0.1:PORT/share/api/v2/)
using System;
using System.Linq;
using System.Windows.Forms;
using daldaTia.Share.Rest;
using daldaTia.Work.FileUpload;

namespace SecureSendExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            bool close = args.Contains("--close");
            args = args.Where(a => a != "--close").ToArray();
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: SecureSendExample SHARE_URL USER PASSWORD FILE... [--close]");
                return 2;
            }
            string url = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            var client = new iwRestClient(url);
            string sso;
            try
            {
                sso = client.GetSSOToken(url.Replace("api/v2/", "services/authenticationserver"), args[1], args[2]);
            }
            catch (System.Net.WebException ex)
            {
                Console.Error.WriteLine("sign-in refused: " + ex.Message);
                return 1;
            }

            int rc = 1;
            var form = new Form { Text = "Secure send", Width = 340, Height = 480 };
            var uploader = Uploader.Create(url, () => sso, true);
            uploader.Control.Dock = DockStyle.Fill;
            form.Controls.Add(uploader.Control);
            form.Shown += async (s, e) =>
            {
                try
                {
                    client.GetAuthToken(sso);
                    uploader.ParentID = await client.CreateDraftEmailAsync();
                    await uploader.AddAttachments(args.Skip(3).ToList());
                    string link = uploader.CreateSecureMessage(uploader.ParentID, "Secure files", "recipient@example.com", "", "", "<p>Files for you.</p>");
                    Console.WriteLine("link: " + link);
                    Console.WriteLine("html: " + uploader.CreateHtmlFile(Environment.UserName, null, null, null));
                    rc = link == null ? 1 : 0;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
                if (close)
                {
                    form.Close();
                }
            };
            Application.Run(form);
            return rc;
        }
    }
}
