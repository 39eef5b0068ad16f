/*
 * Wraps Windows Forms HtmlDocument, HtmlElementCollection and HtmlElement behind interfaces. Every
 * navigation member (document to forms or tags, collection to element, element to children)
 * returns a fresh wrapper made through the target type's replaceable CreateInstance. A whole DOM
 * walk can therefore be redirected by swapping those factories. Members pass straight through to
 * the framework objects.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.ADFS
{
    [ExcludeFromCodeCoverage]
    public class IWorkHtmlDocument : IfIWorkHtmlDocument
    {
        HtmlDocument HtmlDocument { get; set; }
        public IWorkHtmlDocument(HtmlDocument o)
        {
            this.HtmlDocument = o;
        }

        public HtmlDocument Object { get { return HtmlDocument; } }

        public IfIWorkHtmlElementCollection GetElementsByTagName(string tagName)
        {
            return IWorkHtmlElementCollection.CreateInstance(HtmlDocument.GetElementsByTagName(tagName));
        }
        /// <summary>
        /// The window wrapper comes from IWorkHtmlWindow.CreateInstance on each access, so two
        /// reads give two distinct wrapper objects.
        /// </summary>
        public IfIWorkHtmlWindow Window { get { return IWorkHtmlWindow.CreateInstance(HtmlDocument.Window); } }

        /// <summary>
        /// Forms reuses the element-collection wrapper, so forms are indexed and counted the same
        /// way as GetElementsByTagName results.
        /// </summary>
        public IfIWorkHtmlElementCollection Forms { get { return IWorkHtmlElementCollection.CreateInstance(HtmlDocument.Forms); } }

        public static Func<HtmlDocument, IfIWorkHtmlDocument> CreateInstance { get; set; } = (HtmlDocument o) => { return new IWorkHtmlDocument(o); };
    }

    [ExcludeFromCodeCoverage]
    public class IWorkHtmlElementCollection : IfIWorkHtmlElementCollection
    {
        HtmlElementCollection HtmlElementCollection { get; set; }
        public IWorkHtmlElementCollection(HtmlElementCollection o)
        {
            this.HtmlElementCollection = o;
        }

        public HtmlElementCollection Object { get { return HtmlElementCollection; } }
        /// <summary>
        /// The index is passed straight to HtmlElementCollection, so its range rules apply. Each
        /// read wraps the element anew instead of returning a stored wrapper.
        /// </summary>
        public IfIWorkHtmlElement this[int index] { get { return IWorkHtmlElement.CreateInstance(HtmlElementCollection[index]); } }

        public int Count { get { return HtmlElementCollection.Count; } }

        public static Func<HtmlElementCollection, IfIWorkHtmlElementCollection> CreateInstance { get; set; } = (HtmlElementCollection o) => { return new IWorkHtmlElementCollection(o); };
    }

    [ExcludeFromCodeCoverage]
    public class IWorkHtmlElement : IfIWorkHtmlElement
    {
        HtmlElement HtmlElement { get; set; }
        public IWorkHtmlElement(HtmlElement o)
        {
            this.HtmlElement = o;
        }

        public HtmlElement Object { get { return HtmlElement; } }

        public string GetAttribute(string attributeName)
        {
            return HtmlElement.GetAttribute(attributeName);
        }

        /// <summary>
        /// Children gives a collection wrapper, so nested traversal alternates between this
        /// indexer-based collection and element wrappers.
        /// </summary>
        public IfIWorkHtmlElementCollection Children { get { return IWorkHtmlElementCollection.CreateInstance(HtmlElement.Children); } }

        public static Func<HtmlElement, IfIWorkHtmlElement> CreateInstance { get; set; } = (HtmlElement o) => { return new IWorkHtmlElement(o); };
    }
}
