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
        SaveAsPDF,
        // The names the Excel ribbon uses.
        BTN_OPEN_FROM_DALDATIA = Open,
        BTN_SAVE_AS_DALDATIA = SaveAs,
        BTN_SAVE_DALDATIA_NSYNC = SaveAndSync,
        BTN_SAVE_AS_NEW_VERSION = SaveAsNewVersion,
        BTN_SAVE_NSYNC_AS_PDF = SaveAsPDF
    }
}
