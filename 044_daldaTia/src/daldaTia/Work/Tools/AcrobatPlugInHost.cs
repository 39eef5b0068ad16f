using System;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Plug-in host inside Acrobat: the native Acrobat plug-in reports its document events as
    /// action numbers (SupportedActions) through WAddinAcrobatPlugInHost, which raises them here.
    /// </summary>
    public class AcrobatPlugInHost : WPlugInHost, IAcrobatPlugInHost
    {
        /// <summary>
        /// The action numbers the native plug-in sends: keep the order.
        /// </summary>
        public enum SupportedActions
        {
            OnPlugInStartup,
            OnPlugInShutdown,
            OnDocumentDidOpen,
            OnDocumentWillSave,
            OnDocumentDidSave,
            OnDocumentWillClose,
            OnDocumentDidClose,
            OnPrintWillBegin,
            OnPrintDidEnd
        };

        public event WOfficeEventHandler PDDocDidOpen;
        public event WOfficeEventHandler PDDocWillSave;
        public event WOfficeEventHandler PDDocDidSave;
        public event WOfficeEventHandler PDDocWillClose;
        public event WOfficeEventHandler PDDocDidClose;
        public event WOfficeEventHandler AVDocWillPrint;
        public event WOfficeEventHandler AVDocDidPrint;

        public override bool LoadPlugIns()
        {
            return LoadPlugIns("acrobat");
        }

        protected override MulticastDelegate MapToActionDelegate(object actionEnum)
        {
            SupportedActions en;

            try
            {
                en = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
            }
            catch
            {
                return base.MapToActionDelegate(actionEnum);
            }

            switch (en)
            {
                case SupportedActions.OnDocumentDidOpen: return PDDocDidOpen;
                case SupportedActions.OnDocumentWillSave: return PDDocWillSave;
                case SupportedActions.OnDocumentDidSave: return PDDocDidSave;
                case SupportedActions.OnDocumentWillClose: return PDDocWillClose;
                case SupportedActions.OnDocumentDidClose: return PDDocDidClose;
                case SupportedActions.OnPrintWillBegin: return AVDocWillPrint;
                case SupportedActions.OnPrintDidEnd: return AVDocDidPrint;
            }

            Log.Error(string.Format("not supported action: {0}", en));
            return null;
        }
    }
}
