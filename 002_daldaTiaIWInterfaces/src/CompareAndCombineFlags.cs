namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Flags for compare and combine.
    /// Host set the default value for each key.
    /// Some typical scenarios:
    /// [1] Typical 'Compare' operation:
    /// Combine Revisions		silently
    /// Treat lists				FALSE
    /// White space				TRUE		<------ consider white space
    /// Table Cell Mark			TRUE  		<------ consider mark deleted when a table cell was deleted
    /// Frames					n/a
    /// Headers					TRUE		<------ consider text in headers
    /// Footnotes				TRUE 		<------ consider text in footnotes/endnotes
    /// Textboxes				TRUE 		<------ consider text in textboxes
    /// Fields					TRUE 		<------ insert field result not the field itself
    /// Comments				FALSE
    /// 
    /// [2] Typical 'Combine Document' operation:
    /// Combine Revisions		Ask every time 
    /// Treat lists				TRUE		<------ treat Autonumbered list as regular text
    /// White space				TRUE		<------ consider white space
    /// Table Cell Mark			TRUE 		<------ consider mark deleted when a table cell was deleted
    /// Frames					n/a
    /// Headers					FALSE		<------ don't consider text in headers
    /// Footnotes				TRUE 		<------ consider text in footnotes/endnotes
    /// Textboxes				TRUE 		<------ consider text in textboxes
    /// Fields					TRUE		<------ insert field result not the field itself
    /// Comments				FALSE		<------ don't consider comments
    /// 
    /// Ask 'Combine Document' operation is really specific for Comare Documents control.
    /// </summary>
    public enum CompareAndCombineFlags : int
    {
        /// <summary>
        /// During the file compare, treat changes in font and paragraph formatting,
        /// or the local context of a style, as differences. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareFormatting = 0,
        /// <summary>
        /// During the file compare, detect blocks of text that were moved. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareMoves = 1,
        /// <summary>
        /// During the file compare, detect changes in the case of letters. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareCaseChanges = 2,
        /// <summary>
        /// During the file compare, treat changes in the end-of-paragraph (spacing) characters as differences. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareWhiteSpace = 3,
        /// <summary>
        /// During the file compare, treat the end-of-cell marks in a table as if they were actual table cells [i.e., do not ignore table cell deletion operations]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareTables = 4,
        /// <summary>
        /// During the file compare, compare headers [in addition to primary body text]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareHeaders = 5,
        /// <summary>
        /// During the file compare, compare footnotes [in addition to the primary document body]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareFootnotes = 6,
        /// <summary>
        /// During the file compare, compare textboxes [in addition to primary body text]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareTextboxes = 7,
        /// <summary>
        /// During the file compare, compare the field codes. If the result value [but not the field code] changes, ignore this difference [tho' apply updated field codes]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareFields = 8,
        /// <summary>
        /// During the file compare, compare comments [as regular body text]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        CompareComments = 9,
        /// <summary>
        /// Specify that the resultant compare revisions should not include any "Comparison Warnings" [comments added by Word during the Compare operation that identify areas in the source documents that could not be properly compared]. BOOLEAN value TRUE = 1, FALSE = 0.
        /// </summary>
        IgnoreAllComparisonWarnings = 10,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CaseChanges = CompareCaseChanges,
        Fields = CompareFields,
        Footnotes = CompareFootnotes,
        Formatting = CompareFormatting,
        Headers = CompareHeaders,
        Tables = CompareTables,
        Textboxes = CompareTextboxes,
        WhiteSpace = CompareWhiteSpace,
    }
}
