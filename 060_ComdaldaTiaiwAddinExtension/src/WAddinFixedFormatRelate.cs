using System;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
	/// <summary>
	/// Relates the fixed-format (PDF) copy saved from a document to that document on its server.
	/// </summary>
    public class WAddinFixedFormatRelate : IWAddinRelateDocuments
    {
        /// <returns>0 when related, -1 otherwise.</returns>
        public int RelateFixedFormatDocument(IWDocument sourceDocument, IWDocument fixedFormatDocument)
        {
            Log.TraceEnter();
            int ret = -1;
            try
            {
                IWDaldaTiaServer server = WServerMgr.Instance.GetServerByID(sourceDocument?.ID) ?? sourceDocument?.Server;
                if (server?.RestAgency?.DocumentAgent?.RelateFixedFormatDocument(sourceDocument, fixedFormatDocument) ?? false)
                {
                    ret = 0;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.DebugException, ex, nameof(RelateFixedFormatDocument));
            }
            Log.TraceExit(ret.ToString());
            return ret;
        }
    }
}
