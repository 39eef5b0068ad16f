// Stand-in for office.dll's custom XML parts of a document (Microsoft.Office.Core.CustomXMLParts): the
// parts a stand-in document keeps, found by the namespace of their root element, deleted one by one.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    public interface CustomXMLPart
    {
        string XML { get; }
        string NamespaceURI { get; }
        void Delete();
    }

    public interface CustomXMLParts : IEnumerable
    {
        int Count { get; }
        CustomXMLPart Add(string XML = "");
        CustomXMLParts SelectByNamespace(string NamespaceURI);
    }

    /// <summary>The parts of one stand-in document, held in memory.</summary>
    public class StandInCustomXMLParts : CustomXMLParts
    {
        private readonly List<CustomXMLPart> parts;
        private readonly StandInCustomXMLParts owner;

        public StandInCustomXMLParts() { parts = new List<CustomXMLPart>(); }

        private StandInCustomXMLParts(StandInCustomXMLParts owner, IEnumerable<CustomXMLPart> selected)
        {
            this.owner = owner;
            parts = selected.ToList();
        }

        public int Count => parts.Count;

        public CustomXMLPart Add(string XML = "")
        {
            var part = new Part(owner ?? this, XML);
            (owner ?? this).parts.Add(part);
            return part;
        }

        public CustomXMLParts SelectByNamespace(string NamespaceURI) =>
            new StandInCustomXMLParts(owner ?? this, (owner ?? this).parts.Where(p => p.NamespaceURI == NamespaceURI));

        public IEnumerator GetEnumerator() => parts.ToList().GetEnumerator();

        private sealed class Part : CustomXMLPart
        {
            private readonly StandInCustomXMLParts parent;
            public Part(StandInCustomXMLParts parent, string xml) { this.parent = parent; XML = xml; }
            public string XML { get; }
            public string NamespaceURI => string.IsNullOrEmpty(XML) ? string.Empty : XDocument.Parse(XML).Root.Name.NamespaceName;
            public void Delete() => parent.parts.Remove(this);
        }
    }
}
