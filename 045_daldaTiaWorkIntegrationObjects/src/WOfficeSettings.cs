/*
 * Answers, through static read-only properties, whether OLE-link saving is available in the
 * running Office host and whether the installed Office is a Microsoft 365 edition. The two
 * OleLinking properties each build an application wrapper for the current process by name and
 * require that it supports OLE linking. Each then defers to the matching WOptionsSettings flag and
 * disposes the wrapper before returning. Vendor.IsMicrosoft365 reads only the registry, matching
 * current-user LicensingNext value names against 64-bit local-machine uninstall subkeys and
 * testing the chosen DisplayName. Nothing is cached, so every read repeats all of this work.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using O = Microsoft.Office.Core;
using E = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Globalization;


namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Determines whether some services are enabled for Office suite or not
    /// </summary>
    public static class WOfficeSettings
    {
        /// <summary>
        /// Options related to OLE objects
        /// </summary>
        public static class OleLinking
        {
            /// <summary>
            /// True when OLE linking is enabled for saving linked objects in Office suite
            /// </summary>
            public static bool FeatureEnabled 
            {
                // Each read builds a fresh wrapper, and the using block disposes it on every path,
                // including when the checks fail.
                get
                {
                    bool bIsEnabled = false;
                    // The host is chosen by the current process name, so the result depends on
                    // which application this code runs inside.
                    using (IWOfficeApplication oWA = WIntegratedAppFactory.CreateOfficeApplicationByName(IWorkProcess.GetCurrentProcess().ProcessName, getActiveObjectOnly: true))
                    {
                        // When no wrapper is created, oWA?.CanSupportOleLinking() yields null and
                        // true.Equals(null) is false, so the property returns false rather than
                        // throwing.
                        if (true.Equals(oWA?.CanSupportOleLinking()))
                        {
                            // Both conditions must hold; a host that supports linking while the
                            // WOptionsSettings flag is off still gives false.
                            if (WOptionsSettings.OleLinking.FeatureEnabled)
                            {
                                bIsEnabled = true;
                            }
                        }
                    }

                    return bIsEnabled;
                }
            }

            /// <summary>
            /// True when OLE linking is enabled for Office and the user enables DM saving of linked objects using work commands menu in Office
            /// </summary>
            public static bool OptionEnabled
            {
                get
                {
                    bool bIsEnabled = false;
                    // Same host check as FeatureEnabled, but it is gated on the OptionEnabled
                    // setting instead.
                    using (IWOfficeApplication oWA = WIntegratedAppFactory.CreateOfficeApplicationByName(IWorkProcess.GetCurrentProcess().ProcessName, getActiveObjectOnly: true))
                    {
                        if (true.Equals(oWA?.CanSupportOleLinking()))
                        {
                            if (WOptionsSettings.OleLinking.OptionEnabled)
                            {
                                bIsEnabled = true;
                            }
                        }
                    }

                    return bIsEnabled;
                }
            }
        }

        /// <summary>
        /// Office vendor for installed Office suite   
        /// </summary>
        public static class Vendor
        {
            /// <summary>
            /// Read under HKEY_CURRENT_USER; registry key names are case-insensitive, so the
            /// lowercase spelling matches.
            /// </summary>
            private const string KEY_PATH_LICENSING_NEXT = @"software\microsoft\office\16.0\common\licensing\licensingnext";  //for c2r
            /// <summary>
            /// The DisplayName read below repeats this prefix literally, so both must change
            /// together.
            /// </summary>
            private const string KEY_PATH_UNINSTALL = @"software\microsoft\windows\currentversion\uninstall";
            /// <summary>
            /// True if Microsoft 365 type Office is installed
            /// </summary>
            public static bool IsMicrosoft365
            {
                get
                {
                    try
                    {
                        // An empty list of value names ends the check with false before the
                        // uninstall keys are read.
                        var aNames = RegistryHandler.GetValueNames(RegistryHive.CurrentUser, KEY_PATH_LICENSING_NEXT);
                        if (!aNames.Any())
                        {
                            Log.Debug("return false, reason: LicensingNext reg key does not exist");
                            return false;
                        }
                        //Products with prefix migration/installed/visio/project might have a 365 option, but aren't 365 by definition
                        string[] aSkipPrefix = new string[] { "migration", "installed", "visio", "project" };

                        foreach (var sName in aNames)
                        {
                            // Prefixes are compared case-insensitively; a value name such as
                            // "VisioAbc" is skipped, while "AbcRetail" goes on to the uninstall
                            // lookup.
                            int index = Array.FindIndex(aSkipPrefix, s => sName.StartsWith(s, StringComparison.OrdinalIgnoreCase));
                            if (index >= 0) { continue; }
                            var aSubKeyList = RegistryHandler.GetSubKeyNames(RegistryHive.LocalMachine, RegistryView.Registry64, KEY_PATH_UNINSTALL);
                            if (aSubKeyList.Any())
                            {
                                // Selects uninstall subkeys whose names begin with the licensing
                                // value name; "AbcRetail" matches both "AbcRetail - en-us" and
                                // "AbcRetail - fr-fr".
                                var aKeys = Array.FindAll(aSubKeyList.ToArray(),
                                                s => s.StartsWith(sName, StringComparison.OrdinalIgnoreCase));
                                if (aKeys?.Any() is true)
                                {
                                    string sKeyPath = aKeys[0];
                                    // With several matches, the one that ends in the current UI
                                    // culture name is preferred, compared in lowercase; under
                                    // "fr-FR" that is "AbcRetail - fr-fr", and if none ends that
                                    // way the first match stays.
                                    if (aKeys.Length > 1)
                                    {
                                        var match = Array.Find(aKeys, s => s.ToLowerInvariant().EndsWith(CultureInfo.CurrentUICulture.Name.ToLowerInvariant()));
                                        if(!string.IsNullOrEmpty(match))
                                        {
                                            sKeyPath = match;
                                        }
                                    }
                                    // The empty default keeps the Contains check below from
                                    // failing when DisplayName is absent.
                                    string sDisplayName = RegistryHandler.GetStringValue(RegistryHive.LocalMachine, RegistryView.Registry64, @"software\microsoft\windows\currentversion\uninstall\" + sKeyPath, "DisplayName", "");
                                    // The spaces require 365 to appear as a separate word inside
                                    // the name: "Abc 365 Apps" matches, but "Abc365" and a name
                                    // ending in "365" do not.
                                    if (sDisplayName.Contains(" 365 "))
                                    {
                                        Log.Debug("return true, reason: display name containing word 365, value: " + sDisplayName, 0);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e) { Log.PublishException(ExceptionType.Error_Exception, e); }
                    // Reached when no candidate matched and also after a logged exception, so
                    // registry errors also produce false.
                    Log.Debug("return false, reason: did not find expected reg key value", 0);
                    return false;
                }
            }
        }
    }
}
