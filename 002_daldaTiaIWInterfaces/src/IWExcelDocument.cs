namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Interface for MS Excel Document object that is contained
    /// in <see cref="IWExcelApplication"/> object
    /// </summary>
    public interface IWExcelDocument
    {
        /// <summary>
        /// Check if this document is protected
        /// </summary>
        bool IsProtected();
        /// <summary>
        /// File format of this Excel document (xlsx, xlsm, xlsb)
        /// </summary>
        int FileFormat { get; }
        /// <summary>
        /// Save this document
        /// </summary>
        /// <param name="SaveAsUI">
        /// bool value determining if to show SaveAs UI
        /// </param>
        /// <param name="Cancel">
        /// Output true if Save has failed
        /// </param>
        /// <returns>true if saved successfully otherwise false</returns>
        bool Save(bool SaveAsUI, ref bool Cancel);
    }
}
