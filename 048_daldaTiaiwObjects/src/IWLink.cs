/*
 * Builds "iwl:" link strings that point at a document or folder on a named server, and can launch
 * them. A constructor or factory method composes the base link once. The Append methods then add
 * "&key=value" segments to the same instance and return it, so calls can be chained. Start hands
 * the finished string to IWorkProcess.Start. Constructors that reject their input leave Value
 * null, while the static factory methods return null instead of an instance.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Security.Cryptography;

namespace daldaTia.iwObjects
{
    public class IWLink
    {
        #region Verbs
        /// <summary>
        /// Command names meant for AppendVerb; each string is inserted into the link exactly as
        /// written.
        /// </summary>
        public static class Verbs
        {
            public const string CHECKIN = "WFileCheckinCmd";
            public const string OPEN = "WShellFileOpenCmd";
            public const string DISCARD = "WFileDiscardCmd";
            public const string OPENPROTECTED = "WProtectedFileOpenCmd";
            public const string OPENREADONLY = "WFileOpenReadonlyCmd";
            public const string SYNC = "WFileSyncCmd";
        }

        #endregion
        #region public dummy object

        /// <summary>
        /// Each read builds a new instance whose value is "iwl:dms=dummy&amp;doc=dummy!1.1", so
        /// callers never share or modify one common object.
        /// </summary>
        public static IWLink Dummy
        {
            get
            {
                return new IWLink("dummy", "dummy", 1, 1);
            }
        }

        #endregion public dummy object

        #region private fields
        /// <summary>
        /// Holds the whole link text; it stays null when a constructor rejects its input.
        /// </summary>
        private string Value { get; set; }
        #endregion

        #region constructors
        /// <summary>
        /// Leaves Value null; only derived classes can call it.
        /// </summary>
        protected IWLink()
        {

        }

        /// <summary>
        /// Input that does not start with "iwl:" (any letter case) is dropped silently, leaving
        /// Value null rather than throwing.
        /// </summary>
        public IWLink(string iwl)
        {
            if (IsIWL(iwl))
            {
                Value = iwl;
            }
        }

        /// <summary>
        /// For example, ("srv", "db", 42, 3) gives "iwl:dms=srv&amp;doc=db!42.3"; a blank name or a
        /// number of zero or less leaves Value null.
        /// </summary>
        public IWLink(string server, string database, long docNum, long docVer)
        {
            if (!string.IsNullOrWhiteSpace(server) && !string.IsNullOrWhiteSpace(database) && docNum > 0 && docVer > 0)
            {
                Value = string.Format("iwl:dms={0}&doc={1}!{2}.{3}", server, database, docNum, docVer);
            }
        }

        /// <summary>
        /// docId is inserted verbatim, with no escaping or format check.
        /// </summary>
        public IWLink(string server, string docId)
        {
            if (!string.IsNullOrWhiteSpace(server) && !string.IsNullOrWhiteSpace(docId))
            {
                Value = "iwl:dms=" + server + "&doc=" + docId;
            }
        }

        /// <summary>
        /// Uses the server's display name and the document ID; a null document leaves Value null.
        /// </summary>
        public IWLink(IWDocument wdoc)
        {
            if (wdoc != null)
            {
                Value = "iwl:dms=" + wdoc.Server.Display_name + "&doc=" + wdoc.ID;
            }
        }

        public IWLink(IWFolder wfolder)
        {
            if (wfolder != null)
            {
                Value = "iwl:dms=" + wfolder.Server.Display_name + "&folder=" + wfolder.ID;
            }
        }

        /// <summary>
        /// For example, ("srv", "db", 7) gives "iwl:dms=srv&amp;folder=db!7".
        /// </summary>
        public IWLink(string server, string database, long folderNum)
        {
            if (!string.IsNullOrWhiteSpace(server) && !string.IsNullOrWhiteSpace(database) && folderNum > 0)
            {
                Value = string.Format("iwl:dms={0}&folder={1}!{2}", server, database, folderNum);
            }
        }

        #endregion constructors

        #region Public Methods

        /// <summary>
        /// Blank verbs are ignored. If Value is null, C# concatenation treats it as empty, so the
        /// result starts with "&amp;verb=" and Start will refuse it. Repeated calls add repeated
        /// segments.
        /// </summary>
        public IWLink AppendVerb(string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                Value += "&verb=" + s;
            }
            return this;
        }

        /// <summary>
        /// Appends unconditionally, so two calls produce "&amp;latest=1" twice.
        /// </summary>
        public IWLink AppendLatestVersion()
        {
            Value += "&latest=1";
            return this;
        }

        public IWLink AppendParam(string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                Value += "&param=" + s;
            }
            return this;
        }

        public IWLink AppendCommand(string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                Value += "&command=" + s;
            }
            return this;
        }

        public IWLink AppendExentionId(string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                Value += "&app=" + s;
            }
            return this;
        }

        /// <summary>
        /// Identical to AppendCommand: it adds a "&amp;command=" segment.
        /// </summary>
        public IWLink AppendSuffix(string s)
        {
            return AppendCommand(s);
        }

        /// <summary>
        /// Checks the prefix again, so an unset link, or one built only from Append calls, returns
        /// null instead of starting a process.
        /// </summary>
        public IfIWorkProcess Start()
        {
            if (!IsIWL(Value))
            {
                return null;
            }

            return IWorkProcess.Start(Value);
        }

        /// <summary>
        /// Returns null when no constructor accepted its input.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Null or empty input gives false; the prefix test ignores case, so "IWL:" also passes.
        /// </summary>
        public static bool IsIWL(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return s.StartsWith("iwl:", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Unlike the constructor, a null argument yields null here instead of an instance with no
        /// value.
        /// </summary>
        public static IWLink FromDocument(IWDocument wdoc)
        {
            if (wdoc != null)
            {
                return new IWLink(wdoc);
            }
            return null;
        }

        public static IWLink FromFolder(IWFolder wfolder)
        {
            if (wfolder != null)
            {
                return new IWLink(wfolder);
            }
            return null;
        }

        /// <summary>
        /// Repeats the constructor's checks so that invalid input yields null and never an empty
        /// link.
        /// </summary>
        public static IWLink FromDocumentProfile(string server, string database, long docNum, long docVer)
        {
            if (!string.IsNullOrWhiteSpace(server) && !string.IsNullOrWhiteSpace(database) && docNum > 0 && docVer > 0)
            {
                return new IWLink(server, database, docNum, docVer);
            }
            return null;
        }

        public static IWLink FromDocumentProfile(string server, string docId)
        {
            if (!string.IsNullOrWhiteSpace(server) && !string.IsNullOrWhiteSpace(docId))
            {
                return new IWLink(server, docId);
            }
            return null;
        }

        public static IWLink FromFolderProfile(string server, string database, long folderNum)
        {
            if (!string.IsNullOrWhiteSpace(server) && !string.IsNullOrWhiteSpace(database) && folderNum > 0)
            {
                return new IWLink(server, database, folderNum);
            }
            return null;
        }
        /// <summary>
        /// Any non-null result is guaranteed to carry a value that Start accepts.
        /// </summary>
        public static IWLink FromIWL(string iwl)
        {
            if (!IsIWL(iwl))
            {
                return null;
            }
            return new IWLink(iwl);
        }

        #endregion public methods
    }
}
