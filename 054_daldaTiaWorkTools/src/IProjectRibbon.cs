/*
 * Lets a plug-in check and press Project ribbon buttons, with no BUTTON_ aliases.
 */
namespace daldaTia.Work.Tools
{
	public enum ProjectRibbonButtons
	{
		Open,
		SaveAs,
		SaveAndSync,
		SaveAsNewVersion,
		SaveAsPDF
	}

	public interface IProjectRibbon
	{
		bool CanClickButton(ProjectRibbonButtons button);
		bool ClickButton(ProjectRibbonButtons button);
	}
}
