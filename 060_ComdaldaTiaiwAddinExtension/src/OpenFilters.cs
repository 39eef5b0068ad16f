using System.Collections.Generic;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The file-type filters a browse dialog offers for one Office host, built for one server:
    /// each entry is "label@index|patterns" (the form "ALL_FILTER@0|" stands in for all types).
    /// The preferred entries come first, then the host's own types, then PDF and all types when asked.
    /// </summary>
    public abstract class WOpenFilters
    {
        protected WOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool all, params string[] typeEntries)
        {
            Server = server;
            Options = options;
            var list = new List<string>();
            if (preferred != null)
                list.AddRange(preferred);
            foreach (string entry in typeEntries)
                list.Add(entry);
            if (showPdf)
                list.Add("PDF|*.pdf");
            if (all)
                list.Add(LocalizableResources.ALL_FILTER + "|");
            FilterList = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                // An entry that already carries its index is kept; the others get theirs by position.
                string entry = list[i];
                int bar = entry.IndexOf('|');
                FilterList.Add(entry.Contains("@") || bar < 0 ? entry : entry.Substring(0, bar) + "@" + i + entry.Substring(bar));
            }
        }

        public IWDaldaTiaServer Server { get; }

        public IWOptions Options { get; }

        public List<string> FilterList { get; }
    }

    public class WordOpenFilters : WOpenFilters
    {
        public WordOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool isLoggedIn = true, bool preferPropertiesFilter = false)
            : base(server, options, showPdf, preferred, isLoggedIn, "Word|*.docx;*.docm;*.doc;*.dotx;*.dotm;*.dot;*.rtf;*.txt") { }
    }

    public class ExcelOpenFilters : WOpenFilters
    {
        public ExcelOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool all = true, bool pick = false)
            : base(server, options, showPdf, preferred, all, "Excel|*.xlsx;*.xlsm;*.xlsb;*.xls;*.xltx;*.xltm;*.csv") { }
    }

    public class PowerPointOpenFilters : WOpenFilters
    {
        public PowerPointOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool all = true, bool pick = false)
            : base(server, options, showPdf, preferred, all, "PowerPoint|*.pptx;*.pptm;*.ppt;*.potx;*.potm;*.ppsx") { }
    }

    public class VisioOpenFilters : WOpenFilters
    {
        public VisioOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool all = true, bool pick = false)
            : base(server, options, showPdf, preferred, all, "Visio|*.vsdx;*.vsdm;*.vsd;*.vssx;*.vstx") { }
    }

    public class ProjectOpenFilters : WOpenFilters
    {
        public ProjectOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool all = true, bool pick = false)
            : base(server, options, showPdf, preferred, all, "Project|*.mpp;*.mpt") { }
    }

    public class AcrobatOpenFilters : WOpenFilters
    {
        public AcrobatOpenFilters(IWDaldaTiaServer server, IWOptions options, bool showPdf, List<string> preferred, bool all = true, bool pick = false)
            : base(server, options, false, preferred, all, "PDF|*.pdf") { }
    }

    /// <summary>Files whose text can be inserted into a Word document.</summary>
    public class WordInsertFilters : WOpenFilters
    {
        public WordInsertFilters(IWDaldaTiaServer server, IWOptions options, List<string> preferred, bool all = true)
            : base(server, options, false, preferred, all, "Word|*.docx;*.docm;*.doc;*.rtf;*.txt;*.htm;*.html") { }
    }

    public class PictureInsertFilters : WOpenFilters
    {
        public PictureInsertFilters(IWDaldaTiaServer server, IWOptions options, List<string> preferred, bool all = true)
            : base(server, options, false, preferred, all, "Pictures|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.tif;*.tiff;*.emf;*.wmf") { }
    }

    public class VisioPictureInsertFilters : WOpenFilters
    {
        public VisioPictureInsertFilters(IWDaldaTiaServer server, IWOptions options, List<string> preferred, bool all = true)
            : base(server, options, false, preferred, all, "Pictures|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.tif;*.tiff;*.emf;*.wmf;*.svg") { }
    }
}
