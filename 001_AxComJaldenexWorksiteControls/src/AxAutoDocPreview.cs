using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace AxCom.Jaldenex.Worksite.Controls {
    /// <summary>
    /// The class id given here identifies the hosted ActiveX control and must stay identical to the
    /// one passed to the base constructor.
    /// </summary>
    [DesignTimeVisibleAttribute(true)]
    [ClsidAttribute("{45ee8354-947b-452c-8647-155fb5bbb0fe}")]
    public class AxAutoDocPreview : AxHost {

        private Com.Jaldenex.Worksite.Controls._DAutoDocPreview ocx = null;

        private AxAutoDocPreviewEventMulticaster eventMulticaster = null;

        private AxHost.ConnectionPointCookie cookie = null;

        /// <summary>
        /// The string passed to the base class must match the ClsidAttribute above, since AxHost
        /// creates the control from it.
        /// </summary>
        public AxAutoDocPreview():
                base("45ee8354-947b-452c-8647-155fb5bbb0fe") {
        }

        public virtual void ViewDocument(string filePath, string xmlWordsOrPhrases, bool bDeleteFileOnClose) {
            // Every wrapper checks ocx first, because it stays null until the ActiveX control has
            // been created and its interface attached.
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ViewDocument", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The file path, the XML of words or phrases to highlight and the delete-on-close flag
            // are passed to the control unchanged.
            ocx.ViewDocument(filePath, xmlWordsOrPhrases, bDeleteFileOnClose);
        }

        public virtual void FindHiliteNext() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("FindHiliteNext", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.FindHiliteNext();
        }

        public virtual void ClearView() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ClearView", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ClearView();
        }

        public virtual void ShowEmailSubject(bool bShow) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ShowEmailSubject", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ShowEmailSubject(bShow);
        }

        public virtual void SetViewerMode(int iViewerMode) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetViewerMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The mode number is passed through unchecked, so the control alone decides which
            // values are accepted.
            ocx.SetViewerMode(iViewerMode);
        }

        public virtual void GetViewerInstanceHandle(ref int plWndHandle) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("GetViewerInstanceHandle", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The handle is returned through the ref argument as a 32-bit int.
            ocx.GetViewerInstanceHandle(ref plWndHandle);
        }

        /*
        * Get an Indication if the printing is enabled for the current document being viewed.
        * Set to TRUE if printing is available, FALSE otherwise
        */
        public virtual void IsPrintEnabled(ref bool pbPrintEnabled) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsPrintEnabled", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The result comes back through the ref argument; the caller's value is only
            // meaningful after the call returns.
            ocx.IsPrintEnabled(ref pbPrintEnabled);
        }

        /*
        * Get an Indication if the Print Setup is enabled ( ie, if there is any document being viewed in
        * the DocPreview Control ).
        * Set to TRUE if printsetup is available, FALSE otherwise
        */
        public virtual void IsPrintSetupEnabled(ref bool pbPrintSetupEnabled) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("IsPrintSetupEnabled", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The result is reported through the ref argument, as with IsPrintEnabled.
            ocx.IsPrintSetupEnabled(ref pbPrintSetupEnabled);
        }

        /*
        * Brings up the Print Setup Dialog Box
        */
        public virtual void PrintSetup() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("PrintSetup", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.PrintSetup();
        }

        /*
        * Performs the actual printing of the currently displayed document.
        */
        public virtual void PrintDocument() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("PrintDocument", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.PrintDocument();
        }

        /*
        Searches for text in the document currently displayed in the control.

        bstrSearchString - The search string
        vbEntireScope - Indicates if the search is to be performed in the entire document or not. TRUE means 
                        yes, FALSE means no - search from current caret position
        vbMatchCase - Indicate true / false for matching case.
        vbFindBackward - Indicate true / false for searching backward instead of the normal forward search.
        */
        public virtual void SearchText(string bstrSearchString, bool vbEntireScope, bool vbMatchCase, bool vbFindBackward) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SearchText", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SearchText(bstrSearchString, vbEntireScope, vbMatchCase, vbFindBackward);
        }


        /// <summary>
        /// The CreateSink is called automatically by the AxHost class at the appropriate time. The class is not called by user code.
        /// This method creates a new instance of the helper class that implements the event interface and then creates
        /// a connection point so that inbound calls can be received.
        /// </summary>

        protected override void CreateSink() {
            try {
                // A new multicaster is created each time the sink is built, so the AxHost keeps
                // hold of only the latest one.
                eventMulticaster = new AxAutoDocPreviewEventMulticaster(this);
                // The sink is attached to the interface stored by AttachInterfaces, so this relies
                // on ocx already being set; any failure is swallowed and the control then runs
                // without events.
                cookie = new AxHost.ConnectionPointCookie(this.ocx, eventMulticaster, typeof(Com.Jaldenex.Worksite.Controls._DAutoDocPreviewEvents));
            } catch (Exception ) {
            }
        }

        /// <summary>
        /// The DetachSink is called automatically by the AxHost class at the appropriate time.
        /// This method breaks the connection point that has been created.
        /// </summary>

        protected override void DetachSink() {
            try {
                // If CreateSink failed, cookie is still null; the resulting exception is
                // swallowed, so detaching never throws.
                cookie.Disconnect();
            } catch (Exception ) {
            }
        }

        /// <summary>
        /// This method is called by the AxHost class to obtain the interface of the hosted ActiveX control,
        /// which is retrieved at runtime with the GetOcx method.
        /// </summary>

        protected override void AttachInterfaces() {
            try {
                // A failed cast or GetOcx call is swallowed and leaves ocx null, so every wrapper
                // method then throws InvalidActiveXStateException instead of failing here.
                this.ocx = ((Com.Jaldenex.Worksite.Controls._DAutoDocPreview)(this.GetOcx()));
            } catch (Exception ) {
            }
        }
    }

    /// <summary>
    /// This class implements the event interface of the Ocx so that a connection point can be created for it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxAutoDocPreviewEventMulticaster : Com.Jaldenex.Worksite.Controls._DAutoDocPreviewEvents {

        /// <summary>
        /// The multicaster keeps a reference to the control that owns it.
        /// </summary>
        private AxAutoDocPreview parent;

        /// <summary>
        /// A constructor that takes the parent as an argument.
        /// </summary>
        public AxAutoDocPreviewEventMulticaster(AxAutoDocPreview parent) {
            this.parent = parent;
        }
    }
}
