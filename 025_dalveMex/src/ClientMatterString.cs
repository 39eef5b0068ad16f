using System;
using daldaTia.IWInterfaces;

namespace dalveMex
{
    /// <summary>
    /// Small helper methods for loading the ClientMatter string consistently
    /// across the application
    /// </summary>
    public static class ClientMatterString
    {
        /// <summary>
        /// load the ClientMatter string
        /// </summary>
        /// <param name="client"> </param>
        /// <param name="matter"> </param>    
        /// <returns></returns>
        private static string GetClientMatterString(string client, string matter)
        {
            // An empty client yields an empty label even when a matter is present, because a
            // matter alone is not shown.
            if (!String.IsNullOrEmpty(client))  
            {
                // For example, client "1001" and matter "0042" give "1001 - 0042", and an empty
                // matter gives just "1001".
                return !String.IsNullOrEmpty(matter) ? $"{client} - {matter}" : client;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses TagItems object - if Profile member is not null we use that for ClientMatter otherwise ObjData
        /// </summary>
        /// <param name="tagItems"></param>
        /// <returns></returns>
        public static string GetClientMatterString(this TagItems tagItems)
        {
            // A profile takes precedence over folder data when both are set.
            if (tagItems.Profile != null)
            {
                return tagItems.Profile.GetClientMatterString();
            }

            // ObjData that is not a folder becomes null here, so the folder overload returns an
            // empty label.
            return tagItems.ObjData != null ? (tagItems.ObjData as IWFolder).GetClientMatterString() : String.Empty;
        }

        /// <summary>
        /// Standard pattern to get ClientMatterConfiguration string
        /// </summary>
        /// <param name="wp"></param>
        /// <returns></returns>
        public static string GetClientMatterString(this IWProfile wp)
        {
            //Get custom attributes            
            var attr1 = ConfigFileReader.ShowClientMatterDescription ? ConfigFileReader.Custom1.GetCustomDescription() : ConfigFileReader.Custom1;
            // When descriptions are shown, the description attribute that pairs with each custom
            // field is read instead of the alias.
            var attr2 = ConfigFileReader.ShowClientMatterDescription ? ConfigFileReader.Custom2.GetCustomDescription() : ConfigFileReader.Custom2;

            // A null profile or a missing attribute leaves the value null, and it is then treated
            // as empty.
            var value1 = wp?.GetAttributeValueByID(attr1)?.ToString();
            var value2 = wp?.GetAttributeValueByID(attr2)?.ToString();
            return GetClientMatterString((value1 ?? "").ToString(), (value2 ?? "").ToString());
        }
        
        /// <summary>
        /// standard pattern to get ClientMatterConfiguration string 
        /// </summary>
        /// <param name="loc"></param>        
        /// <returns></returns>
        public static string GetClientMatterString(this ILocation loc)
        {                      
            // Locations carry alias and description as separate members, so no attribute lookup is
            // needed here.
            var client = ConfigFileReader.ShowClientMatterDescription ? loc.ClientDescription : loc.Client;
            var matter = ConfigFileReader.ShowClientMatterDescription ? loc.MatterDescription : loc.Matter;

            return GetClientMatterString(client, matter);
        }

        /// <summary>
        /// Standard pattern to get ClientMatterConfiguration string 
        /// </summary>
        /// <param name="hp">HashTableParser</param>
        /// <returns></returns>
        public static string GetClientMatterString(this HashTableParser hp)
        {
            // The cast sends this call to the ILocation overload, so the label is built the same
            // way as for other locations.
            return ((ILocation)hp).GetClientMatterString();
        }

        /// <summary>
        /// Standard pattern to get ClientMatterConfiguration string 
        /// </summary>
        /// <param name="loc"></param>
        /// <returns></returns>
        public static string GetClientMatterString(this LocationInfo loc)
        {
            // The cast sends this call to the ILocation overload instead of calling this method
            // again.
            return ((ILocation)loc).GetClientMatterString();
        }

        /// <summary>
        /// Standard pattern to get ClientMatterConfiguration string
        /// </summary>
        /// <param name="wObject"></param>
        /// <returns></returns>
        public static string GetClientMatterString(this IWObject wObject)
        {
            // A non-folder object leaves wf null, so the values are null and the label is empty.
            var wf = wObject as IWFolder;
          
            //Get custom attributes            
            var attr1 = ConfigFileReader.ShowClientMatterDescription ? ConfigFileReader.Custom1.GetCustomDescription() : ConfigFileReader.Custom1;
            var attr2 = ConfigFileReader.ShowClientMatterDescription ? ConfigFileReader.Custom2.GetCustomDescription() : ConfigFileReader.Custom2;

            // Values are kept as objects and turned into strings only after the null check, so a
            // missing attribute becomes "".
            var value1 = wf?.GetAttributeValueByID(attr1);
            var value2 = wf?.GetAttributeValueByID(attr2);
            return GetClientMatterString((value1 ?? "").ToString(), (value2 ?? "").ToString());                      
        }

        /// <summary>
        /// Gets Client Matter Alias or Description depending on the ConfigFile DisplayType setting
        /// </summary>
        /// <param name="wObject"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string GetAliasOrDescription(this IWObject wObject, WSProfileAttributeID field)
        {
            var wf = wObject as IWFolder;
            // The same alias or description choice as the label builders is used, so a single
            // field stays consistent with the combined label.
            var attr = ConfigFileReader.ShowClientMatterDescription ? field.GetCustomDescription() : field;
            
            var value = wf?.GetAttributeValueByID(attr) ?? string.Empty;            
            return value.ToString();
        }

    }
}
