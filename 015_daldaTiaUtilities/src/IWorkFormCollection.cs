/*
 * Wraps a Windows Forms FormCollection, as IWorkApplication.GetOpenForms does with
 * Application.OpenForms, and returns each form in a new IWorkForm.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkFormCollection : IfIWorkFormCollection
    {
        private System.Windows.Forms.FormCollection FormCollection { get; set; }

        public IWorkFormCollection( System.Windows.Forms.FormCollection o )
        {
            this.FormCollection = o;
        }

        public System.Windows.Forms.FormCollection Object
        {
            get
            {
                return this.FormCollection;
            }
        }

        public int Count => FormCollection.Count;

        /// <summary>
        /// When no open form has this name, the result is a wrapper around null rather than null
        /// itself; an index out of range throws instead.
        /// </summary>
        public IfIWorkForm this[ string name ] => new IWorkForm( FormCollection[ name ] );

        public IfIWorkForm this[ int index ] => new IWorkForm( FormCollection[ index ] );
    }
}
