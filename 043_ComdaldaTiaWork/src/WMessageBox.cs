/*
 * Exposes error and question dialogs to COM clients through a dual interface, forwarding each call
 * unchanged to iwErrorBox or iwMessageBox. Question results are cast to int so that COM callers
 * receive a plain integer rather than the dialog's own result type.
 */
using daldaTia.iwObjects;
using System.Runtime.InteropServices;

namespace Com.daldaTia.Work
{
	[ComVisible(true)]
	[Guid("9FE65DE4-D4F9-4668-A8E4-7A2FE30A8418")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWMessageBox
	{
		void DisplayMessageWithDetails(string message, string details);
		int DisplayQuestion(string message);
		int DisplayQuestionAndHideButtons(string message, bool button1Visible, bool button2Visible, bool button3Visible);
		int DisplayQuestionAndCustomizeButtons(string message, bool button1Visible, string button1Text, bool button2Visible, string button2Text, bool button3Visible, string button3Text);
	}

	/// <summary>
	/// With ClassInterfaceType.None, COM clients see only the members of IWMessageBox, not a
	/// generated class interface.
	/// </summary>
	[ComVisible(true)]
	[Guid("32B844C4-FF8E-49C3-A6E5-D2F223E82BED")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("daldaTia.iwComWrapper.WMessageBox")]
	public class WMessageBox : IWMessageBox
	{
		public void DisplayMessageWithDetails(string message, string details)
		{
			iwErrorBox.Show(message, details, true);
		}

		public int DisplayQuestion(string message)
		{
			return (int)iwMessageBox.Show(message);
		}

		public int DisplayQuestionAndHideButtons(string message, bool button1Visible, bool button2Visible, bool button3Visible)
		{
			// Null button texts are passed here, so callers of this variant choose only which
			// buttons are visible, unlike the customizing variant below.
			return (int)iwMessageBox.Show(message, button1Visible, null, button2Visible, null, button3Visible, null);
		}

		public int DisplayQuestionAndCustomizeButtons(string message, bool button1Visible, string button1Text, bool button2Visible, string button2Text, bool button3Visible, string button3Text)
		{
			return (int)iwMessageBox.Show(message, button1Visible, button1Text, button2Visible, button2Text, button3Visible, button3Text);
		}
	}
}
