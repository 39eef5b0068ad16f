using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Adapter that passes the save-as dialog's choices into the option objects it was given; it
    /// holds references to them rather than copies, so writes are seen by whoever passed them in.
    /// </summary>
    public class SaveAsFixedFormatInput : IfSaveAsFixedFormatDocumentFormHelper
    {
        #region Private Member variables

        private ICommonOptions internalICommonOptions = null;
        private ISaveAsDocumentOptions internalISaveAsDocumentOptions = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to initialize and create the Reference to the object which holds the values the form has been set with.
        /// </summary>
        /// <param name="inICommonOptions">Holds the value for the CommonOptions the form has been set with.</param>
        /// <param name="inISaveAsDocumentOptions">Holds the value for the SearAsDocumentOptions the form has been set with.</param>
        public SaveAsFixedFormatInput(ICommonOptions inICommonOptions, ISaveAsDocumentOptions inISaveAsDocumentOptions)
        {
            internalICommonOptions = inICommonOptions;
            internalISaveAsDocumentOptions = inISaveAsDocumentOptions;
        }

        #endregion

        #region IfSaveAsFixedFormatDocumentFormHelper Members

        /// <summary>
        /// Function updates the value SaveAsDocumentOptions class object to specify whether user chosen to Save as a new document or not.
        /// </summary>
        public void SetSaveAsNewDocument()
        {
            // Choosing a new document also sets Relate; choosing a new version below leaves Relate
            // unchanged.
            internalISaveAsDocumentOptions.SaveAsOption = Com.daldaTia.IWAddinInterfaces.SaveAsDispositionDialogSelection.saveasdispositiondialogselectionnewdocument;
            internalISaveAsDocumentOptions.Relate = true;
        }

        /// <summary>
        /// Function updates the value SaveAsDocumentOptions class object to specify whether user chosen to Save as a new Version or not.
        /// </summary>
        public void SetSaveAsNewVersion()
        {
            internalISaveAsDocumentOptions.SaveAsOption = Com.daldaTia.IWAddinInterfaces.SaveAsDispositionDialogSelection.saveasdispositiondialogselectionnewversion;
        }

        /// <summary>
        /// Gets the reference to the CommonOptions object which holds the value for the common options that user has entered.
        /// </summary>
        public ICommonOptions CommonOption
        {
            get { return internalICommonOptions; }
            set { internalICommonOptions = value; }
        }

        /// <summary>
        /// Gets the reference to the value of the SaveAsDocumentOptions object which 
        /// holds the value for the SaveAs disposition that user has chosen
        /// </summary>
        public ISaveAsDocumentOptions SaveAsDocumentOptions
        {
            get { return internalISaveAsDocumentOptions; }
            set { internalISaveAsDocumentOptions = value; }
        }

        /// <summary>
        /// This object returns the description of the Save as fixed format khost document Add In.
        /// </summary>
        public string Description
        {
            // Throws if the save-as options were never set.
            get { return internalISaveAsDocumentOptions.Description; }
        }

        #endregion
    }
}
