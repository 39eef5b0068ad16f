/*
 * Dual COM contract for the add-in's file actions: handling Office and command actions, opening a
 * file by id, and saving to daldaTia. The action methods report the files involved and an opaque
 * tag through out parameters. They may change the requested operation through ref op. The open and
 * save methods signal cancellation through ref Cancel.
 */
using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("F80BD463-94FB-47F5-BFAE-853622AA5B34"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWAddinCommon
	{
		void OnMSOfficeAction(
			string id,
			bool uiVisible,
			ref IWEnumAttemptFileOperation op,
			out IWAddinFiles wFiles4Op,
			out object tag4Op,
			ref bool Cancel);

		void OnCommandAction(
			string rId,
			bool uiVisible,
			ref IWEnumAttemptFileOperation op,
			out IWAddinFiles wFiles,
			out object tag4Op);

		void OnCommandAction(
			string rId,
			string fileID,
			bool uiVisible,
			ref IWEnumAttemptFileOperation op,
			out IWAddinFiles wFiles,
			out object tag4Op);

        IWAddinFiles OpenFromWorkSite(
			IWContextItems contextItems,
			string fileID,
			bool uiVisible,
			ref IWEnumAttemptFileOperation enumOpenType,
			ref bool Cancel);

        IWAddinFile SavenSyncTodaldaTia(
			ref bool Cancel);

		IWDocument SaveTodaldaTia(
			IWEnumSaveDisposition saveDispType,
			string destinationFolderID,
			ref bool Cancel);

		/// <summary>
		/// Fuller overload that adds context items and a UI-visibility switch to the three-argument
		/// form.
		/// </summary>
		IWDocument SaveTodaldaTia(
			IWContextItems contextItems,
			IWEnumSaveDisposition saveDispType,
			bool isUIVisible,
			string destinationFolderID,
			ref bool Cancel);
	}
}
