// Plain stand-in for Acrobat's AVDoc automation object (a document in Acrobat's viewer; Acrobat is a
// Windows host, not here). The add-in's Acrobat commands run inside Acrobat, so here it opens: Open
// takes an existing PDF file (one that starts with "%PDF-"), as the viewer would, and refuses others.
using System.IO;
using System.Text;

namespace Acrobat
{
    public interface CAcroAVDoc
    {
        bool Open(string szFullPath, string szTempTitle);
    }

    public interface AcroAVDoc : CAcroAVDoc
    {
    }

    public class AcroAVDocClass : AcroAVDoc
    {
        public bool Open(string szFullPath, string szTempTitle)
        {
            if (string.IsNullOrEmpty(szFullPath) || !File.Exists(szFullPath))
                return false;
            var head = new byte[5];
            using (var stream = File.OpenRead(szFullPath))
            {
                if (stream.Read(head, 0, head.Length) != head.Length || Encoding.ASCII.GetString(head) != "%PDF-")
                    return false;
            }
            return true;
        }
    }
}
