/*
 * Builds one REST connector from a client object and hands out per-area agents for documents,
 * folders, workspaces, users, settings, email, files and analytics. Each agent is created on first
 * access and then reused. All these instance agents are built on the same connector, so its
 * relogin setting, toggled through AutoRetry, governs them all. A drive agent is held in a static
 * field instead, shared across instances and released only through DisposeDriveAgent. Dispose
 * tears down the instance agents and swallows their errors.
 */
using System;

namespace daldaTia.iwObjects
{
    using Work.RestServices;
    using IWInterfaces;
    using Utilities;

    public class WRestAgency : IWRestAgency, IDisposable
    {
        /// <summary>
        /// Replaceable factory, so callers can supply another IWRestAgency implementation; the
        /// default builds this class.
        /// </summary>
        public static Func<IiClientV2, IWRestAgency> CreateInstance { get; set; } = (o) =>
        {
            return new WRestAgency(o);
        };

        public WRestAgency(IiClientV2 o)
        {
            // Within this class the connector is set only here, so every agent below is bound to
            // it.
            this.Connector = WRestV2ClientConnector.CreateInstance(o);
        }

        public System.Boolean AutoRetry
        {
            get
            {
                // AutoRetry is the inverse of ReloginDisallowed: setting AutoRetry to false sets
                // ReloginDisallowed to true on the shared connector.
                return !this.Connector.ReloginDisallowed;
            }
            set
            {
                this.Connector.ReloginDisallowed = !value;
            }
        }

        public IWRestDocumentAgent DocumentAgent
        {
            get
            {
                // Cached after the first read. Dispose sets the field back to null, so a later
                // read builds a new agent on the same connector.
                if (this._documentAgent != null)
                {
                    return this._documentAgent;
                }

                this._documentAgent = WRestDocumentAgent.CreateInstance(this.Connector);
                return this._documentAgent;
            }
        }

        public IWRestFolderAgent FolderAgent
        {
            get
            {
                if (this._folderAgent != null)
                {
                    return this._folderAgent;
                }

                this._folderAgent = WRestFolderAgent.CreateInstance(this.Connector);
                return this._folderAgent;

            }
        }

        public IWRestWorkspaceAgent WorkspaceAgent
        {
            get
            {
                if (this._workspaceAgent != null)
                {
                    return this._workspaceAgent;
                }

                this._workspaceAgent = WRestWorkspaceAgent.CreateInstance(this.Connector);
                return this._workspaceAgent;
            }
        }

        public IWRestUserAgent UserAgent
        {
            get
            {
                if (this._userAgent != null)
                {
                    return this._userAgent;
                }

                this._userAgent = WRestUserAgent.CreateInstance(this.Connector);
                return this._userAgent;
            }
        }

        public IWRestSettingAgent SettingAgent
        {
            get
            {
                if (this._settingAgent != null)
                {
                    return this._settingAgent;
                }

                this._settingAgent = WRestSettingAgent.CreateInstance(this.Connector);
                return this._settingAgent;
            }
        }

        public IWRestEmailAgent EmailAgent
        {
            get
            {
                if (this._emailAgent != null)
                {
                    return this._emailAgent;
                }

                this._emailAgent = WRestEmailAgent.CreateInstance(this.Connector);
                return this._emailAgent;
            }
        }

        public IWRestFileAgent FileAgent
        {
            get
            {
                if (this._fileAgent != null)
                {
                    return this._fileAgent;
                }

                this._fileAgent = WRestFileAgent.CreateInstance(this.Connector);
                return this._fileAgent;
            }
        }

        public IWRestAnalyticsAgent AnalyticsAgent
        {
            get
            {
                if (this._analyticsAgent != null)
                {
                    return this._analyticsAgent;
                }

                this._analyticsAgent = WRestAnalyticsAgent.CreateInstance(this.Connector);
                return this._analyticsAgent;
            }
        }

        /// <summary>
        /// Static, so one drive agent is shared by all WRestAgency instances and is created without
        /// a connector; instance Dispose does not touch it.
        /// </summary>
        private static IWRestDriveAgent _driveAgent = null;
        public static IWRestDriveAgent DriveAgent
        {
            get
            {
                if (_driveAgent != null)
                    return _driveAgent;

                _driveAgent = WRestDriveAgent.CreateInstance();
                return _driveAgent;
            }
        }

        /// <summary>
        /// Disposes the shared drive agent, ignoring any exception, and clears the field so the
        /// next DriveAgent read creates a fresh one.
        /// </summary>
        public static void DisposeDriveAgent()
        {
            TryDispose(_driveAgent);
            _driveAgent = null;
        }

        /// <summary>
        /// disposedValue makes repeat calls no-ops. Agents are released only when disposing is
        /// true, which is what Dispose passes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Going through TryDispose means a null field or a throwing agent does not
                    // stop the others from being released.
                    TryDispose(this._documentAgent);
                    this._documentAgent = null;

                    TryDispose((_folderAgent));
                    _folderAgent = null;

                    TryDispose((_workspaceAgent));
                    _workspaceAgent = null;

                    TryDispose((_settingAgent));
                    _settingAgent = null;

                    TryDispose((_userAgent));
                    _userAgent = null;

                    TryDispose(_emailAgent);
                    _emailAgent = null;

                    TryDispose(_fileAgent);
                    _fileAgent = null;

                    TryDispose(_analyticsAgent);
                    _analyticsAgent = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Null is skipped and any exception from Dispose is swallowed, so callers never see
        /// disposal failures.
        /// </summary>
        private static void TryDispose(IDisposable o)
        {
            try
            {
                if (o != null)
                    o.Dispose();
            }
            catch
            {
                // ignore
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Lets a derived class that adds a finalizer skip it after explicit disposal.
            GC.SuppressFinalize(this);
        }

        #region Protected Data Memebers

        /// <summary>
        /// Protected so derived agencies can reach the shared connector; the fields below are the
        /// lazily filled agent caches.
        /// </summary>
        protected IWRestConnector Connector { get; set; }

        protected IWRestDocumentAgent _documentAgent;

        protected IWRestFolderAgent _folderAgent;

        protected IWRestWorkspaceAgent _workspaceAgent;

        protected IWRestUserAgent _userAgent;

        protected IWRestSettingAgent _settingAgent;

        protected IWRestEmailAgent _emailAgent;

        protected IWRestFileAgent _fileAgent;

        protected IWRestAnalyticsAgent _analyticsAgent;

        #endregion

        private bool disposedValue;
    }
}
