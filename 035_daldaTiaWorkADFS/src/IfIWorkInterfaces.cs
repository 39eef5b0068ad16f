// The wrapper interfaces that daldaTia.Work.ADFS's own IWork* wrappers (NativeMethods.cs,
// IfIWorkEnvironment.cs, IfIWorkHtmlDocument.cs) implement, with the members those wrappers hold.
using System;
using System.IO;
using System.Windows.Forms;

namespace daldaTia.Work.ADFS
{
    public interface IfIWorkDirectoryInfo
    {
        DirectoryInfo Object { get; }
        bool Exists { get; }
        IfIWorkDirectoryInfo[] GetDirectories(string searchPattern);
        void Delete(bool recursive);
    }

    public interface IfIWorkFileInfo
    {
        FileInfo Object { get; }
        bool Exists { get; }
        long Length { get; }
    }

    public interface IfIWorkHtmlWindow
    {
        HtmlWindow Object { get; }
        System.Drawing.Size Size { get; set; }
        event HtmlElementErrorEventHandler Error;
    }

    public interface IfIWorkHtmlDocument
    {
        HtmlDocument Object { get; }
        IfIWorkHtmlElementCollection GetElementsByTagName(string tagName);
        IfIWorkHtmlWindow Window { get; }
        IfIWorkHtmlElementCollection Forms { get; }
    }

    public interface IfIWorkHtmlElementCollection
    {
        HtmlElementCollection Object { get; }
        IfIWorkHtmlElement this[int index] { get; }
        int Count { get; }
    }

    public interface IfIWorkHtmlElement
    {
        HtmlElement Object { get; }
        string GetAttribute(string attributeName);
        IfIWorkHtmlElementCollection Children { get; }
    }

    public interface IfIWorkKerberosSecurityTokenProvider
    {
        System.IdentityModel.Selectors.KerberosSecurityTokenProvider Object { get; }
        System.IdentityModel.Tokens.SecurityToken GetToken(TimeSpan timeout);
    }

    public interface IfIWorkManagementBaseObject
    {
        System.Management.ManagementBaseObject Object { get; }
        object this[string propertyName] { get; }
    }

    public interface IfIWorkManagementObjectEnumerator : System.Collections.IEnumerator
    {
        System.Management.ManagementObjectCollection.ManagementObjectEnumerator Object { get; }
        void DisposeObject();
    }

    public interface IfIWorkManagementObjectCollection : System.Collections.IEnumerable
    {
        System.Management.ManagementObjectCollection Object { get; }
        void DisposeObject();
        int Count { get; }
    }

    public interface IfIWorkManagementObjectSearcher
    {
        System.Management.ManagementObjectSearcher Object { get; }
        IfIWorkManagementObjectCollection Get();
    }

    public interface IfIWorkAssembly
    {
        System.Reflection.Assembly Object { get; }
        string Location { get; }
    }
}
