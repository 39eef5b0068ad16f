using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Enumeration of the URLs in support of custom panes.
    /// </summary>
    public class CustomTaskPaneURLRetriever
    {
        /// <summary>
        /// The {1} and {2} placeholders are filled by plain text replacement of "&amp;host={1}" and
        /// "&amp;version={2}", so those exact substrings must stay in each template; {0} is left
        /// for the document id.
        /// </summary>
        private const string DOCUMENT_PROPERTIES_URL = "work/dialogs/document-properties/?id={0}&protocol=external&host={1}&version={2}";
        private const string DOCUMENT_TIMELINE_URL = "work/dialogs/document-timeline/?id={0}&protocol=external&host={1}&version={2}";
        private const string DOCUMENT_VERSIONS_URL = "work/dialogs/versions/?id={0}&protocol=external&host={1}&version={2}";

        private const string CONFIG_FILE = "taskPaneDebugSettings.xml";
        private const string ALTERNATIVE_BASE_URL_XPATH = "/TaskPanels/AlternativeBaseURL";

        /// <summary>
        /// This template has no host or version placeholders, so SetHostAndVersion returns it
        /// unchanged.
        /// </summary>
        private const string DOCUMENT_CLAUSE_FINDER_URL = "work/dialogs/item-list/";
   
        /// <summary>
        /// Contains a read-in url for a custom pane.
        /// <para>Note: This does not <em>look up</em> anything; it's a server URL that was stored on the computer. </para>
        /// </summary>
        private string alternativeBaseURL;

        private const string NULL_ARGUMENT_TO_PANE_LOOKUP = "An attempt to look up a custom web pane URL was made for a null button ID.";
        private const string PANE_NOT_FOUND_ERROR_MESSAGE = "A custom pane URL was not found for button ID \"{0}\".";
        /// <summary>
        /// Keys are compared case-sensitively by the default string comparer. Several button IDs
        /// share one template so the same pane can be opened from different ribbon buttons.
        /// </summary>
        static private Dictionary<string, string> _paneLookup = new Dictionary<string, string>
                                                                {
                                                                    { "daldaTia.DocActivities", DOCUMENT_TIMELINE_URL },
                                                                    { "daldaTia.DocActivities2", DOCUMENT_TIMELINE_URL },
                                                                    { "daldaTia.DocActivities3", DOCUMENT_TIMELINE_URL },
                                                                    { "daldaTia.EditProfile", DOCUMENT_PROPERTIES_URL },
                                                                    { "daldaTia.EditProfile2", DOCUMENT_PROPERTIES_URL },
                                                                    { "daldaTia.EditProfile3", DOCUMENT_PROPERTIES_URL },
                                                                    { "daldaTia.Versions", DOCUMENT_VERSIONS_URL},
                                                                    { "daldaTia.Versions2", DOCUMENT_VERSIONS_URL},
                                                                    { "daldaTia.Versions3", DOCUMENT_VERSIONS_URL},
                                                                    { "daldaTia.ClauseFinder", DOCUMENT_CLAUSE_FINDER_URL},
                                                                    { "daldaTia.ClauseFinder2", DOCUMENT_CLAUSE_FINDER_URL},
                                                                    { "daldaTia.ClauseFinder3", DOCUMENT_CLAUSE_FINDER_URL}
                                                                };


        /// <summary>
        /// Constructs the URL.
        /// </summary>
        public CustomTaskPaneURLRetriever()
        {
            // Runs once per instance; the settings file is not re-read later, so edits to it need
            // a new instance.
            RetrieveAlternateBaseURL();
        }


        /// <summary>
        /// Sees if the button ID provided is among those that will be provided with search result panes.
        /// </summary>
        /// <param name="buttonID"></param>
        /// <returns></returns>
       static public bool IsPaneAvailableForButton(string buttonID)
       {
           // A null buttonID throws ArgumentNullException from the dictionary rather than
           // returning false.
           return _paneLookup.Keys.Contains(buttonID);
       }

       /// <summary>
       /// Provides a costom pane URL.
       /// <para>Note: The host name and version number will be filled in here. </para>
       /// </summary>
       /// <param name="buttonID">The case-sensitive ID of the button.</param>
       /// <returns></returns>
       ///  <exception cref="ArgumentNullException">Thrown when an attempt is made to retrieve
       ///  a search result pane for a null button ID.</exception>
       /// <exception cref="ArgumentException">Thrown when the provided button ID does not have a corresponding search result pane.</exception>
       static public string GetPaneURLForButton(string buttonID)
       {
           // Lookup failures are rethrown as the documented argument exceptions, with the
           // dictionary exception kept as the inner exception.
           string returnedValue = null;
           try
           {
               returnedValue = _paneLookup[buttonID];
           }
           catch (ArgumentNullException nullArgException)
           {
               throw new ArgumentNullException(NULL_ARGUMENT_TO_PANE_LOOKUP, nullArgException);
           }
           catch (KeyNotFoundException keyNotFoundException)
           {
               throw new ArgumentException(string.Format(PANE_NOT_FOUND_ERROR_MESSAGE, buttonID), keyNotFoundException);
           }

           // Substitution happens on every call, so the shared static templates keep their
           // placeholders.
           returnedValue = SetHostAndVersion(returnedValue);

           return returnedValue;
       }

       /// <summary>
       /// Sets the URL parameter for the host (which process name we are running in) and for version number.
       /// Defaults are 'other' and '10.1', respectively.
       /// </summary>
       /// <param name="paneURL"></param>
       /// <returns></returns>
       private static string SetHostAndVersion(string paneURL)
       {
           // A null or empty template is passed through untouched.
           if (!string.IsNullOrEmpty(paneURL))
           {
               // Fill in the host name here
               paneURL = paneURL.Replace("&host={1}", "&host=" + GetHostName());

               // Fill in the version number here
               paneURL = paneURL.Replace("&version={2}", "&version=" + GetFileVersion());
           }

           return paneURL;
       }

        /// <summary>
        /// Reads the alternate base URL from the configuration file.
        /// </summary>
        private void RetrieveAlternateBaseURL()
        {
            // A missing file leaves alternativeBaseURL null, so the standard base URL is used.
            string iwFilePath = Path.Combine(SysWorkFolder.ConfigureFolder, CONFIG_FILE);
            if (File.Exists(iwFilePath))
            {
                XmlDocument taskPanelSettings = new XmlDocument();
                // With no resolver, external DTDs and entities in the settings file are not
                // fetched while loading.
                taskPanelSettings.XmlResolver = null;
                taskPanelSettings.Load(iwFilePath);
                XmlNode theBaseURL = taskPanelSettings.SelectSingleNode(ALTERNATIVE_BASE_URL_XPATH);
                if (theBaseURL != null)
                {
                    // A blank or whitespace-only element counts as no override rather than an
                    // empty base URL.
                    if (!String.IsNullOrWhiteSpace(theBaseURL.InnerText))
                    {
                        alternativeBaseURL = theBaseURL.InnerText.Trim();
                    }
                    else
                    {
                        alternativeBaseURL = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the alternative base URL read from the settings file.
        /// </summary>
        private string AlternativeBaseURL
        {
            get
            {
                return alternativeBaseURL;
            }
        }

        /// <summary>
        /// Examines the settings file to see if another URL to use exists. If so, that is used instead.
        /// </summary>
        /// <param name="standardBaseURL">The URL that would be used if no alternate exists.</param>
        /// <returns>The alternate URL or the standard URL.</returns>
        public string DetermineBaseTaskPaneURL(string standardBaseURL)
        {
            // Any non-null alternative wins outright; it has already been trimmed and is never
            // empty or whitespace.
            if (AlternativeBaseURL == null)
            {
                return standardBaseURL;
            }
            else
            {
                return AlternativeBaseURL;
            }
        }

        /// <summary>
        /// Takes a given URL pointed to a given item and recreates part of the URL.
        /// <para>
        /// A given URL might be (using word as an example):
        /// work/dialogs/document-properties/?id=mhdocs%20sampleuser.375.1&protocol=external&host=word&version=10.1&usehtml5ok=true&locale=en_US
        /// 
        /// This code will return the URL with the id parameter replaced by a placeholder (so it can be 'replaced' later on with another document's id), retaining the other parameters. From the above:
        /// For example, work/dialogs/document-properties/?id={0}&protocol=external&host=word&version=10.1&usehtml5ok=true&locale=en_US
        /// 
        /// Note that the stuff after usehtml5ok=true is optional.
        /// </para>
        /// </summary>
        /// <param name="existingUrl">The URL to retrieve the parameter of.</param>
        /// <returns>The URL with the retrieved parameters.</returns>
        public static string GetPaneURLofExistingUrl(string existingUrl)
        {
            StringBuilder themPaneURL = new StringBuilder();

            if (!String.IsNullOrEmpty(existingUrl))
            {
                // Only "?id=" is matched, so an id that is not the first query parameter is not
                // recognised and an empty string comes back.
                int indexOfID = existingUrl.IndexOf("?id=");

                // An index of 0 is rejected as well, which requires a path before the query.
                if (indexOfID > 0)
                {
                    themPaneURL.Append(existingUrl.Substring(0, indexOfID));
                    // The trailing "&" is always written, so a URL with id as its only parameter
                    // yields "...?id={0}&" with nothing after it.
                    themPaneURL.Append("?id={0}&");
                    int indexOfNextAmper = existingUrl.IndexOf("&", indexOfID);
                    // Searching from indexOfID means only an "&" after the id value is found;
                    // example "a/?id=x.1&host=word" gives "a/?id={0}&host=word".
                    if (indexOfNextAmper > indexOfID)
                    {
                        themPaneURL.Append(existingUrl.Substring(indexOfNextAmper + 1));
                    }
                }
            }
            return themPaneURL.ToString();
        }

        /// <summary>
        /// Gets the name of the current process.
        /// </summary>
        /// <returns>The current process name.</returns>
        private static string GetProcessName()
        {
            return Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>
        /// Returns the version number of the current app
        /// </summary>
        /// <returns>The current version number.</returns>
        private static string GetFileVersion()
        {
            // Fallback value returned when the assembly location or its version info cannot be
            // read.
            string version = "10.1";
            try
            {
                version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, exc, exc.Message);
            }

            return version;
        }

        /// <summary>
        /// Gets the host's name (word, excel, powerpoint, outlook, acrobat, visio, project, or other).
        /// </summary>
        /// <returns></returns>
        private static string GetHostName()
        {
            Log.TraceEnter();
            string host = string.Empty;
            // Process names are compared upper-cased, so "WinWord" and "winword" both map to
            // "word"; any unlisted process reports "other".
            switch (GetProcessName().ToUpper())
            {
                case "WINWORD":
                    host = "word";
                    break;
                case "EXCEL":
                    host = "excel";
                    break;
                case "POWERPNT":
                    host = "powerpoint";
                    break;
                case "OUTLOOK":
                    host = "outlook";
                    break;
                case "ACROBAT":
                    host = "acrobat";
                    break;
                case "VISIO":
                    host = "visio";
                    break;
                case "WINPROJ":
                    host = "project";
                    break;
                default:
                    host = "other";
                    break;
            }
            Log.TraceExit();
            return host;
        }

    }
}
