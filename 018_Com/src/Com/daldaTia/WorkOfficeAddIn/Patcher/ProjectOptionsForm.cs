/*
 * Shows export options for a project, reading saved ExportProjectParameters into checkboxes and a
 * date-range choice, then writing the user's choices back. The Load handler creates parameters if
 * none were supplied and fills the controls. The two radio buttons switch the date pickers on or
 * off. OnOk copies the control states into ExportParams and persists them, so it relies on Load
 * having run first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
	[ExcludeFromCodeCoverage]
	[ComVisible(false)]
	public class ProjectOptionsForm: LocalizableProjectOptionsForm
	{
		public ProjectOptionsForm()
		{
			Load += new EventHandler(ProjectOptionsForm_Load);
			// CheckedChanged fires on both radio buttons when the selection moves, so each handler
			// acts only when its own button becomes checked.
			radioButtonAll.CheckedChanged += new EventHandler(RadioButtonAll_CheckedChanged);
			radioButtonFrom.CheckedChanged += new EventHandler(RadioButtonFrom_CheckedChanged);
		}

		private void RadioButtonFrom_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonFrom.Checked)
			{
				dtPickerFromDate.Enabled = true;
				dtPickerToDate.Enabled = true;
			}
		}

		private void RadioButtonAll_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonAll.Checked)
			{
				dtPickerFromDate.Enabled = false;
				dtPickerToDate.Enabled = false;
			}
		}

		private void ProjectOptionsForm_Load(object sender, EventArgs e)
		{
			// A caller may supply parameters beforehand; otherwise a fresh instance is created and
			// then filled from stored settings.
			if (ExportParams == null)
				ExportParams = new ExportProjectParameters();

			ExportParams.Load();
			cbDocumentProperties.Checked = ExportParams.IncludeDocProperties;
			cbDocumentShowingMarkup.Checked = ExportParams.IncludeDocumentMarkup;
			cbArchiveFormat.Checked = ExportParams.ArchiveFormat;
			// If either date is missing, "all" is selected. A range is selected only when both
			// dates are stored.
			if(ExportParams.FromDate == null || ExportParams.ToDate == null)
			{
				radioButtonAll.Checked = true;
				dtPickerFromDate.Enabled = false;
				dtPickerToDate.Enabled = false;
			}
			else
			{
				radioButtonFrom.Checked = true;
				dtPickerFromDate.Enabled = true;
				dtPickerToDate.Enabled = true;

				if (ExportParams.FromDate != null)
				{
					DateTime temp = (DateTime)Convert.ChangeType(ExportParams.FromDate, typeof(DateTime));
					// MinValue and MaxValue lie outside a DateTimePicker's allowed range and would
					// throw, so the picker keeps its current value instead.
					if (temp != DateTime.MinValue && temp != DateTime.MaxValue)
						dtPickerFromDate.Value = temp;
				}

				if (ExportParams.ToDate != null)
				{
					DateTime temp = (DateTime)Convert.ChangeType(ExportParams.ToDate, typeof(DateTime));
					if (temp != DateTime.MinValue && temp != DateTime.MaxValue)
						dtPickerToDate.Value = temp;
				}
			}
		}

		public Microsoft.Office.Interop.MSProject.Project Doc2Convert { get; set; }

		public ExportProjectParameters ExportParams { get; set; }

		private void updateParams()
		{
			ExportParams.ArchiveFormat = cbArchiveFormat.Checked;

			if (radioButtonAll.Checked)
			{
				// Null dates are what Load reads back as "all", so the choice survives a round
				// trip.
				ExportParams.FromDate = null;
				ExportParams.ToDate = null;
			}
			else if (radioButtonFrom.Checked)
			{
				ExportParams.FromDate = dtPickerFromDate.Value;
				ExportParams.ToDate = dtPickerToDate.Value;
			}

			ExportParams.IncludeDocProperties = cbDocumentProperties.Checked;
			ExportParams.IncludeDocumentMarkup = cbDocumentShowingMarkup.Checked;
			ExportParams.ArchiveFormat = cbArchiveFormat.Checked;
		}

		public void OnOk()
		{
			updateParams();
			ExportParams.Persist();
		}
	}
}
