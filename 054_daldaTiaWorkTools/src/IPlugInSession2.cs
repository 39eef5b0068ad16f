/*
 * Declares an HTTP session tied to a host, plug-in and factory, with logout, connection state, a
 * web URL prefix, a preferred flag, and normal, protected or read-only document opening.
 */
namespace daldaTia.Work.Tools
{
	using daldaTia.IWInterfaces;

	public interface IPlugInSession2 : IWHttpSession, IWHttpSessionEx
	{
		IPlugInHost Host { get; }
		PlugInBase PlugIn { get; }
		IPlugInSessionFactory Factory { get; }
		void Logout();
		bool Connected { get; }

		string WebUrlPrefix { get; }

		bool OpenDocument(IWDocumentProfile wdoc);
		bool OpenDocumentProtected(IWDocumentProfile wdoc);
		bool OpenDocumentReadOnly(IWDocumentProfile wdoc);

		bool IsPreferred { get; }
	}
}
