/*
 * Hands COM clients the process-wide WServerMgr singleton, publishing any failure to reach it and
 * returning null instead of throwing.
 */
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.Work
{
	[ComVisible(true)]
	[Guid("732884BC-7E7C-439E-BADE-A51FE9C48295")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWServerMgrFactory
	{
		object GetServerMgr();
	}

	[ComVisible(true)]
	[Guid("4D002A28-14CE-43E7-B6B3-F770FB527706")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("daldaTia.iwComWrapper.WServerMgrFactory")]
	public class WServerMgrFactory : IWServerMgrFactory
	{
		#region Implementation of IWServerMgrFactory

		/// <summary>
		/// Implemented explicitly, so the method is reachable only through IWServerMgrFactory,
		/// which is how COM clients call it.
		/// </summary>
		object IWServerMgrFactory.GetServerMgr()
		{
			Log.TraceEnter();
			IWServerMgr serverMgr = null;
			try
			{
				return WServerMgr.Instance;
			}
			catch (Exception ex)
			{
				// The exception is recorded and swallowed, so the COM caller gets null rather than
				// an error.
				WProdCloudLog.PublishException(ExceptionType.Record_State
					, ex
					, "There was a failure to obtain the singleton WServerMgr instance.");
			}
			Log.TraceExit(string.Format("serverMgr is not null: {0}", serverMgr != null));
			return serverMgr;
		}

		#endregion Implementation of IWServerMgrFactory
	}
}
