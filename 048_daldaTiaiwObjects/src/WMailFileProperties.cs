/*
 * Holds one mailed file's identifying fields, moves them to and from an XML "properties" element,
 * and compares sender email domains. ToXml writes all five fields. FromXml reads them back and
 * accepts a record only when documentid, senderid, senderemail and database are all present. When
 * only the database is missing, FromXml looks it up from the document id. SmartPDFDocTags stores
 * these records and matches them with IsEmailDomainMatched.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace daldaTia.iwObjects
{
    [ClassInterface ( ClassInterfaceType.None ), ProgId ( "daldaTia.iwObjects.WMailFileProperties" ), ComVisible ( true ), Guid ( "B0F333DB-B0A6-4BC8-94F5-702FB01CA592" )]
    public class WMailFileProperties : IWMailFileProperties
    {

        #region properties

        public string DocumentId { get; set; }

        public string SenderId { get; set; }

        public string SenderEmail { get; set; }

        public DateTime LastModified { get; set; }

        public string Database { get; set; }

        #endregion

        #region constructors
        public WMailFileProperties ()
        {
            // An unset date is written by ToXml as "0001-01-01T00:00:00.0000000".
            LastModified = DateTime.MinValue;
        }

        #endregion

        #region methods

        public string ToXml ()
        {
            StringBuilder sb = new StringBuilder ();

            var settings = new XmlWriterSettings { Encoding = Encoding.UTF8 };
            using ( var xWriter = XmlWriter.Create ( sb, settings ) )
            {
                xWriter.WriteStartDocument ();

                xWriter.WriteStartElement ( "properties", "http://www.daldatia.com/work/xmlschema" );

                xWriter.WriteElementString ( "documentid", DocumentId );

                xWriter.WriteElementString ( "senderid", SenderId );

                xWriter.WriteElementString ( "senderemail", SenderEmail );

                // The round-trip "o" format writes the value in a form that DateTime.Parse in
                // FromXml can read back.
                xWriter.WriteElementString ( "lastmodified", LastModified.ToString ( "o" ) );

                xWriter.WriteElementString ( "database", Database );

                xWriter.WriteEndElement ();

                xWriter.WriteEndDocument ();
            }

            return sb.ToString ();
        }

        public static IWMailFileProperties FromXml ( string xml )
        {
            IWMailFileProperties retRes = null;
            try
            {
                // The first "properties" element in the schema namespace anywhere in the text is
                // used. Its children are then matched by local name only, and unknown children are
                // ignored.
                XElement properties = XDocument.Parse ( xml ).Descendants ( XName.Get ( "properties", "http://www.daldatia.com/work/xmlschema" ) ).FirstOrDefault ();

                if ( properties == null )
                    return null;

                WMailFileProperties fileProperties = new WMailFileProperties ();

                // Elements are counted as they are seen, not as distinct names, so a repeated
                // field counts twice. lastmodified is optional and not counted; a value
                // DateTime.Parse rejects throws into the catch below, and the method returns null.
                int requiredFieldsCount = 0;
                foreach ( var node in properties.Elements () )
                {

                    switch ( node.Name.LocalName )
                    {
                        case "documentid":
                            ++requiredFieldsCount;
                            fileProperties.DocumentId = node.Value;
                            break;
                        case "senderid":
                            ++requiredFieldsCount;
                            fileProperties.SenderId = node.Value;
                            break;
                        case "senderemail":
                            ++requiredFieldsCount;
                            fileProperties.SenderEmail = node.Value;
                            break;
                        case "database":
                            ++requiredFieldsCount;
                            fileProperties.Database = node.Value;
                            break;
                        case "lastmodified":
                            fileProperties.LastModified = DateTime.Parse ( node.Value );
                            break;
                    }
                }

                // With three counted fields and an empty Database, the database is taken from the
                // document found by DocumentId. For example, documentid, senderid and senderemail
                // alone give a record only if that lookup yields a non-empty Database. Any other
                // count is logged and gives null.
                if ( requiredFieldsCount == 4 )
                {
                    retRes = fileProperties;
                }
                else if ( requiredFieldsCount == 3 && string.IsNullOrEmpty ( fileProperties.Database ) )
                {
                    new InternalUtil ();
                    IWPartialDocument document = new daldaTia.iwObjects.WPartialDocument ( fileProperties.DocumentId, null, null );
                    if ( document != null && !string.IsNullOrEmpty ( document.Database ) )
                    {
                        fileProperties.Database = document.Database;
                        retRes = fileProperties;
                    }
                    else
                        Log.Error ( string.Format ( "invalid mailed file properties xml: {0}", xml ) );
                }
                else
                {
                    Log.Error ( string.Format ( "invalid mailed file properties xml: {0}", xml ) );
                }
            }
            catch ( Exception ex )
            {
                Log.PublishException ( ExceptionType.ET_FAILURE_AUDIT, ex, "WMailFileProperties::FromXml" );
            }

            return retRes;
        }

        public bool IsEmailDomainMatched ( string matchingEmail )
        {
            // addresses match when their hosts are equal; a subdomain does not match its parent domain
            MailAddress sourceMail = new MailAddress( SenderEmail );
            // Both addresses go through MailAddress, which throws for null, empty or malformed
            // text, so callers see that exception rather than false.
            MailAddress mathchingMail = new MailAddress( matchingEmail );
            if (string.IsNullOrWhiteSpace(sourceMail.Host) || string.IsNullOrWhiteSpace(mathchingMail.Host))
                return false;

            if ( string.Compare ( sourceMail.Host, mathchingMail.Host, true ) != 0 )
                return false;

            return true;
        }
        #endregion
    }
}
