/*
 * Lets a plug-in check and press the five listed Word ribbon buttons.
 */
namespace daldaTia.Work.Tools
{
	public enum WordRibbonButtons
	{
		Open,
		SaveAs,
		SaveAndSync,
		SaveAsNewVersion,
		SaveAsPDF
	}

	public interface IWordRibbon
	{
		bool CanClickButton(WordRibbonButtons button);
		bool ClickButton(WordRibbonButtons button);
	}
}
