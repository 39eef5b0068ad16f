/*
 * Wraps a running or newly started Office automation object in the matching IW application wrapper
 * for Word, Excel, PowerPoint, Visio or Project. CreateOfficeApplication picks the wrapper by the
 * object's interop type, while CreateOfficeApplicationByName maps a name alias to one of five
 * per-application creators. Each creator first asks WOfficeUtil.GetApplicationObject for a running
 * instance by ProgID. It uses the plain wrapper when this code runs inside that application's own
 * process, as decided by MatchCurrentProcess, and the COM-release wrapper otherwise. When nothing
 * is running and getActiveObjectOnly is false, it starts a visible new instance; any exception is
 * published and null is returned.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

// ReSharper disable once CheckNamespace
namespace daldaTia.Work.Integration.Objects
{
    public static class WIntegratedAppFactory
    {
        #region Public

        /// <summary>
        /// Interop types are tested in the order Word, Excel, PowerPoint, Visio, Project, and the
        /// first match wins; a null or unsupported object fails every pattern, logs a warning and
        /// yields null, and the `as` cast also yields null if a wrapper does not implement
        /// IWOfficeApplication.
        /// </summary>
        public static IWOfficeApplication CreateOfficeApplication(object oApp)
        {
            IWOfficeApplication wApp = null;

            if (oApp is Microsoft.Office.Interop.Word.Application word)
            {
                wApp = WWordApplication.CreateInstance(word) as IWOfficeApplication;
            }
            else if (oApp is Microsoft.Office.Interop.Excel.Application excel)
            {
                wApp = WExcelApplication.CreateInstance(excel) as IWOfficeApplication;

            }
            else if (oApp is Microsoft.Office.Interop.PowerPoint.Application powerPoint)
            {
                wApp = WPowerPointApplication.CreateInstance(powerPoint) as IWOfficeApplication;

            }
            else if (oApp is Microsoft.Office.Interop.Visio.Application visio)
            {
                wApp = WVisioApplication.CreateInstance(visio) as IWOfficeApplication;
            }
            else if (oApp is Microsoft.Office.Interop.MSProject.Application project)
            {
                wApp = WProjectApplication.CreateInstance(project) as IWOfficeApplication;
            }
            else
            {
                Log.Warn("application object type is not supported by CreateOfficeApplication");
            }

            return wApp;
        }

        /// <summary>
        /// The name is lowercased before matching, so "Microsoft Word", "WINWORD" and "word" all
        /// reach the Word creator; a null appName throws at ToLower, and an unknown name logs a
        /// warning and returns null.
        /// </summary>
        public static IWOfficeApplication CreateOfficeApplicationByName(string appName,
            bool getActiveObjectOnly = true)
        {
            IWOfficeApplication wApp = null;

            switch (appName.ToLower())
            {
                case "word":
                case "microsoft word":
                case "winword":
                    // With the default getActiveObjectOnly of true, a call such as ("excel") only
                    // attaches to a running instance and returns null when none is running.
                    wApp = CreateWordApplication(getActiveObjectOnly) as IWOfficeApplication;
                    break;
                case "microsoft excel":
                case "excel":
                    wApp = CreateExcelApplication(getActiveObjectOnly) as IWOfficeApplication;
                    break;
                case "powerpnt":
                case "powerpoint":
                case "microsoft powerpoint":
                    wApp = CreatePowerPointApplication(getActiveObjectOnly) as IWOfficeApplication;
                    break;
                case "visio":
                case "microsoft visio":
                    wApp = CreateVisioApplication(getActiveObjectOnly) as IWOfficeApplication;
                    break;
                case "project":
                case "msproject":
                case "microsoft project":
                case "winproj":
                    wApp = CreateProjectApplication(getActiveObjectOnly) as IWOfficeApplication;
                    break;
                default:
                    Log.Warn(string.Concat(appName, " is not supported by CreateOfficeApplicationByName"));
                    break;
            }

            return wApp;
        }

        /// <summary>
        /// Never throws: a failed lookup, activation or cast is published to the cloud log and the
        /// caller gets null, as it also does when nothing runs and getActiveObjectOnly is true.
        /// </summary>
        public static IWWordApplication CreateWordApplication(bool getActiveObjectOnly)
        {
            IWWordApplication wWordApp = null;

            try
            {
                var word = WOfficeUtil.GetApplicationObject("Word.Application") as Microsoft.Office.Interop.Word.Application;
                if (word != null)
                {
                    // A process named WINWORD means this code is hosted in Word itself and gets
                    // the plain wrapper; from any other process the object crossed a process
                    // boundary, so the CreateComReleaseInstance wrapper is used.
                    wWordApp = MatchCurrentProcess("winword") ? WWordApplication.CreateInstance(word) : WWordApplication.CreateComReleaseInstance(word);
                }
                else if (!getActiveObjectOnly)
                {
                    // Reached only when no running instance was found and the caller allows a
                    // start: the COM type is resolved from the fixed CLSID and instantiated
                    // through Activator.
                    var appType =
                        System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"));
                    var app = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(appType);
                    // Office instances started through automation stay hidden unless made visible,
                    // so this is set before wrapping.
                    app.Visible = true;
                    // A newly started instance always gets the COM-release wrapper, whatever the
                    // current process name is.
                    wWordApp = WWordApplication.CreateComReleaseInstance(app);
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed after publishing, so callers must treat null as both
                // "not running" and "failed".
                WProdCloudLog.PublishException(ExceptionType.iWorkMemory, e, nameof(CreateWordApplication));
            }

            return wWordApp;
        }

        /// <summary>
        /// Same flow as the Word creator; MatchCurrentProcess compares against the process name
        /// "excel".
        /// </summary>
        public static IWExcelApplication CreateExcelApplication(bool getActiveObjectOnly)
        {
            IWExcelApplication wExcelApp = null;
            try
            {
                var excel = WOfficeUtil.GetApplicationObject("Excel.Application") as Microsoft.Office.Interop.Excel.Application;
                if (excel != null)
                {
                    wExcelApp = MatchCurrentProcess("excel") ? WExcelApplication.CreateInstance(excel) : WExcelApplication.CreateComReleaseInstance(excel);
                }
                else if (!getActiveObjectOnly)
                {
                    var appType =
                        System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
                    Microsoft.Office.Interop.Excel.Application app = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(appType);
                    app.Visible = true;
                    wExcelApp = WExcelApplication.CreateComReleaseInstance(app);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.iWorkMemory, e, nameof(CreateExcelApplication));
            }

            return wExcelApp;
        }
       
        /// <summary>
        /// Same flow as the Word creator, with the process name "powerpnt".
        /// </summary>
        public static IWPowerPointApplication CreatePowerPointApplication(bool getActiveObjectOnly)
        {
            IWPowerPointApplication wPowerPointApp = null;

            try
            {
                var powerPoint = WOfficeUtil.GetApplicationObject("PowerPoint.Application") as Microsoft.Office.Interop.PowerPoint.Application;
                if (powerPoint != null)
                {
                    wPowerPointApp = MatchCurrentProcess("powerpnt") ? WPowerPointApplication.CreateInstance(powerPoint) : WPowerPointApplication.CreateComReleaseInstance(powerPoint);
                }
                else if (!getActiveObjectOnly)
                {
                    var appType =
                        System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B"));
                    Microsoft.Office.Interop.PowerPoint.Application app = (Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(appType);
                    // PowerPoint's Visible takes an MsoTriState rather than a bool.
                    app.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                    wPowerPointApp = WPowerPointApplication.CreateComReleaseInstance(app);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.iWorkMemory, e, nameof(CreatePowerPointApplication));
            }

            return wPowerPointApp;
        }

        /// <summary>
        /// Same flow as the Word creator, with the process name "visio".
        /// </summary>
        public static IWVisioApplication CreateVisioApplication(bool getActiveObjectOnly)
        {
            IWVisioApplication wVisioApp = null;

            try
            {
                var visio = WOfficeUtil.GetApplicationObject("Visio.Application") as Microsoft.Office.Interop.Visio.Application;
                if (visio != null)
                {
                    wVisioApp = MatchCurrentProcess("visio") ? WVisioApplication.CreateInstance(visio) : WVisioApplication.CreateComReleaseInstance(visio);
                }
                else if (!getActiveObjectOnly)
                {
                    var appType =
                        System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00021A20-0000-0000-C000-000000000046"));
                    Microsoft.Office.Interop.Visio.Application app = (Microsoft.Office.Interop.Visio.Application)Activator.CreateInstance(appType);
                    app.Visible = true;
                    wVisioApp = WVisioApplication.CreateComReleaseInstance(app);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.iWorkMemory, e, nameof(CreateVisioApplication));
            }
            
            return wVisioApp;
        }
        
        /// <summary>
        /// Same flow as the Word creator; the ProgID here is "MSProject.Application" while the
        /// process name checked is "winproj".
        /// </summary>
        public static IWProjectApplication CreateProjectApplication(bool getActiveObjectOnly)
        {
            IWProjectApplication wProjectApp = null;

            try
            {
                var project = WOfficeUtil.GetApplicationObject("MSProject.Application") as Microsoft.Office.Interop.MSProject.Application;
                if (project != null)
                {
                    wProjectApp = MatchCurrentProcess("winproj") ? WProjectApplication.CreateInstance(project) : WProjectApplication.CreateComReleaseInstance(project);
                }
                else if (!getActiveObjectOnly)
                {
                    var appType =
                        System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("36D27C48-A1E8-11D3-BA55-00C04F72F325"));
                    Microsoft.Office.Interop.MSProject.Application app = (Microsoft.Office.Interop.MSProject.Application)Activator.CreateInstance(appType);
                    app.Visible = true;
                    wProjectApp = WProjectApplication.CreateComReleaseInstance(app);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.iWorkMemory, e, nameof(CreateProjectApplication));
            }

            return wProjectApp;
        }

        /// <summary>
        /// Null or empty names return false without querying the process; otherwise the name from
        /// the IWorkProcess.GetCurrentProcess delegate is compared case-insensitively, so a process
        /// named WINWORD matches "winword".
        /// </summary>
        public static bool MatchCurrentProcess(string procName)
        {
            return !string.IsNullOrEmpty(procName) && IWorkProcess.GetCurrentProcess.Invoke().ProcessName.Equals(procName,
                StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
