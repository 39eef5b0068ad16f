using System;
using System.Collections.Generic;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.WorkOfficeAddIn;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using Word = Microsoft.Office.Interop.Word;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Compares a document of an iwl link (the original; a second one is the revised, else the
    /// active document) in the running Word through the add-in's compare: its dialog, then the
    /// comparison the add-in's host runs. Word is reached through COM (none under Mono: logged, failed).
    /// </summary>
    public class WDocCompareCmd : WLinkDocumentsCmd
    {
        public WDocCompareCmd() : base("WDocCompareCmd") { }

        protected override bool Run(IWDaldaTiaServer server, List<IWDocument> documents)
        {
            var word = WOfficeUtil.GetApplicationObject("Word.Application") as Word.Application
                       ?? throw new NotSupportedException("no running Word to compare in");
            var compare = new WAddinCompareFiles { ApplicationName = "Microsoft Word", ApplicationObject = word };
            compare.Initialize(new WContextItems());
            compare.Options = Options;
            compare.ContextItems.Add("daldaTia.Compare.OriginalDocument", documents[0]);
            if (documents.Count > 1)
                compare.ContextItems.Add("daldaTia.Compare.RevisedDocument", documents[1]);
            return compare.Execute() == IWConstants.IWCMDRC_OK && BaseOfficeAppPatcher.CompareDocument(word, new WAddinCommandExtensibility(), compare) != null;
        }
    }
}
