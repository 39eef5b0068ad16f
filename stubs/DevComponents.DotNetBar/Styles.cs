// Stand-in for DevComponents DotNetBar's style enums: only the members part 019 sets. WinForms
// draws the stand-in buttons in its own style, so they are kept and not applied.
namespace DevComponents.DotNetBar
{
    public enum eButtonColor
    {
        BlueOrb
    }

    public enum eHotTrackingStyle
    {
        Image
    }

    public enum eDotNetBarStyle
    {
        StyleManagerControlled
    }
}
