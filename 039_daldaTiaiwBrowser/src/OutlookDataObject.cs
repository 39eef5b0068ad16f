using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace daldaTia.iwBrowser
{
    /// <summary>
    /// Reads the data Outlook drags (attachments, mails): the "FileGroupDescriptor(W)" formats give
    /// the names of the dragged files; other formats come from the wrapped data object.
    /// </summary>
    public class OutlookDataObject
    {
        // FILEGROUPDESCRIPTOR: a count, then FILEDESCRIPTOR entries whose name (MAX_PATH chars)
        // starts at byte 72.
        private const int NAME_OFFSET = 72;
        private const int MAX_PATH = 260;

        private readonly IDataObject data;

        public OutlookDataObject(IDataObject data)
        {
            this.data = data;
        }

        public object GetData(string format)
        {
            bool unicode = format == "FileGroupDescriptorW";
            if (!unicode && format != "FileGroupDescriptor")
            {
                return data.GetData(format);
            }

            var stream = data.GetData(format) as MemoryStream;
            if (stream == null)
            {
                return null;
            }

            byte[] bytes = stream.ToArray();
            int charSize = unicode ? 2 : 1;
            int entrySize = NAME_OFFSET + MAX_PATH * charSize;
            int count = BitConverter.ToInt32(bytes, 0);
            var names = new string[count];
            for (int i = 0; i < count; i++)
            {
                int start = 4 + i * entrySize + NAME_OFFSET;
                string name = unicode ? Encoding.Unicode.GetString(bytes, start, MAX_PATH * 2) : Encoding.Default.GetString(bytes, start, MAX_PATH);
                int end = name.IndexOf('\0');
                names[i] = end < 0 ? name : name.Substring(0, end);
            }
            return names;
        }
    }
}
