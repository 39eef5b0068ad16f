/*
 * Lets a plug-in check and press PowerPoint ribbon buttons; each BUTTON_ alias holds the value of
 * its plain member, so BUTTON_SAVENSYNC equals SaveAndSync.
 */
namespace daldaTia.Work.Tools
{
	public enum PowerPointRibbonButtons
	{
		Open,
		SaveAs,
		SaveAndSync,
		SaveAsNewVersion,
		SaveAsPDF,
		// The names the PowerPoint ribbon uses.
		BUTTON_OPEN = Open,
		BUTTON_SAVEAS = SaveAs,
		BUTTON_SAVENSYNC = SaveAndSync,
		BUTTON_SAVEASVERSION = SaveAsNewVersion,
		BUTTON_SAVEASFIXEDFORMATDOCUMENT = SaveAsPDF
	}

	public interface IPowerPointRibbon
	{
		bool CanClickButton(PowerPointRibbonButtons button);
		bool ClickButton(PowerPointRibbonButtons button);
	}
}
