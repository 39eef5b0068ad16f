namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Selects which part of the UI to refresh.
    /// </summary>
    public enum EnumUIUpdateType
    {
        /// <summary>
        /// All covers both the ribbon and the backstage.
        /// </summary>
        All,
        RibbonNoBackstage,
        BackstageOnly
    }
}
