/*
 * Resolves drive documents in two ways: from a local file path, through
 * WDriveDocument.ExtractDrivePath and a drive-agent lookup, or from a document ID. For an ID it
 * chooses one result when the agent returns several, and it refuses results whose first path is
 * too long. A single shared factory is exposed through Instance.
 */
using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System.Linq;
using daldaTia.Common.Properties;

namespace daldaTia.iwObjects
{
	/// <summary>
    /// Class for DriveDocumentFactory
    /// </summary>
	[ComVisible(true)]
	[Guid("CC2054FD-6693-466F-A726-8D2EDD038173")]
	[ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WDriveDocumentFactory")]
    public class WDriveDocumentFactory : IWDriveDocumentFactory
    {
        private static IWDriveDocumentFactory _instance;
        public static IWDriveDocumentFactory Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                return _instance ?? (_instance = new WDriveDocumentFactory());
            }
        }

        /// <summary>
        /// Compared with &gt;=, so a first path of 260 characters or more is refused.
        /// </summary>
        private const int MAX_PATH = 260;

        public IWDriveDocument CreateDocumentByFilePath(string path)
        {
            Log.TraceEnter();
            string apiPath = WDriveDocument.ExtractDrivePath(path);
            // Paths outside the configured drive root yield null here, so no agent call is made.
            if (string.IsNullOrEmpty(apiPath))
            {
                Log.TraceExit("not a valid drive path");
                return null;
            }
            var driveDocument = WRestAgency.DriveAgent.GetDocument(apiPath);
            Log.TraceExit(driveDocument?.DocumentProfile?.ID ?? "");
            return driveDocument;
        }

		public IWDriveDocument CreateDocumentById(string docId)
		{
			return CreateDocumentById(WObject.FromID(docId));
		}

        public IWDriveDocument CreateDocumentById(IWObject wObj)
        {
            Log.TraceEnter();

            // IDs that fail the online-ID format check return null before any agent call.
            if (!WDocument.IsWellFormedIdString(wObj.ID, WDocument.WDocumentIdKind.Online))
            {
                Log.Warn("abort, bad formed document id - " + wObj.ID);
                Log.TraceExit();
                return null;
            }

            IWDriveDocument driveDocument = null;
			IWDriveDocument[] output = WRestAgency.DriveAgent.GetDocument(wObj);

			if (output != null)
			{
				// An exact ID match, ignoring case, wins and stops the loop. Until one is found,
				// the entry with the highest VersionNumber is kept, and ties keep the earlier
				// entry. Example: versions 1, 3, 2 with no exact match pick version 3. An empty
				// array leaves the result null.
				if (output.Length > 1)
				{
					// choose the best match
					foreach (IWDriveDocument driveDoc in output)
					{
						if (driveDoc.DocumentProfile.ID.Equals(wObj.ID, StringComparison.OrdinalIgnoreCase))
						{
							driveDocument = driveDoc;
							break;
						}

						if (driveDocument == null)
						{
							driveDocument = driveDoc;
						}
						else if (driveDoc.DocumentProfile.VersionNumber > driveDocument.DocumentProfile.VersionNumber)
						{
							driveDocument = driveDoc;
						}
					}
				}
				else if (output.Length == 1)
				{
					driveDocument = output[0];
				}
			}

            // Throws NotSupportedException rather than returning a document whose first path
            // reaches MAX_PATH. A null result or one without paths skips this check.
            if (driveDocument?.Paths != null && driveDocument.Paths.Any() && driveDocument.Paths[0].Length >= MAX_PATH)
            {
                throw new NotSupportedException(LocalizableResources.ERROR_LONG_PATH_NAME);
            }

            string pathItem = driveDocument?.Paths != null && driveDocument.Paths.Any()
                              ? driveDocument.Paths[0]
                              : "null";
            Log.TraceExit(pathItem ?? "");
            return driveDocument;
		}
    }
}
