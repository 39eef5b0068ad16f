using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.Work
{
	// This eventually will be the publish point of entry into iw-objects
	[ComVisible(true)]
	public enum EPublishedWorkObject
	{
		/// <summary>
		/// The order of these members fixes the integer values COM clients pass in, so new members
		/// belong at the end and existing ones must not be reordered.
		/// </summary>
		DriveDocumentFactory
		, ServerManager
		, WObjects
	}

	[ComVisible(true)]
	[Guid("16D53158-8B25-40D1-A019-5CE6197C4C91")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWorkObjectFactory
	{
		object CreateObject(EPublishedWorkObject e);
	}

	[ComVisible(true)]
	[Guid("DD6F46E5-1900-4A82-959A-5E2FE2F956AB")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("daldaTia.iwComWrapper.WorkObjectFactory")]
	public class WorkObjectFactory : IWorkObjectFactory
	{
		/// <summary>
		/// Returns the published work object selected by the given value, or null if there is none.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public object CreateObject(EPublishedWorkObject e)
		{
			Log.TraceEnter(string.Format("{0}", e));

			object obj = null;
			switch (e)
			{
				case EPublishedWorkObject.DriveDocumentFactory:
					obj = WGlobals.DriveDocumentFactory;
					break;
				case EPublishedWorkObject.ServerManager:
					obj = WGlobals.ServerManager;
					break;
				case EPublishedWorkObject.WObjects:
					obj = WGlobals.WObjects;
					break;
			}

			// Only whether an object was found gets logged, never the object itself.
			string success = obj == null ? "null" : "not null";
			Log.TraceExit(success);

			// A value outside the enumeration matches no case and returns null rather than
			// throwing.
			return obj;
		}
	}
}
