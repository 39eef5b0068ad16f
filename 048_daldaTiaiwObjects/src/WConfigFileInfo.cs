/*
 * A COM-visible holder for the metadata of one server configuration file, exposed as plain get/set
 * properties over fields.
 */
namespace daldaTia.iwObjects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using daldaTia.IWInterfaces;

    [Guid("4D2DB234-DF1C-456B-8374-81CF863BB45D")]
    [ProgId("daldaTia.iwObjects.WConfigFileInfo")]
    [System.Reflection.DefaultMember("Name")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WConfigFileInfo : IWConfigFileInfo
    {
        /// <summary>
        /// String fields start empty, so an unset info yields "." as filename plus "." plus
        /// extension; last_modified starts at DateTime.MinValue.
        /// </summary>
        string m_content = "";
        string m_filename = "";
        string m_uri = "";
        string m_type = "";
        string m_extension = "";
        DateTime m_modDate;
       
        public string  content
        {
            get { return m_content; }
            set { m_content = value; }
        }
        public string  filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }
        public DateTime  last_modified
        {
            get { return m_modDate; }
            set { m_modDate = value; }
        }
        public string  type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public string  uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        /// <summary>
        /// category has no initializer, so it is null until set, and FilterByCategory then matches
        /// it to no category string, not even "".
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string category { get; set; }
        
        public string extension
        {
            get { return m_extension; }
            set { m_extension = value; }
        }
    }
}
