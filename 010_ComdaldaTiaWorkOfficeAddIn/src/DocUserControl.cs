/*
 * A Windows Forms user control that acts as a task pane host for one document, carrying its full
 * name, a ribbon ID and the action handler. Instances come only from CreateInstance, because the
 * constructor is private.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public class DocUserControl : UserControl, IWAddinTaskPaneHost
    {
        IContainer components;

        /// <summary>
        /// The object initializer runs after the private constructor, so InitializeComponent has
        /// finished before the three properties are set.
        /// </summary>
        public static IWAddinTaskPaneHost CreateInstance(string docFullName, string ribbonID, IWWrapAddinCommon handler)
        {
            return new DocUserControl { ActionHandler = handler, RibbonID = ribbonID, DocumentFullName = docFullName };
        }

        public string DocumentFullName { get; set; }
        public string RibbonID { get; private set; }
        public IWWrapAddinCommon ActionHandler { get; private set; }
        DocUserControl()
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
