/*
 * Saves and loads two export options, whether to open the document after export and the
 * optimize-for setting, as DWORD values in a "General" subkey under a per-user registry path.
 * StoreOptions first makes sure the parent key exists, then opens it for writing, creates
 * "General" if needed and writes both values. GetOptions reads them back into the same options
 * object. Both methods swallow every exception: a failed store is not reported to the caller, and
 * a failed load resets the options to defaults.
 */
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;
using Microsoft.Win32;


namespace Com.daldaTia.iwAddinExtension
{
    internal class ExportCommonOptionsDataAccess
    {
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER; both methods open it and only append the "General"
        /// subkey.
        /// </summary>
        private string ExportAsFixedFormatPath = @"SOFTWARE\Jaldenex\WorkSite\8.0\iManExt\ExportAsFixedFormat";

        private const string GENERALSUBKEY_REGSTRING = "General";
        private const string OPENAFTER_EXPORT_REGSTRING = "OpenAfterExport";
        private const string OPTMIZE_FOR_REGSTRING = "OptimizeFor";

        /// <summary>
        /// The stored numbers are inverted from the boolean: true is written as 0 and false as 1.
        /// </summary>
        private enum ViewOptions
        {
            VIEWDOCUMENTAFTER_PUBLISH = 0,
            DONOTVIEWDOCUMENT = 1
        }

        public void StoreOptions(ICommonOptions options)
        {
            // Kept outside the using blocks because it is opened inside them but closed by
            // regClosure, both on success and in the catch.
            RegistryKey regSubKey = null;

            [SuppressMessage("Microsoft.Reliability", "CA2202:Do not dispose objects multiple times")]
            void regClosure()
            {
                regSubKey?.Close();
            }

            try
            {
                // The first pass only checks that the parent key exists, creating it together with
                // an empty "General" subkey when it is missing, so the second open below can
                // succeed.
                using (RegistryKey regKeyTemp2 = Registry.CurrentUser.OpenSubKey(ExportAsFixedFormatPath, true))
                {
                    if (regKeyTemp2 == null)
                    {
                        using (RegistryKey regKeyTemp3 = Registry.CurrentUser.CreateSubKey(ExportAsFixedFormatPath))
                        {
                            regKeyTemp3.CreateSubKey(GENERALSUBKEY_REGSTRING);
                        }
                    }
                }

                using (RegistryKey regKeyTemp = Registry.CurrentUser.OpenSubKey(ExportAsFixedFormatPath, true))
                {
                    if (regKeyTemp != null)
                    {
                        regSubKey = regKeyTemp.OpenSubKey(GENERALSUBKEY_REGSTRING, true);
                        // Covers a parent key that exists without "General", which the first pass
                        // does not repair.
                        if (regSubKey == null)
                        {
                            regSubKey = regKeyTemp.CreateSubKey(GENERALSUBKEY_REGSTRING, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        }

                        if (regSubKey != null)
                        {
                            // ViewDocumentAfterPublish true stores 0 and false stores 1;
                            // GetOptions treats only 0 as "view".
                            if (options.ViewDocumentAfterPublish)
                            {
                                regSubKey.SetValue(OPENAFTER_EXPORT_REGSTRING, ViewOptions.VIEWDOCUMENTAFTER_PUBLISH, RegistryValueKind.DWord);
                            }
                            else
                            {
                                regSubKey.SetValue(OPENAFTER_EXPORT_REGSTRING, ViewOptions.DONOTVIEWDOCUMENT, RegistryValueKind.DWord);
                            }

                            regSubKey.SetValue(OPTMIZE_FOR_REGSTRING, options.OptimizeFor, RegistryValueKind.DWord);

                            regClosure();
                        }
                    }
                }
            }
            catch
            {
                regClosure();
            }
        }

        public void GetOptions(ICommonOptions options)
        {
            try
            {
                using (RegistryKey regKeyTemp = Registry.CurrentUser.OpenSubKey(ExportAsFixedFormatPath, true))
                {
                    if (regKeyTemp != null)
                    {
                        using (RegistryKey regSubKey = regKeyTemp.OpenSubKey(GENERALSUBKEY_REGSTRING))
                        {
                            if (regSubKey != null)
                            {
                                // Defaults to false first, so any stored value other than 0 (for
                                // example 1 or 7) reads back as "do not view".
                                options.ViewDocumentAfterPublish = false;
                                // If the value is missing or not stored as a DWORD, this unboxing
                                // cast throws and the catch below resets both options.
                                if ((ViewOptions)regSubKey.GetValue(OPENAFTER_EXPORT_REGSTRING) == ViewOptions.VIEWDOCUMENTAFTER_PUBLISH)
                                {
                                    options.ViewDocumentAfterPublish = true;
                                }

                                // Same cast rule applies: a missing OptimizeFor value throws and
                                // falls into the catch.
                                options.OptimizeFor = (OptimizeFor)regSubKey.GetValue(OPTMIZE_FOR_REGSTRING);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Reached only on an exception. If the key or subkey simply does not exist,
                // nothing is thrown and the options keep whatever values they already had.
                options.ViewDocumentAfterPublish = false;
                options.OptimizeFor = OptimizeFor.optimizeforstandard;
            }
        }
    }
}
