/*
 * Declares an enumerable, indexed list of sessions that can be looked up by item or server name,
 * with LogoutAll, a preferred session and a sessions factory.
 */
namespace daldaTia.Work.Tools
{
	using System.Collections.Generic;

	public interface IPlugInSessions : IEnumerable<IPlugInSession2>
	{
		int Count { get; }
		IPlugInSession2 this[int index] { get; }
		void Add(IPlugInSession2 session);
		void Clear();
		bool Contains(IPlugInSession2 item);
		int IndexOf(IPlugInSession2 item);
		int IndexOf(string serverName);
		void LogoutAll();
		IPlugInSessionsFactory Factory { get; }
		IPlugInSession2 PreferredSession { get; }
	}
}
