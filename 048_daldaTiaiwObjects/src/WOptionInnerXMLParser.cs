/*
 * Parses an XML fragment of option settings into WDocumentTypeFilter objects, one per top-level
 * filter element, reading each filter's name and types attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public static class WOptionInnerXMLParser
    {
        public static List<object> Parse(string sInnerXml)
        {
            List<object> ParsedResult = new List<object>();
            if (!string.IsNullOrEmpty(sInnerXml))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // The data root lets a fragment with several sibling elements load as one
                    // document; two sibling filter elements yield two filters. Malformed XML
                    // throws here, is logged, and an empty list is returned.
                    doc.LoadXml("<data>" + sInnerXml + "</data>");

                    foreach (XmlNode node in doc.FirstChild.ChildNodes)
                    {
                        // Elements with any other name are skipped, as are text and comment nodes.
                        if (node.Name == "filter")
                        {
                            ParsedResult.Add(new WDocumentTypeFilter(node));
                        }
                    }
                }
                catch (Exception exp)
                {
                    Log.PublishException(ExceptionType.Exception, exp, exp.Message);
                }
            }
            return ParsedResult;
        }
    }

    public class WDocumentTypeFilter
    {
        public string Name;
        public string Types;

        public WDocumentTypeFilter()
        {
        }

        public WDocumentTypeFilter(XmlNode node)
        {
            Name = GetAttributeValue(node, "name");
            Types = GetAttributeValue(node, "types");
        }

        private string GetAttributeValue(XmlNode node, string sAttributeName)
        {
            XmlAttribute attr = node?.Attributes[sAttributeName];
            // A missing attribute yields an empty string rather than null, so Name and Types are
            // never null after the XmlNode constructor.
            return attr?.Value ?? "";
        }
    }
}
