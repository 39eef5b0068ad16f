/*
 * Keeps mail file property records as child elements under one root XML element and answers
 * queries about them by sender email domain. Create loads the root from text, and Add appends a
 * record serialized by the record's own ToXml. Tags, FindMatch and RemoveAllMatches each re-parse
 * every child through WMailFileProperties.FromXml, so any child that parse rejects is skipped.
 * ToString gives the text back for storage.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Represents the tags xml as a collection of mail file properties.
    /// </summary>
    public class SmartPDFDocTags
    {
        public const string RootName = "im";
        static readonly System.Xml.Linq.XNamespace ns = XNamespace.Get ( "http://www.daldatia.com/work/xmlschema" );

        /// <summary>
        /// The root xml element for the entire document
        /// </summary>
        private XElement root = new XElement ( RootName );

        private SmartPDFDocTags ()
        {
        }

        /// <summary>
        /// Create a new instance of type <c>SmartPDF Doc Tags</c>
        /// </summary>
        /// <param name="xml">The serialized string to be converted to the class instance</param>
        /// <returns>An instance of class</returns>
        public static SmartPDFDocTags Create ( string xml )
        {
            // Null or empty input gives an instance with an empty root.
            if ( string.IsNullOrEmpty ( xml ) )
                return new SmartPDFDocTags ();

            try
            {
                XElement tagsElm = XElement.Parse ( xml );

                // The root name is checked ignoring case, so "IM" is accepted. Any other root name
                // gives an empty instance without a log entry, and parse errors are logged and
                // also give an empty instance.
                if ( string.Compare ( tagsElm.Name.LocalName, RootName, true ) == 0 )
                    return new SmartPDFDocTags () { root = tagsElm };
            }
            catch ( Exception e )
            {
                Log.PublishException ( ExceptionType.ET_ERROR, e, nameof ( SmartPDFDocTags ) + ":" + nameof ( Create ) + "()" );
            }

            return new SmartPDFDocTags ();
        }

        public IEnumerable<IWMailFileProperties> Tags
        {
            get
            {
                var tags = new List<IWMailFileProperties>();

                foreach ( var item in root.Elements () )
                {
                    // Records are rebuilt from the XML on every read, so editing a returned record
                    // does not change the stored XML.
                    IWMailFileProperties prop = WMailFileProperties.FromXml ( item.ToString () );

                    if ( prop != null )
                        tags.Add ( prop );
                }

                return tags;
            }
        }

        public bool Add ( IWMailFileProperties tag )
        {
            if ( tag == null )
                throw new ArgumentNullException ( nameof ( tag ) );

            try
            {
                // A record whose XML cannot be parsed is logged and reported as false, and nothing
                // is appended.
                XElement properties = XElement.Parse ( tag.ToXml () );
                root?.Add ( properties );
            }
            catch ( Exception e )
            {
                Log.PublishException ( ExceptionType.ET_ERROR, e, nameof ( SmartPDFDocTags ) + ":" + nameof ( Add ) + "()" );
                return false;
            }

            return true;
        }

        public void RemoveAllMatches ( IWMailFileProperties tag )
        {
            // Matches are gathered first and removed afterwards, so the element sequence is not
            // changed while it is being walked. An address that MailAddress cannot parse throws
            // out of this method.
            ArrayList removalList = new ArrayList();

            foreach ( var item in root.Elements () )
            {
                IWMailFileProperties prop = WMailFileProperties.FromXml ( item.ToString () );

                if ( prop != null && tag.IsEmailDomainMatched ( prop.SenderEmail ) )
                    removalList.Add ( item );
            }

            foreach ( XElement item in removalList )
                item.Remove ();
        }

        public bool FindMatch ( IWMailFileProperties tag )
        {
            foreach ( var item in root.Elements () )
            {
                IWMailFileProperties prop = WMailFileProperties.FromXml ( item.ToString () );

                if ( prop != null && tag.IsEmailDomainMatched ( prop.SenderEmail ) )
                    return true;
            }

            return false;
        }

        public override string ToString ()
        {
            // The empty string returned here loads back through Create as an empty instance.
            if ( !root.HasElements )
                return string.Empty;
            else
                return root?.ToString ();
        }
    }
}
