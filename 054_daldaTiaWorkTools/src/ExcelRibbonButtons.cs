namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Ordinal values for menu command buttons in the Work for Excel ribbon. 
    /// </summary>
    public enum ExcelRibbonButtons
    {
        /// <summary>
        /// The members take implicit ordinals starting at 0, so inserting or reordering them
        /// changes the value of every later button.
        /// </summary>
        Open,
        SaveAs,
        SaveAndSync,
        SaveAsNewVersion,
        SaveAsPDF
    }
}
