/*
 * Shows a modal warning prompt that offers to repair or extract an Excel workbook, or cancel, and
 * maps each button to a DialogResult. A replaceable static factory lets a plug-in form stand in
 * for the built-in one, and ExcelRepairExtractMessageBox wraps the factory and dialog into one
 * call.
 */
using daldaTia.iwObjects;
using System;
using System.Drawing;
using System.Windows.Forms;
using Com.daldaTia.WorkAddInRes;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    public class ExcelRepairExtractForm : LocalizableExcelRepairExtractForm, IfiwExcelRepairExtractForm
    {
        /// <summary>
        /// Public, static and assignable so the factory can be swapped; the default asks
        /// WUIPluginLoader first and falls back to this form when it returns null.
        /// </summary>
        public static Func<IfiwExcelRepairExtractForm> CreateInstance = () => 
        { 
            IfiwExcelRepairExtractForm inst = WUIPluginLoader.Load<IfiwExcelRepairExtractForm>();
            if (inst == null)
            {
                inst = new ExcelRepairExtractForm();
            }
            return inst;
        };

        public ExcelRepairExtractForm()
        {
            this.buttonRepair.Click += new EventHandler(this.buttonRepair_Click);
            this.buttonExtract.Click += new EventHandler(this.buttonExtract_Click);
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.Load += new EventHandler(this.ExcelRepairExtractPrompt_Load);
        }

        void ExcelRepairExtractPrompt_Load(object sender, EventArgs e)
        {
            // The stock system warning icon is set at load time.
            this.pictureBox1.Image = SystemIcons.Warning.ToBitmap();
        }

        void buttonRepair_Click(object sender, EventArgs e)
        {
            // Repair maps to Yes, Extract to No and Cancel to Cancel; callers of
            // ExcelRepairExtractMessageBox.Show branch on these values.
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        void buttonExtract_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The explicit interface member routes the call to the modal Form.ShowDialog.
        /// </summary>
        DialogResult IfiwExcelRepairExtractForm.ShowDialog()
        {
            return base.ShowDialog();
        }
    }

    public class ExcelRepairExtractMessageBox
    {
        ///<summary>
        ///Show a daldaTia standard message box
        ///</summary>
        public static DialogResult Show()
        {
            // Each call gets a new instance from the factory.
            return ExcelRepairExtractForm.CreateInstance().ShowDialog();
        }
    }
}
