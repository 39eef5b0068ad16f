using System;
using System.Collections;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The compare dialog: picks the original and the revised document (open or recent files
    /// listed by WAddinCompareFormFunctionality, or a server document through Browse), the compare
    /// options, and hands the choice to the functionality on OK.
    /// </summary>
    public class WAddinCompareForm : LocalizableWAddinCompareForm, IfWAddinCompareForm
    {
        private const string TokenObjectID = ":ObjectID:";
        private readonly WAddinCompareFormFunctionality _functionality;

        public WAddinCompareForm(bool wordCompare, string title, WAddinCompareFormFunctionality functionality)
        {
            _functionality = functionality;
            Text = title;
            _functionality.Files = _functionality.Files ?? new ArrayList();
            _functionality.Sortedfiles = _functionality.Sortedfiles ?? new Hashtable();
            _functionality.AddToFormComboBox = name => { comboBoxOriginal.Items.Add(name); comboBoxRevised.Items.Add(name); };
            _functionality.RemoveFromFormComboBox = name => { comboBoxOriginal.Items.Remove(name); comboBoxRevised.Items.Remove(name); };
            groupBox3.Enabled = wordCompare;
            // The open and recent files are listed at once, so an operand predesignated before
            // the form shows is compared with the active document.
            _functionality.InitFileList();
            buttonBrowseOriginal.Click += (s, e) => Browse(true);
            buttonBrowseRevised.Click += (s, e) => Browse(false);
            buttonSwap.Click += (s, e) =>
            {
                string original = comboBoxOriginal.Text;
                comboBoxOriginal.Text = comboBoxRevised.Text;
                comboBoxRevised.Text = original;
            };
            buttonOK1.Click += ButtonOK_Click;
            buttonCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
        }

        /// <summary>Replaceable factory (tests hand in their own dialog).</summary>
        public static Func<bool, string, WAddinCompareFormFunctionality, IfWAddinCompareForm> CreateInstance { get; set; } =
            (wordCompare, title, functionality) => new WAddinCompareForm(wordCompare, title, functionality);

        public IWEnumConnectionMode ConnectionMode
        {
            set
            {
                bool connected = value == IWEnumConnectionMode.iwConnected;
                buttonBrowseOriginal.Enabled = connected;
                buttonBrowseRevised.Enabled = connected;
            }
        }

        public string RevisedAuthor { get; set; }

        public string OriginalAuthor { get; set; }

        public void PredesignateComparisonOperands(IWObject originalDocument, IWObject revisedDocument)
        {
            comboBoxOriginal.Text = AddDocument(originalDocument);
            comboBoxRevised.Text = AddDocument(revisedDocument);
        }

        public void PredesignateComparisonOperandAgainstActiveDocument(IWObject documentObj, bool asOriginal)
        {
            string name = AddDocument(documentObj);
            string active = comboBoxOriginal.Items.Count > 0 ? comboBoxOriginal.Items[0] as string : null;
            comboBoxOriginal.Text = asOriginal ? name : active;
            comboBoxRevised.Text = asOriginal ? active : name;
        }

        private string AddDocument(IWObject documentObj)
        {
            var doc = documentObj as IWDocument;
            if (doc == null)
                return string.Empty;
            string name = WDocumentManager.GetFormattedFileName(doc, _functionality.Options, IWEnumCaptionFormatType.iwCaption_DocNumOnly);
            _functionality.AddToFileList(doc, name, doc.FilePath, TokenObjectID, true);
            return name;
        }

        private void Browse(bool original)
        {
            if (original)
                _functionality.SetOriginalDocumentFromRemote();
            else
                _functionality.SetRevisedDocumentFromRemote();
            var chosen = original ? _functionality.OriginalDocument : _functionality.RevisedDocument;
            if (chosen != null)
                (original ? comboBoxOriginal : comboBoxRevised).Text = chosen.DefaultDescription;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            _functionality.GetResolvedDocuments(comboBoxRevised.Text, comboBoxOriginal.Text);
            _functionality.GranularityLevel = CharLevel.Checked ? WordGranularity.wdGranularityCharLevel : WordGranularity.wdGranularityWordLevel;
            _functionality.Destination = FormatFormOriginal.Checked ? WordCompareDestination.wdCompareDestinationOriginal
                : FormatFromRevised.Checked ? WordCompareDestination.wdCompareDestinationRevised : WordCompareDestination.wdCompareDestinationNew;
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.Formatting, chkCompareFormatting.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.CaseChanges, chkCompareCaseChanges.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.WhiteSpace, chkCompareWhiteSpace.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.Tables, chkCompareTables.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.Headers, chkCompareHeaders.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.Footnotes, chkCompareFootnotes.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.Textboxes, chkCompareTextboxes.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.Fields, chkCompareFields.Checked);
            _functionality.SetCompareAndCombineFormFlag(CompareAndCombineFlags.IgnoreAllComparisonWarnings, chkignoreAllComparisonWarnings.Checked);
            DialogResult = DialogResult.OK;
            Close();
        }

        public DialogResult ShowForm() => ShowDialog();

        public DialogResult ShowForm(IWin32Window owner) => ShowDialog(owner);

        public void CloseForm() => Close();

        public void DisposeForm() => Dispose();
    }
}
