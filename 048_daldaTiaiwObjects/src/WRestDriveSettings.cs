/*
 * Builds drive settings from drive API data. Parse validates the input and copies its native root
 * path, version and single-document sync flag into a new object. It returns null when the input is
 * invalid or anything throws. Validation may fill a missing native root path from the current
 * user's registry.
 */
namespace daldaTia.iwObjects
{    
    using System;

    using IWInterfaces;

    using Utilities;

    using daldaTia.Work.RestServices;

    public class WRestDriveSettings : IWRestDriveSettings
    {
        public string NativeRootPath { get; private set; }

        public string Version { get; private set; }

        public bool SyncSingleDocument { get; private set; }

        public static IWRestDriveSettings Parse(DriveApiData input)
        {
            Log.TraceEnter();

            IWRestDriveSettings result = null;
            try
            {
                if (IsValidInput(input)) 
                {
                    // SyncSingleDocument is false when the data has no Features block.
                    result = new WRestDriveSettings 
                    {
                        NativeRootPath = input.NativeRootPath,
                        Version = input.Version,
                        SyncSingleDocument = input.Features == null ? false : input.Features.SyncSingleDocument,
                    };
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so callers just receive null.
                Log.PublishException(ExceptionType.Exception, e);
            }
            Log.TraceExit(result?.Version ?? "");
            return result;
        }

        private static bool IsValidInput(DriveApiData input) 
        {
            if (input == null) 
            {
                Log.Debug("invalid input: null object");
                return false;
            }

            if (string.IsNullOrEmpty(input.Version))
            {
                Log.Debug("invalid input: missing drive version");
                return false;
            }

            // A missing root path falls back to the trimmed native_root_path registry value, which
            // is written back into the caller's input object. A missing key or value leaves the
            // path empty and fails validation.
            if (string.IsNullOrEmpty(input.NativeRootPath))
            {
                using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser().OpenSubKey(@"Software\daldaTia\Drive", false))
                {
                    object rootPath = key?.GetValue("native_root_path", null);
                    if (rootPath != null)
                    {
                        input.NativeRootPath = rootPath.ToString().Trim();
                    }
                }
                if (string.IsNullOrEmpty(input.NativeRootPath))
                {
                    Log.Debug("invalid input: missing drive native root path");
                    return false;
                }
            }
            return true;
        }
    }
}
