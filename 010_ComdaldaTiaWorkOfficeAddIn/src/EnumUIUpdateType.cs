/*
 * Names the UI update scopes. The aliases share the three base values, so code cannot tell
 * eEnableCommands from eDisableCommands.
 */
namespace Com.daldaTia.WorkOfficeAddIn
{
    public enum EnumUIUpdateType
    {
        All,
        RibbonNoBackstage,
        BackstageOnly,
        // Names the host ribbons and connect classes use.
        eEnableCommands = All,
        eDisableCommands = All,
        PaneVisibilityUpdateType = RibbonNoBackstage,
        IS_UT_MISC = RibbonNoBackstage,
        PaneRefreshUpdateType = BackstageOnly,
        IS_UT_WBS = BackstageOnly
    }
}
