/*
 * Names the object type values, such as document, folder, email, workspace and tab, along with
 * their shortcut forms and the custom document subtypes. They are public string constants, unlike
 * the internal mapping classes beside them, so code outside this assembly can compare against
 * them.
 */
using Newtonsoft.Json.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Com.daldaTia.Common
{
    public class WObjectTypes
    {
        public const string TYPE_DOCUMENT = "document";
        public const string TYPE_FOLDER = "folder";
        public const string TYPE_EMAIL = "email";
        public const string TYPE_WORKSPACE = "workspace";
        public const string TYPE_WORKSPACE_SHORTCUT = "workspace_shortcut";
        public const string TYPE_FOLDER_SHORTCUT = "folder_shortcut";
        public const string TYPE_DOCUMENT_SHORTCUT = "document_shortcut";
        /// <summary>
        /// Unlike the snake_case values around it, this one is camelCase: "documentSearchFolder".
        /// </summary>
        public const string TYPE_DOCUMENT_SEARCH_FOLDER = "documentSearchFolder";
        public const string TYPE_TAB = "tab";

        // Custom document subtypes
        public const string TYPE_CUSTOM1 = "custom1";
        /// <summary>
        /// Together with TYPE_CUSTOM1, the subtypes defined here are custom1 to custom12, custom29
        /// and custom30, with the same values as the matching search parameter names.
        /// </summary>
        public const string TYPE_CUSTOM2 = "custom2";
        public const string TYPE_CUSTOM3 = "custom3";
        public const string TYPE_CUSTOM4 = "custom4";
        public const string TYPE_CUSTOM5 = "custom5";
        public const string TYPE_CUSTOM6 = "custom6";
        public const string TYPE_CUSTOM7 = "custom7";
        public const string TYPE_CUSTOM8 = "custom8";
        public const string TYPE_CUSTOM9 = "custom9";
        public const string TYPE_CUSTOM10 = "custom10";
        public const string TYPE_CUSTOM11 = "custom11";
        public const string TYPE_CUSTOM12 = "custom12";
        public const string TYPE_CUSTOM29 = "custom29";
        public const string TYPE_CUSTOM30 = "custom30";
    }
}
