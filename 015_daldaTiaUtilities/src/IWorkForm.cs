/*
 * Wraps a Windows Forms Form and forwards Modal, Handle and TopMost to it. FromHandle looks up the
 * control that owns a window handle and returns a wrapper only when that control is a Form; an
 * unknown handle or a control that is not a form gives null.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkForm : IfIWorkForm
    {
        private System.Windows.Forms.Form Form { get; set; }

        public IWorkForm( System.Windows.Forms.Form o )
        {
            this.Form = o;
        }

        public System.Windows.Forms.Form Object
        {
            get
            {
                return this.Form;
            }
        }

        public bool Modal => Form.Modal;

        /// <summary>
        /// Reading Form.Handle creates the native window if it does not exist yet.
        /// </summary>
        public IntPtr Handle => Form.Handle;

        public bool TopMost
        {
            get => Form.TopMost;
            set => Form.TopMost = value;
        }

        public static System.Func<IntPtr, IfIWorkForm> FromHandle { get; set; } = ( handle ) =>
          Control.FromHandle( handle ) is System.Windows.Forms.Form f ? new IWorkForm( f ) : ( IfIWorkForm )null;
    }
}
