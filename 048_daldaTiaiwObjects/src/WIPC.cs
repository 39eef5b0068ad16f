/*
 * Carries JSON messages one way over named pipes between processes. A client serializes an object
 * and writes a four-byte length followed by the UTF-8 JSON. A server reads the bytes, cuts them
 * into whole messages and raises ReceivedMessage with each one rebuilt as its own concrete type.
 * Each side derives its pipe name in its constructor, per user by default or as the bare id in the
 * local-machine variants, so client and server must be of matching kinds to meet. The server
 * serves one connection at a time under one lock and opens a fresh pipe instance after each client
 * leaves.
 */
using daldaTia.Utilities;
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace daldaTia.iwObjects
{
    public abstract class WIPC : IDisposable
    {
        /// <summary>
        /// Width of the length prefix in bytes, matching what BitConverter gives for an int; Send
        /// checks against it and AssembleMessage skips this many bytes to reach the JSON.
        /// </summary>
        protected const int LENGTH_OF_MESSAGE_LENGTH = 4;

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Called from the client and server constructors to set PipeName, which happens before any
        /// derived constructor body runs, so overrides may rely only on their argument.
        /// </summary>
        protected abstract string FormulatePipeName(string id);

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Prefixes the id with the current user name, so user name U and id X give "U\X" and each
        /// user's processes get pipes of their own.
        /// </summary>
        protected string GetUniquePipeNamePerUser(string id)
        {
            return string.Format(@"{0}\{1}", System.Environment.UserName, id);
        }
    }

    /// <summary>
    /// Client whose pipe name is the id itself, pairing with WIPCLocalMachineServer rather than the
    /// per-user WIPCServer.
    /// </summary>
    public class WIPCLocalMachineClient<T> : WIPCClient<T> where T :class
    {
        public WIPCLocalMachineClient(string id) : base(id)
        {
        }

        protected override string FormulatePipeName(string id)
        {
            return id;
        }

        /// <summary>
        /// Same one-shot connect, send and close as WIPCClient&lt;T&gt;.Send, but through a
        /// local-machine client so the raw id is the pipe name; a failed connect or any exception
        /// yields false, with exceptions logged.
        /// </summary>
        public static bool Send(string id, T data)
        {
            Log.TraceEnter();

            bool ret = false;

            try
            {
                using (WIPCLocalMachineClient<T> client = new WIPCLocalMachineClient<T>(id))
                {
                    if (client.Connect() && client.Send(data))
                    {
                        ret = true;
                    }

                    // Reached only when nothing threw; the using block disposes the stream in
                    // every case.
                    client.Close();
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "WIPCLocalMachineClient::Send");
            }

            Log.TraceExit(ret.ToString());

            return ret;
        }

    }

    /// <summary>
    /// Writes framed JSON messages to a server pipe; the stream is created by the first Connect and
    /// kept until Dispose.
    /// </summary>
    public class WIPCClient<T> : WIPC where T :class
    {
        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Disposes and clears the pipe stream once, then lets the base record disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Client != null)
                    {
                        Client.Dispose();
                        Client = null;
                    }
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        public WIPCClient(string id)
        {
            PipeName = FormulatePipeName(id);
        }

        protected override string FormulatePipeName(string id)
        {
            return GetUniquePipeNamePerUser(id);
        }

        private NamedPipeClientStream Client { get; set; }

        private string PipeName { get; set; }

        /// <summary>
        /// Waits up to timeoutInSeconds for the server, converted to milliseconds, so the default
        /// 30 gives 30000 ms; a stream that is already connected is left as it is. Timeouts and
        /// other failures are logged and reported as false rather than thrown.
        /// </summary>
        public bool Connect(int timeoutInSeconds = 30)
        {
            Log.TraceEnter();

            bool ret = false;

            try
            {
                if (Client == null)
                {
                    // Opened for writing only, matching the server's inbound-only pipe, so data
                    // flows one way from client to server.
                    Client = new NamedPipeClientStream(
                            ".",
                            PipeName,
                            PipeDirection.Out,
                            PipeOptions.Asynchronous);

                    Log.Debug(string.Format("created new instance of pipe client: {0}", PipeName));
                }

                if (!Client.IsConnected)
                {
                    Client.Connect(timeoutInSeconds * 1000);
                }

                Log.Debug(string.Format("connected to pipe: {0}", PipeName));

                ret = true;

            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, string.Format("WIPCClient::Start ({0})", PipeName));
            }

            Log.TraceExit(ret.ToString());

            return ret;
        }

        public bool IsConnected
        {
            get { return Client != null && Client.IsConnected; }
        }

        /// <summary>
        /// Frames one message as the byte count of the UTF-8 JSON in four bytes, then the JSON
        /// itself, so a 50-byte JSON text goes out as 54 bytes. Returns false without writing when
        /// not connected, and throws when serialization yields nothing, which includes ToJsonString
        /// returning empty after a failure it logged.
        /// </summary>
        public bool Send(T data)
        {
            if (!IsConnected)
            {
                return false;
            }

            byte[] bDataFieldRequest = Encoding.UTF8.GetBytes(WJsonConvert.ToJsonString(data));

            if (bDataFieldRequest == null || bDataFieldRequest.Length == 0)
            {
                throw new System.Exception("out message length is 0 byte");
            }

            byte[] bLength = BitConverter.GetBytes(bDataFieldRequest.Length);

            // The prefix width has to agree with LENGTH_OF_MESSAGE_LENGTH, which the server uses
            // to find where the JSON starts.
            if (bLength.Length != LENGTH_OF_MESSAGE_LENGTH)
            {
                throw new System.ArgumentOutOfRangeException("failed to convert buffer length to int32 byte array");
            }

            Client.Write(bLength, 0, bLength.Length);
            Client.Write(bDataFieldRequest, 0, bDataFieldRequest.Length);
            Client.Flush();

            Log.Debug(string.Format("write out total {0} bytes", bLength.Length + bDataFieldRequest.Length));

            return true;
        }

        /// <summary>
        /// Closes the stream but keeps the reference; Dispose is what releases and clears it.
        /// </summary>
        public void Close()
        {
            Client?.Close();
        }


        /// <summary>
        /// One-shot helper that builds a per-user client, connects with the 30-second default,
        /// sends one message and closes; any exception, including the empty-payload one from Send,
        /// is logged and becomes false.
        /// </summary>
        public static bool Send(string id, T data)
        {
            Log.TraceEnter();

            bool ret = false;

            try
            {
                using (WIPCClient<T> client = new WIPCClient<T>(id))
                {
                    if (client.Connect() && client.Send(data))
                    {
                        ret = true;
                    }

                    client.Close();
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, string.Format("WIPCClient::Send ({0})", id));
            }

            Log.TraceExit(ret.ToString());

            return ret;
        }

    }


    /// <summary>
    /// Server on the bare id which, off Unix, adds an access rule letting accounts in the built-in
    /// Users group read and write the pipe.
    /// </summary>
    public class WIPCLocalMachineServer : WIPCServer
    {
        public WIPCLocalMachineServer(string id) : base(id)
        {
        }

        protected override string FormulatePipeName(string id)
        {
            return id;
        }

        /// <summary>
        /// Uses the same pipe settings as the base (inbound, at most two instances, byte mode,
        /// asynchronous) plus a security descriptor holding the Users rule.
        /// </summary>
        protected override NamedPipeServerStream CreateNamedPipeServerStream()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Pipe access rules are Windows-only; under Mono the pipe is a Unix domain socket.
                return base.CreateNamedPipeServerStream();
            }

            var rule = new PipeAccessRule(
                    new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                    PipeAccessRights.ReadWrite,
                    AccessControlType.Allow);

            PipeSecurity ps = new PipeSecurity();
            ps.AddAccessRule(rule);

            return new NamedPipeServerStream(
                    PipeName,
                    PipeDirection.In,
                    2,
                    PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous,
                    0,
                    0,
                    ps);
        }
    }


    /// <summary>
    /// Reads framed messages from a pipe and raises ReceivedMessage for each; Start, AsyncListen
    /// and Stop all take _lock, and Running decides whether a new instance is opened after each
    /// client.
    /// </summary>
    public class WIPCServer : WIPC
    {
        public delegate void DelegateMessage(WIPCMessageBase message);

        /// <summary>
        /// Raised on the thread running the connection callback while _lock is held, so a slow
        /// handler also holds up Stop.
        /// </summary>
        public event DelegateMessage ReceivedMessage;

        #region IDisposable Support
        private bool disposedValue = false;

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Server != null)
                    {
                        Server.Dispose();
                        Server = null;
                    }
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        private NamedPipeServerStream Server { get; set; }

        protected string PipeName { get; set; }

        /// <summary>
        /// The reassembly buffer starts at this size and grows by it when incoming bytes would not
        /// fit.
        /// </summary>
        private const int MESSAGE_BLOCK_SIZE = 0x1000;

        /// <summary>
        /// Holds bytes received but not yet returned as messages; MessageLength counts the valid
        /// ones at its start.
        /// </summary>
        private byte[] _MessageBuffer;

        private int MessageLength { get; set; }

        /// <summary>
        /// True from a successful Start until Stop; AsyncListen checks it before and inside the
        /// lock to decide whether to keep listening.
        /// </summary>
        private bool Running { get; set; }

        private object _lock;

        public WIPCServer(string id)
        {
            PipeName = FormulatePipeName(id);
            _lock = new object();
            Running = false;

            _MessageBuffer = null;
            MessageLength = 0;
        }

        protected override string FormulatePipeName(string id)
        {
            return GetUniquePipeNamePerUser(id);
        }


        /// <summary>
        /// Returns true at once if already running. Otherwise it creates the pipe if needed and
        /// starts an asynchronous wait whose callback is AsyncListen, passing the stream as state
        /// so the callback ends the wait on that exact instance. A failure is logged and leaves
        /// Running false, so the result is false.
        /// </summary>
        public bool Start()
        {
            Log.TraceEnter();

            if (Running)
            {
                Log.TraceExit("server already started");
                return true;
            }

            try
            {
                lock (_lock)
                {
                    if (Server == null)
                    {
                        Server = CreateNamedPipeServerStream();

                        Log.Debug(string.Format("created new instance of pipe server: {0}", PipeName));
                    }

                    Server.BeginWaitForConnection(new AsyncCallback(AsyncListen), Server);

                    Running = true;
                }

            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, string.Format("start server: {0}", PipeName));
            }

            Log.TraceExit();

            return Running;
        }

        /// <summary>
        /// Inbound byte-mode pipe allowing two instances, so AsyncListen can create the next
        /// instance while the current one is still open.
        /// </summary>
        protected virtual NamedPipeServerStream CreateNamedPipeServerStream()
        {
            return new NamedPipeServerStream(
                    PipeName,
                    PipeDirection.In,
                    2,
                    PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous);
        }

        /// <summary>
        /// Runs when a client connects: it ends the wait, reads until the client closes its end
        /// (Read returns 0) and hands each complete message to the event. Afterwards it creates the
        /// next instance, closes this one and waits again, taking one client at a time while
        /// Running holds.
        /// </summary>
        private void AsyncListen(IAsyncResult iar)
        {
            Log.TraceEnter();

            // A callback arriving after Stop sees Running false and returns without touching the
            // stream.
            if (!Running)
            {
                Log.TraceExit("server stopped");
                return;
            }

            try
            {
                lock (_lock)
                {
                    if (!Running)
                    {
                        Log.TraceExit("server stopped");
                        return;
                    }

                    NamedPipeServerStream next = null;
                    using (NamedPipeServerStream pipeServerStream = (NamedPipeServerStream)iar.AsyncState)
                    {
                        try
                        {
                            pipeServerStream.EndWaitForConnection(iar);

                            Byte[] buffer = new Byte[255];

                            // Read the incoming message into buffer.
                            int count;
                            while ((count = pipeServerStream.Read(buffer, 0, 255)) > 0)
                            {
                                string message;

                                // Each read is appended once; the loop then calls again with count
                                // 0, so several messages that arrived in one read are all pulled
                                // out before the next read.
                                while (!string.IsNullOrEmpty(message = AssembleMessage(buffer, count)))
                                {
                                    WIPCMessageBase wmessage = WJsonConvert.FromJsonString<WIPCMessageBase>(message);

                                    // The first parse reads only the base fields to learn
                                    // TypeFullName; the type is resolved by that name and the text
                                    // parsed again as it, so handlers receive the derived object.
                                    // A name without an assembly part is looked up only in the
                                    // executing assembly and mscorlib.
                                    Type messageType = Type.GetType(wmessage.TypeFullName);

                                    // Types that cannot be resolved, or that do not derive from
                                    // WIPCMessageBase, are logged and dropped.
                                    if (messageType != null && typeof(WIPCMessageBase).IsAssignableFrom(messageType))
                                    {
                                        ReceivedMessage?.Invoke(WJsonConvert.FromJsonString(messageType, message) as WIPCMessageBase);
                                    }
                                    else
                                    {
                                        Log.Debug(string.Format("ignored message of unsupported type: {0}", wmessage.TypeFullName));
                                    }
                                    count = 0;
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            Log.PublishException(ExceptionType.Error, e, "WIPCServer::AsyncListen process data");
                        }

                        // The next instance is made before this one closes: under Mono the pipe is
                        // a socket that closes with its last instance, dropping the clients that
                        // connected meanwhile.
                        if (Running)
                        {
                            next = CreateNamedPipeServerStream();
                        }

                        // Bytes left from a partial message are discarded so the next client
                        // starts from an empty buffer.
                        MessageLength = 0;

                        Log.Debug(string.Format("close instance of pipe server: {0}", PipeName));
                        pipeServerStream.Close();
                    }

                    if (Running)
                    {
                        // next is set here, since it was created under the same Running check and
                        // Running changes only while this lock is held.
                        Server = next;

                        Log.Debug(string.Format("started new instance of pipe server: {0}", PipeName));
                        Server.BeginWaitForConnection(new AsyncCallback(AsyncListen), Server);
                    }
                }

            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "WIPCServer::AsyncListen");
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Appends count bytes and, once a whole frame is present, returns its JSON and shifts the
        /// remainder to the front; otherwise it returns null. With 20 bytes held and a prefix of
        /// 10, it returns the 10-byte text and leaves 6 bytes for the next frame. A single block
        /// per call is enough growth for the 255-byte reads AsyncListen makes.
        /// </summary>
        private string AssembleMessage(byte[] buffer, int count)
        {
            if (_MessageBuffer == null)
            {
                _MessageBuffer = new byte[MESSAGE_BLOCK_SIZE];
                MessageLength = 0;
            }

            if (count + MessageLength > _MessageBuffer.Length)
            {
                Array.Resize(ref _MessageBuffer, _MessageBuffer.Length + MESSAGE_BLOCK_SIZE);
            }

            if (count > 0)
            {
                Array.Copy(buffer, 0, _MessageBuffer, MessageLength, count);
                MessageLength += count;
            }

            // Fewer than five bytes cannot hold the prefix plus any text, so wait for more data.
            if (MessageLength < LENGTH_OF_MESSAGE_LENGTH + 1)
            {
                return null;
            }

            // Read in the machine's byte order, the same order BitConverter used when writing on
            // the sending side.
            int messageLength = BitConverter.ToInt32(_MessageBuffer, 0);

            if (messageLength > MessageLength - LENGTH_OF_MESSAGE_LENGTH)
            {
                return null;
            }

            string message = Encoding.UTF8.GetString(_MessageBuffer, LENGTH_OF_MESSAGE_LENGTH, messageLength);

            Log.Debug(message);

            MessageLength -= (messageLength + LENGTH_OF_MESSAGE_LENGTH);

            if (MessageLength > 0)
            {
                Array.Copy(_MessageBuffer, messageLength + LENGTH_OF_MESSAGE_LENGTH, _MessageBuffer, 0, MessageLength);
            }

            return message;
        }

        /// <summary>
        /// Under the lock, it drains and disconnects a connected client, then closes and releases
        /// the stream and clears Running. Returns true when the server ends up stopped, including
        /// when it was never running.
        /// </summary>
        public bool Stop()
        {
            Log.TraceEnter();

            if (!Running)
            {
                Log.TraceExit("server not running");

                return true;
            }

            try
            {
                lock (_lock)
                {
                    Log.Debug(string.Format("tear down the server: {0}", PipeName));

                    if (Server.IsConnected)
                    {
                        Server.WaitForPipeDrain();
                        Server.Disconnect();
                        Log.Debug("server disconnected");
                    }

                    Server.Close();
                    Server.Dispose();
                    Server = null;

                    Log.Debug("server disposed");

                    Running = false;
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, string.Format("stop server: {0}", PipeName));
            }

            Log.TraceExit();

            return !Running;
        }
    }
}
