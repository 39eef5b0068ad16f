/*
 * Wraps a drive-synced copy of a server document. Parse turns a DriveDocProfile into a
 * WDriveDocument whose properties are read-only from outside, builds its WDocument profile from
 * the server metadata, and then copies the server checkout details onto that profile. The instance
 * methods act only on the first entry of Paths. They translate it through ExtractDrivePath into a
 * drive-relative path and return the result of the matching WRestAgency.DriveAgent call.
 * ExtractDrivePath is public and static because the factory uses the same translation to look
 * documents up by file path, and it reads the drive settings on every call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.Work.RestServices;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Class for DriveDocument
    /// </summary>
    [ComVisible(true)]
    [Guid("EADD9E3F-CF34-4EFA-A749-C1866312C460")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WDriveDocument")]
    [DefaultMember("Name")]
    public class WDriveDocument : IWDriveDocument
    {
        public IWDocument DocumentProfile { get; private set; }

        public string ServerUrl { get; private set; }

        public string[] Paths { get; private set; }

        public string Name { get; private set; }

        public long Size { get; private set; }

        public string Hash { get; private set; }

        public DateTime CreatedDate { get; private set; }

        public DateTime ModifiedDate { get; private set; }

        public bool Updated { get; private set; }

        public bool ServerUpdated { get; private set; }

        public bool InUse { get; private set; }

        public bool CheckedOutLocally { get; private set; }

        public bool Downloaded { get; private set; }

        /// <summary>
        /// Returns null when IsValidInput rejects the input or when anything during construction
        /// throws. The exception is logged and not rethrown, so callers must check for null.
        /// </summary>
        public static IWDriveDocument Parse(DriveDocProfile input)
        {
            Log.TraceEnter();
            WDriveDocument output = null;
            try
            {
                if (IsValidInput(input))
                {
                    output = new WDriveDocument()
                    {
                        DocumentProfile = new WDocument(input.ServerMetaData, input.ServerUrl),
                        Paths = input.Paths,
                        ServerUrl = input.ServerUrl,
                        Name = input.Name,
                        Size = input.Size,
                        Hash = input.Hash,
                        CreatedDate = input.CreatedDate,
                        ModifiedDate = input.ModifiedDate,
                        Updated = input.Updated,
                        ServerUpdated = input.ServerUpdated,
                        InUse = input.InUse,
                        CheckedOutLocally = input.CheckedOutLocally,
                        Downloaded = input.Downloaded,
                    };

                    // Runs after the object initializer, so the profile already exists.
                    // ApplyCheckoutInfo makes no changes if the converted checkout info is null.
                    ApplyCheckoutInfo(output.DocumentProfile, WRestConvert.ToWCheckoutInfo(input.ServerMetaData.CheckoutInfo));
                }
                
            }
            catch(Exception oException)
            {
                Log.PublishException(ExceptionType.Error, oException, "");
            }

            // The null-conditional chain stops at output, so a null result logs just " - " instead
            // of throwing. When output is set, IsValidInput has guaranteed that Paths has at least
            // one element.
            Log.TraceExit(output?.DocumentProfile?.ID + " - " + output?.Paths[0]);

            return output;
        }

        /// <summary>
        /// Whenever checkout info is present, the profile is forced to in use and checked out, and
        /// an existing in_use_by is kept. The remaining checkout fields and the checkout user name
        /// attribute are overwritten.
        /// </summary>
        private static void ApplyCheckoutInfo(IWDocument wdoc, IWCheckoutInfo docCheckoutInfo)
        {
            if (wdoc == null || docCheckoutInfo == null)
            {
                return;
            }

            if (!wdoc.InUse)
            {
                wdoc.InUse = true;
            }

            if (!wdoc.IsCheckedOut)
            {
                wdoc.IsCheckedOut = true;
            }

            if (string.IsNullOrEmpty(wdoc.in_use_by))
            {
                wdoc.in_use_by = docCheckoutInfo.in_use_by;
            }

            wdoc.checkout_path = docCheckoutInfo.checkout_path;
            wdoc.checkout_location = docCheckoutInfo.checkout_location;
            wdoc.checkout_due_date = docCheckoutInfo.checkout_due_date;
            wdoc.checkout_date = docCheckoutInfo.checkout_date;
            wdoc.checkout_comments = docCheckoutInfo.checkout_comment;
            wdoc.SetAttributeByID(WSProfileAttributeID.WS_ATTR_CHECKOUT_USER_NAME, docCheckoutInfo.in_use_by_description);
        }

        /// <summary>
        /// Requires a non-null input, a non-empty server document ID and at least one path. Each
        /// rejection is logged at debug level.
        /// </summary>
        private static bool IsValidInput(DriveDocProfile input)
        {
            if (input == null)
            {
                Log.Debug("invalid input: null object");
                return false;
            }

            if (string.IsNullOrEmpty(input.ServerMetaData?.Id))
            {
                Log.Debug("invalid input: missing document id");
                return false;
            }

            if (input.Paths == null || !input.Paths.Any())
            {
                Log.Debug("invalid input: missing drive document path");
                return false;
            }

            return true;
        }

        public bool TakeOffline()
        {
            Log.TraceEnter();

            if (Paths == null || !Paths.Any())
            {
                Log.TraceExit("false, reason: empty path");
                return false;
            }

            // Only the first path is used. If ExtractDrivePath rejects it, the null result is
            // logged and still passed to the agent.
            string drivePath = ExtractDrivePath(Paths[0]);
            Log.Debug("take drive document offline, drive path: " + drivePath);

            var result = WRestAgency.DriveAgent.TakeOffline(drivePath);

            Log.TraceExit($"{result}");
            return result;
        }

        public bool SetAsWorkOleLinkDocument()
        {
            // Both content-type setters pass a fixed code to UpdateDocumentContentType, which uses
            // the same first-path translation as TakeOffline.
            return this.UpdateDocumentContentType("5");
        }

        public bool SetAsNormalDocument()
        {
            return this.UpdateDocumentContentType("D");
        }

        private bool UpdateDocumentContentType(string contentType)
        {
            Log.TraceEnter();

            if (Paths == null || !Paths.Any())
            {
                Log.TraceExit("false, reason: empty path");
                return false;
            }

            string drivePath = ExtractDrivePath(Paths[0]);
            Log.Debug("update drive document content type, drive path: " + drivePath + ", content type: " + contentType);

            var result = WRestAgency.DriveAgent.UpdateDocumentContentType(drivePath, contentType);

            Log.TraceExit($"{result}");
            return result;
        }

        /// <summary>
        /// Returns null when the drive settings have no native root, when the path is relative, or
        /// when its root differs from that native root (compared ignoring case). Otherwise the root
        /// is replaced by "/" and backslashes become forward slashes.
        /// </summary>
        public static string ExtractDrivePath(string filePath)
        {
            daldaTia.IWInterfaces.IWRestDriveSettings settings = daldaTia.iwObjects.WRestAgency.DriveAgent.GetDriveSettings();
            if (string.IsNullOrEmpty(settings?.NativeRootPath))
                return null;

            if (!System.IO.Path.IsPathRooted(filePath))
                return null;

            string driveRoot = Utilities.FileUtil.GetPathRoot(filePath);
            if (!driveRoot.Equals(settings.NativeRootPath, StringComparison.OrdinalIgnoreCase))
                return null;

            // Example: if the root comes back as X:\ and matches the setting, X:\Matters\a.docx
            // becomes /Matters\a.docx and then /Matters/a.docx.
            return filePath.Replace(driveRoot, "/").Replace("\\", "/");
        }
    }
}
