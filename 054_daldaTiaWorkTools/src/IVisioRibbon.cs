/*
 * Lets a plug-in check and press the five listed Visio ribbon buttons.
 */
namespace daldaTia.Work.Tools
{
	public enum VisioRibbonButtons
	{
		Open,
		SaveAs,
		SaveAndSync,
		SaveAsNewVersion,
		SaveAsPDF
	}

	public interface IVisioRibbon
	{
		bool CanClickButton(VisioRibbonButtons button);
		bool ClickButton(VisioRibbonButtons button);
	}
}
