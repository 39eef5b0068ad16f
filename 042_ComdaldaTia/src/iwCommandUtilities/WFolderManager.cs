/*
 * Turns a JSON profile into a WFolder. It takes the first element of the output_data.selected
 * array, tags that folder and its workspace with the given server name, and returns the workspace
 * through ws. Any parse or shape error is logged as a warning instead of being thrown.
 */
using System;
using System.Runtime.InteropServices;
using IWINTERFACENAMESPACE = daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.daldaTia.iwCommandUtilities
{
    [ComVisible(true)]
    [Guid("A8B8D01F-73ED-4096-BB5C-9DF6ED13132A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwCommandUtilities.WFolderManager")]
    public class WFolderManager
    {
        protected WFolderManager()
        {
        }
        /// <summary>
        /// Returns null, with ws null, when the JSON is invalid or holds no usable selection.
        /// </summary>
        public static WFolder GetWFolderFromOutputDataJson(string jsonProfile, string serverName, out IWINTERFACENAMESPACE.IWWorkspace ws)
        {
            Log.TraceEnter();
            WFolder iwObj = null;
            ws = null;
            try
            {
                var jroot = JToken.Parse(jsonProfile);
                // Passing true makes a missing "selected" key throw, so the catch logs it; a
                // missing "output_data" yields null instead.
                var jtoken = jroot?.SelectToken("output_data", false)?.SelectToken("selected", true);
                if (jtoken != null && jtoken.Type == JTokenType.Array)
                {
                    foreach (JObject jobj in jtoken.Children())
                    {
                        iwObj = jobj.ToObject<WFolder>();
                        iwObj.ServerName = serverName;
                        // no workspace     => backward compatibility: old HighlightedFolder context
                        if (iwObj.Workspace == null)
                        {
                            // Entries without a nested workspace carry flat workspace_id and
                            // workspace_name fields, which are copied onto the folder instead.
                            iwObj.Workspace_ID = jobj.SelectToken("workspace_id")?.ToString();
                            iwObj.Workspace_Name = jobj.SelectToken("workspace_name")?.ToString();
                        }
                        iwObj.Workspace.ServerName = serverName;
                        ws = iwObj.Workspace;
                        break;
                    }
                }
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", jsonProfile));
            }
            Log.TraceExit();
            return iwObj;
        }
    }
}
