// A SAML response (the XML the ADFS login page posts): its audiences and its validity end
// (Conditions NotOnOrAfter), as ADFSLoginFormPresenter and IfSamlToken read them.
using System;
using System.Collections.Generic;
using System.Xml;

namespace daldaTia.Work.ADFS
{
    public class SamlToken : IfSamlToken
    {
        private string saml;
        private DateTime notOnOrAfter = DateTime.MinValue;

        /// <summary>
        /// The Audience values of the response; null when it is no XML.
        /// </summary>
        public static List<string> GetAudience(string samlXml)
        {
            var doc = Load(samlXml);
            if (doc == null)
                return null;
            var audiences = new List<string>();
            foreach (XmlElement e in doc.GetElementsByTagName("Audience", "*"))
                audiences.Add(e.InnerText.Trim());
            return audiences;
        }

        public bool Save(string saml)
        {
            var doc = Load(saml);
            if (doc == null)
                return false;
            this.saml = saml;
            notOnOrAfter = DateTime.MaxValue;
            foreach (XmlElement e in doc.GetElementsByTagName("Conditions", "*"))
            {
                if (DateTime.TryParse(e.GetAttribute("NotOnOrAfter"), null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var end) && end < notOnOrAfter)
                    notOnOrAfter = end;
            }
            return true;
        }

        public bool IsExpired(int expirerationMarginInMinutes)
        {
            return saml == null || DateTime.UtcNow.AddMinutes(expirerationMarginInMinutes) >= notOnOrAfter;
        }

        public string GetToken()
        {
            return saml;
        }

        private static XmlDocument Load(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                return null;
            try
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(xml);
                return doc;
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }
}
