using System;
using System.Windows.Forms;

using Microsoft.Office.Tools.Ribbon;

using daldaTia.AddInCommon;
using daldaTia.AddInCommon.UI;
using daldaTia.AddInCommon.Controller.ManageSearch;
using Com.daldaTia.WorkOfficeAddIn.Resources;


namespace Com.daldaTia.WorkOfficeAddIn
{
	/// <summary>
	/// One shot address for updating the Office UI
	/// </summary>
	/// <param name="sender">Object causing the event</param>
	/// <param name="e">Argument of the event</param>
	internal delegate void OnUpdateUIHandler(object sender, OfficeUIEventArgs e);

	/// <summary>
	/// One shot address for Close a Project file
	/// </summary>
	/// <param name="sender">Object causing the event</param>
	/// <param name="e">Argument of the event</param>
	internal delegate void OnOfficeFileCloseHandler(object sender, OfficeDocumentCallbackEventArgs e);

	/// <summary>
	/// One shot address for Open a Project file
	/// </summary>
	/// <param name="sender">Object causing the event</param>
	/// <param name="e">Argument of the event</param> 
	internal delegate void OnOfficeFileOpenHandler(object sender, OfficeDocumentCallbackEventArgs e);
}
