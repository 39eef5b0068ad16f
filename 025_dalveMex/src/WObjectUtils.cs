/*
 * Turns a folder into its path inside its workspace by asking a REST object cache, and returns the
 * workspace through an out parameter.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using System;

namespace dalveMex
{
	public static class WObjectUtils
	{
		public static class Folders
		{
			public static string GetFolderPath(IWFolder folder)
			{
				IWWorkspace workspace;
				return GetFolderPath(folder, out workspace);
			}

			/// <summary>
			/// Returns String.Empty when no REST client is registered for the folder's ID. A new
			/// cache is created for each call unless the caller passes one in.
			/// </summary>
			public static string GetFolderPath(IWFolder folder, out IWWorkspace workspace, RESTObjectCache RESTCache = null)
			{
				string path = String.Empty;
				string relativePath = String.Empty;
				workspace = null;

				var restClient = ConnectionMgr.GetRestClientByObjectID(folder.ID);
				if (restClient != null)
				{
					if (RESTCache == null)
						RESTCache = new RESTObjectCache();
					RESTCache.GetFolderPath(restClient, new WObject(folder.Database, folder.ID), out path, out workspace);
					// Strips leading backslashes, so "\\A\\B" becomes "A\\B"; if the cache returns
					// a null path, the result is null.
					relativePath = path?.TrimStart("\\".ToCharArray());
				}

				return relativePath;
			}
		}
	}
}
