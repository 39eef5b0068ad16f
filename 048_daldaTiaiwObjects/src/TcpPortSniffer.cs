// The TCP port sniffer the agents call, over GetExtendedTcpTable on Windows and /proc/net/tcp on Linux.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Reads the machine's IPv4 TCP table (owning process of each socket) to tell which process
    /// listens on or is connected through a local port. Addresses are IPv4 dwords as the TCP table
    /// holds them (127.0.0.1 is 0x0100007F); 0.0.0.0 matches any address.
    /// </summary>
    public class TcpPortSniffer
    {
        private const int AF_INET = 2;
        private const int MIB_TCP_STATE_LISTEN = 2;
        private const int MIB_TCP_STATE_ESTAB = 5;

        protected struct TcpRow
        {
            public int State;
            public uint LocalAddress;
            public int LocalPort;
            public uint RemoteAddress;
            public int RemotePort;
            public int ProcessId;
        }

        /// <summary>
        /// The id of the process listening on the port, 0 when none.
        /// </summary>
        public int GetListeningProcOnPort(int port, uint ip)
        {
            return GetTcpRows().Where(r => r.State == MIB_TCP_STATE_LISTEN && r.LocalPort == port && Matches(r.LocalAddress, ip))
                .Select(r => r.ProcessId).FirstOrDefault();
        }

        /// <summary>
        /// The first port of the range that no socket on the address uses, 0 when all are taken.
        /// </summary>
        public int GetAvailablePort(int min, int max, uint ip)
        {
            var used = new HashSet<int>(GetTcpRows().Where(r => Matches(r.LocalAddress, ip)).Select(r => r.LocalPort));
            for (int port = min; port <= max; port++)
            {
                if (!used.Contains(port))
                    return port;
            }
            return 0;
        }

        public bool IsPortInUseByProc(int procId, int port, uint ip)
        {
            return GetTcpRows().Any(r => r.State == MIB_TCP_STATE_LISTEN && r.LocalPort == port && r.ProcessId == procId && Matches(r.LocalAddress, ip));
        }

        /// <summary>
        /// The id of the process whose connection goes from local port p_iRemote to port p_iLocal
        /// (the client end of a connection a server sees), 0 when none.
        /// </summary>
        public int GetConnectedProcOnPort(int p_iRemote, int p_iLocal, uint p_IPRemote)
        {
            return GetTcpRows().Where(r => r.State == MIB_TCP_STATE_ESTAB && r.LocalPort == p_iRemote && r.RemotePort == p_iLocal && Matches(r.LocalAddress, p_IPRemote))
                .Select(r => r.ProcessId).FirstOrDefault();
        }

        private static bool Matches(uint address, uint ip)
        {
            return address == ip || address == 0;
        }

        protected virtual IEnumerable<TcpRow> GetTcpRows()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix ? GetProcTcpRows() : GetExtendedTcpRows();
        }

        private static List<TcpRow> GetExtendedTcpRows()
        {
            var rows = new List<TcpRow>();
            int size = 0;
            StaticMethods.GetExtendedTcpTable(IntPtr.Zero, ref size, true, AF_INET, NativeMethods.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);
            IntPtr table = Marshal.AllocHGlobal(size);
            try
            {
                if (StaticMethods.GetExtendedTcpTable(table, ref size, true, AF_INET, NativeMethods.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0) != 0)
                    return rows;

                // MIB_TCPTABLE_OWNER_PID: a count, then rows of six dwords (state, local address,
                // local port, remote address, remote port, pid); ports are in network byte order.
                int count = Marshal.ReadInt32(table);
                for (int i = 0; i < count; i++)
                {
                    IntPtr row = table + 4 + i * 24;
                    rows.Add(new TcpRow
                    {
                        State = Marshal.ReadInt32(row),
                        LocalAddress = (uint)Marshal.ReadInt32(row, 4),
                        LocalPort = NetworkPort(Marshal.ReadInt32(row, 8)),
                        RemoteAddress = (uint)Marshal.ReadInt32(row, 12),
                        RemotePort = NetworkPort(Marshal.ReadInt32(row, 16)),
                        ProcessId = Marshal.ReadInt32(row, 20)
                    });
                }
            }
            finally
            {
                Marshal.FreeHGlobal(table);
            }
            return rows;
        }

        private static int NetworkPort(int value)
        {
            return ((value & 0xFF) << 8) | ((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Linux: /proc/net/tcp gives the sockets (addresses as the same dwords, ports in hex, the
        /// socket inode); the owner is the process holding "socket:[inode]" among its descriptors.
        /// </summary>
        private static List<TcpRow> GetProcTcpRows()
        {
            var rows = new List<TcpRow>();
            var inodes = new Dictionary<string, int>();
            foreach (string line in File.ReadAllLines("/proc/net/tcp").Skip(1))
            {
                string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 10)
                    continue;
                string[] local = f[1].Split(':'), remote = f[2].Split(':');
                int state = int.Parse(f[3], NumberStyles.HexNumber);
                rows.Add(new TcpRow
                {
                    // Linux states: 0A listen, 01 established.
                    State = state == 0x0A ? MIB_TCP_STATE_LISTEN : state == 0x01 ? MIB_TCP_STATE_ESTAB : 0,
                    LocalAddress = uint.Parse(local[0], NumberStyles.HexNumber),
                    LocalPort = int.Parse(local[1], NumberStyles.HexNumber),
                    RemoteAddress = uint.Parse(remote[0], NumberStyles.HexNumber),
                    RemotePort = int.Parse(remote[1], NumberStyles.HexNumber),
                    ProcessId = 0
                });
                inodes[$"socket:[{f[9]}]"] = rows.Count - 1;
            }

            foreach (string procDir in Directory.GetDirectories("/proc"))
            {
                if (!int.TryParse(Path.GetFileName(procDir), out int pid))
                    continue;
                try
                {
                    foreach (string fd in Directory.GetFiles(Path.Combine(procDir, "fd")))
                    {
                        string target = ReadLink(fd);
                        if (target != null && inodes.TryGetValue(target, out int index))
                        {
                            TcpRow row = rows[index];
                            row.ProcessId = pid;
                            rows[index] = row;
                        }
                    }
                }
                catch (Exception)
                {
                    // Another user's process: its descriptors cannot be read.
                }
            }
            return rows;
        }

        [DllImport("libc", EntryPoint = "readlink", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string ReadLink(string path)
        {
            var buffer = new byte[256];
            int length = readlink(path, buffer, buffer.Length);
            return length > 0 ? Encoding.UTF8.GetString(buffer, 0, length) : null;
        }
    }
}
