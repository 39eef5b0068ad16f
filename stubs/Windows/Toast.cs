// Stand-in for the Windows Runtime toast notification API (Windows.Data.Xml.Dom,
// Windows.UI.Notifications), which exists only on Windows 10+. Only the members the project
// calls: the toast XML is parsed for real and "shown" as a trace line with its texts.
using System.Diagnostics;
using System.Linq;

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        internal System.Xml.XmlDocument Document { get; } = new System.Xml.XmlDocument();

        public void LoadXml(string xml)
        {
            Document.LoadXml(xml);
        }

        public string GetXml()
        {
            return Document.OuterXml;
        }
    }
}

namespace Windows.UI.Notifications
{
    using Windows.Data.Xml.Dom;

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; }
    }

    public sealed class ToastNotifier
    {
        internal ToastNotifier(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public void Show(ToastNotification notification)
        {
            var texts = notification.Content.Document.GetElementsByTagName("text").Cast<System.Xml.XmlNode>().Select(n => n.InnerText);
            Trace.WriteLine("[toast " + ApplicationId + "] " + string.Join(" | ", texts));
        }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier(string applicationId)
        {
            return new ToastNotifier(applicationId);
        }
    }
}
