/*
 * Models the outcome of a fixed-format export dialog as a small hierarchy whose values can only be
 * read after construction. The abstract base holds the save-disposition selection. The affirmative
 * result adds the export parameters and a relate-documents flag. The cancel result fixes the
 * selection to imCancel. Callers can tell the outcomes apart either by type or by the selection.
 */
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ExcludeFromCodeCoverage]
    public abstract class FixedFormatDialogResult
    {
        private SaveAsDispositionDialogSelection
            _saveAsDispositionDialogSelection;

        /// <summary>
        /// Protected, so only subclasses create results, and each one must supply the selection.
        /// </summary>
        protected FixedFormatDialogResult(
            SaveAsDispositionDialogSelection saveAsDispositionDialogSelection)
        {
            _saveAsDispositionDialogSelection = saveAsDispositionDialogSelection;
        }

        public SaveAsDispositionDialogSelection 
            SaveAsDispositionDialogSelection
        {
            get { return _saveAsDispositionDialogSelection; }
        }
    }

    [ExcludeFromCodeCoverage]
    public class FixedFormatDialogAffirmativeResult : FixedFormatDialogResult
    {
        private IExportAsFixedFormatParams _exportAsFixedFormatParameters;
        private bool _relateDocuments;

        /// <summary>
        /// Stores the arguments as given; a null parameter object is not rejected here.
        /// </summary>
        public FixedFormatDialogAffirmativeResult(
            SaveAsDispositionDialogSelection saveDisposition,
            IExportAsFixedFormatParams exportAsFixedFormatParameters,
            bool relateDocuments) : base(saveDisposition)
        {
            _exportAsFixedFormatParameters = exportAsFixedFormatParameters;
            _relateDocuments = relateDocuments;
        }

        public IExportAsFixedFormatParams ExportAsFixedFormatParameters
        {
            get { return _exportAsFixedFormatParameters; }
        }

        public bool RelateDocuments
        {
            get { return _relateDocuments; }
        }
    }

    [ExcludeFromCodeCoverage]
    public class FixedFormatDialogCancelResult : FixedFormatDialogResult
    {
        /// <summary>
        /// Takes no arguments because a cancel carries no export settings.
        /// </summary>
        public FixedFormatDialogCancelResult()
            : base(SaveAsDispositionDialogSelection.imCancel)
        {
        }
    }
}
