// Stand-in for the Office hosts' "export as fixed format" (PDF) engine, which can't be had here: the
// stand-in applications (Word, PowerPoint, Excel, Visio) write their document's text lines as a
// minimal real PDF (PDF 1.4, Helvetica, one page per 50 lines). XPS is not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop
{
    internal static class StandInFixedFormat
    {
        internal static void WritePdf(string outputFileName, string title, IEnumerable<string> lines)
        {
            if (string.IsNullOrEmpty(outputFileName))
                throw new ArgumentNullException(nameof(outputFileName));
            var all = new List<string>(lines);
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(all.Count, 1); i += 50)
                pages.Add(all.GetRange(Math.Min(i, all.Count), Math.Min(50, Math.Max(all.Count - i, 0))));

            // Objects: 1 catalog, 2 pages, 3 font, 4 info, then one page and one content stream per page.
            var objects = new List<string> { null, null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", "<< /Title (" + Escape(title) + ") /Producer (Office stand-in) >>" };
            var kids = new StringBuilder();
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 11 Tf 50 800 Td 14 TL\n");
                foreach (var line in page)
                    content.Append("(").Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                int pageObj = objects.Count + 1;
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (pageObj + 1) + " 0 R >>");
                objects.Add("<< /Length " + Encoding.ASCII.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
                kids.Append(pageObj).Append(" 0 R ");
            }
            objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            objects[1] = "<< /Type /Pages /Kids [" + kids.ToString().Trim() + "] /Count " + pages.Count + " >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R /Info 4 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllBytes(outputFileName, Encoding.ASCII.GetBytes(pdf.ToString()));
        }

        private static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else sb.Append(c == 9 ? ' ' : c < 32 || c > 126 ? '?' : c);
            }
            return sb.ToString();
        }
    }
}
