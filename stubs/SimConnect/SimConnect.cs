// Stand-in for the managed SimConnect client library of the FSX SDK (Microsoft.FlightSimulator.SimConnect.dll),
// which cannot be had here. Not part of the program. It keeps the real library's names and signatures for the
// members the program uses, reads SimConnect.cfg like the real client and talks a line protocol over TCP
// (one message a line, fields separated by TAB) to the stand-in simulator stubs/simulator/fsxsim.py.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Microsoft.FlightSimulator.SimConnect
{
    public class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;

        public delegate void RecvOpenEventHandler(SimConnect sender, SIMCONNECT_RECV_OPEN data);
        public delegate void RecvQuitEventHandler(SimConnect sender, SIMCONNECT_RECV_QUIT data);
        public delegate void RecvExceptionEventHandler(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data);
        public delegate void RecvEventEventHandler(SimConnect sender, SIMCONNECT_RECV_EVENT data);
        public delegate void RecvSimobjectDataEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data);

        public event RecvOpenEventHandler OnRecvOpen;
        public event RecvQuitEventHandler OnRecvQuit;
        public event RecvExceptionEventHandler OnRecvException;
        public event RecvEventEventHandler OnRecvEvent;
        public event RecvSimobjectDataEventHandler OnRecvSimobjectData;

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const int E_NOTRUNNING = unchecked((int)0xC000014B), E_CLOSED = unchecked((int)0xC00000B0);

        readonly TcpClient tcp;
        readonly StreamWriter writer;
        readonly Thread reader;
        readonly WaitHandle signal;
        readonly Queue<SIMCONNECT_RECV> queue = new Queue<SIMCONNECT_RECV>();
        readonly Dictionary<uint, Type> structs = new Dictionary<uint, Type>();
        readonly Dictionary<uint, uint> requestFlags = new Dictionary<uint, uint>();
        readonly object sendLock = new object();
        volatile bool closed, disposed;
        bool quitQueued;

        /// <summary>
        /// hWnd and UserEventWin32 are ignored here, and arrival is signalled only through
        /// hEventHandle. The real library posts UserEventWin32 to the given window when a message
        /// arrives.
        /// </summary>
        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            signal = hEventHandle;
            Dictionary<string, string> cfg = ReadConfig(ConfigIndex);
            string protocol, address, portText;
            int port;
            if (cfg == null || !cfg.TryGetValue("address", out address) || !cfg.TryGetValue("port", out portText)
                || !int.TryParse(portText.Trim(), NumberStyles.Integer, Inv, out port))
                throw NotRunning();
            bool v6 = cfg.TryGetValue("protocol", out protocol) && protocol.Trim().Equals("IPv6", StringComparison.OrdinalIgnoreCase);
            if (protocol != null && !v6 && !protocol.Trim().Equals("IPv4", StringComparison.OrdinalIgnoreCase))
                throw NotRunning();   // Pipe (the real default) is not served by the stand-in simulator
            try
            {
                tcp = new TcpClient(v6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork);
                // Not through the thread pool: a program's timers can hold all its threads.
                tcp.Connect(address.Trim(), port);
                tcp.NoDelay = true;
                NetworkStream stream = tcp.GetStream();
                writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                reader = new Thread(() => ReadLoop(new StreamReader(stream, new UTF8Encoding(false)))) { IsBackground = true, Name = "SimConnect reader" };
            }
            catch (Exception)
            {
                if (tcp != null) tcp.Close();
                throw NotRunning();
            }
            Send("HELLO", Clean(szName ?? ""));
            reader.Start();
        }

        static COMException NotRunning()
        {
            return new COMException("Error occurred in SimConnect: the simulator is not running", E_NOTRUNNING);
        }

        /// <summary>SimConnect.cfg from the program's folder, else from My Documents; the keys of [SimConnect] or [SimConnect.N].</summary>
        static Dictionary<string, string> ReadConfig(uint index)
        {
            string section = index == 0 ? "simconnect" : "simconnect." + index.ToString(Inv);
            foreach (string dir in new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.GetFolderPath(Environment.SpecialFolder.Personal) })
            {
                string path = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "SimConnect.cfg");
                if (path == null || !File.Exists(path)) continue;
                Dictionary<string, string> keys = null;
                string current = null;
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                    if (line[0] == '[' && line.EndsWith("]")) { current = line.Substring(1, line.Length - 2).Trim().ToLowerInvariant(); continue; }
                    int eq = line.IndexOf('=');
                    if (current != section || eq < 0) continue;
                    if (keys == null) keys = new Dictionary<string, string>();
                    keys[line.Substring(0, eq).Trim().ToLowerInvariant()] = line.Substring(eq + 1).Trim();
                }
                return keys;   // the first file found is the one used, as with the real client
            }
            return null;
        }

        void ReadLoop(StreamReader input)
        {
            try
            {
                string line;
                while (!disposed && (line = input.ReadLine()) != null)
                {
                    SIMCONNECT_RECV msg = Parse(line.TrimEnd('\r').Split('\t'));
                    if (msg != null) Enqueue(msg);
                }
            }
            catch (Exception) { }
            closed = true;
            if (!disposed) Enqueue(new SIMCONNECT_RECV_QUIT { dwID = 3 });
        }

        void Enqueue(SIMCONNECT_RECV msg)
        {
            lock (queue)
            {
                if (msg is SIMCONNECT_RECV_QUIT) { if (quitQueued) return; quitQueued = true; }
                // dwSize is never set and stays 0 in this stub, while the real library fills it
                // with the size of the received message.
                msg.dwVersion = 4;
                queue.Enqueue(msg);
            }
            EventWaitHandle ev = signal as EventWaitHandle;
            try { if (ev != null) ev.Set(); } catch (ObjectDisposedException) { }
        }

        static uint U(string s) { return uint.Parse(s, NumberStyles.Integer, Inv); }

        SIMCONNECT_RECV Parse(string[] f)
        {
            try
            {
                switch (f[0])
                {
                    case "OPEN": return new SIMCONNECT_RECV_OPEN { dwID = 2, szApplicationName = f.Length > 1 ? f[1] : "" };
                    case "QUIT": return new SIMCONNECT_RECV_QUIT { dwID = 3 };
                    case "EXCEPTION": return new SIMCONNECT_RECV_EXCEPTION { dwID = 1, dwException = U(f[1]), dwSendID = U(f[2]), dwIndex = U(f[3]) };
                    case "EVENT": return new SIMCONNECT_RECV_EVENT { dwID = 4, uGroupID = U(f[1]), uEventID = U(f[2]), dwData = U(f[3]) };
                    case "DATA":
                        double[] values = f.Skip(4).Select(v => double.Parse(v, NumberStyles.Float, Inv)).ToArray();
                        var data = new SIMCONNECT_RECV_SIMOBJECT_DATA
                        {
                            dwID = 8, dwRequestID = U(f[1]), dwObjectID = U(f[2]), dwDefineID = U(f[3]),
                            dwentrynumber = 1, dwoutof = 1, dwDefineCount = (uint)values.Length
                        };
                        uint flags;
                        Type type;
                        lock (structs)
                        {
                            if (requestFlags.TryGetValue(data.dwRequestID, out flags)) data.dwFlags = flags;
                            structs.TryGetValue(data.dwDefineID, out type);
                        }
                        data.dwData = type == null ? values.Cast<object>().ToArray() : new[] { Fill(type, values) };
                        return data;
                }
            }
            catch (Exception) { }
            return null;   // a line that is not understood is dropped
        }

        /// <summary>A boxed T whose double/float/int/long fields, in declaration order, get the values received.</summary>
        static object Fill(Type type, double[] values)
        {
            object boxed = Activator.CreateInstance(type);
            int i = 0;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).OrderBy(x => x.MetadataToken))
            {
                Type t = field.FieldType;
                // Only double, float, int and long fields are filled, and any other field, such as
                // a string, is skipped. The real library marshals the received bytes into the
                // whole struct layout, strings included.
                if (t != typeof(double) && t != typeof(float) && t != typeof(int) && t != typeof(long)) continue;
                if (i >= values.Length) break;
                double v = values[i++];
                field.SetValue(boxed, t == typeof(double) ? (object)v : t == typeof(float) ? (object)(float)v
                                    : t == typeof(int) ? (object)(int)v : (object)(long)v);
            }
            return boxed;
        }

        static string Clean(string s) { return s.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '); }
        static string N(Enum e) { return Convert.ToUInt32(e).ToString(Inv); }
        static string N(uint u) { return u.ToString(Inv); }

        void Send(params string[] fields)
        {
            lock (sendLock)
            {
                if (closed || disposed) throw new COMException("Error occurred in SimConnect: the connection is closed", E_CLOSED);
                try { writer.WriteLine(string.Join("\t", fields)); }
                catch (Exception) { closed = true; throw new COMException("Error occurred in SimConnect: the connection is closed", E_CLOSED); }
            }
        }

        public void ReceiveMessage()
        {
            while (true)
            {
                SIMCONNECT_RECV msg;
                lock (queue) { if (queue.Count == 0) return; msg = queue.Dequeue(); }
                if (msg is SIMCONNECT_RECV_OPEN) { var h = OnRecvOpen; if (h != null) h(this, (SIMCONNECT_RECV_OPEN)msg); }
                else if (msg is SIMCONNECT_RECV_QUIT) { var h = OnRecvQuit; if (h != null) h(this, (SIMCONNECT_RECV_QUIT)msg); }
                else if (msg is SIMCONNECT_RECV_EXCEPTION) { var h = OnRecvException; if (h != null) h(this, (SIMCONNECT_RECV_EXCEPTION)msg); }
                else if (msg is SIMCONNECT_RECV_EVENT) { var h = OnRecvEvent; if (h != null) h(this, (SIMCONNECT_RECV_EVENT)msg); }
                else if (msg is SIMCONNECT_RECV_SIMOBJECT_DATA) { var h = OnRecvSimobjectData; if (h != null) h(this, (SIMCONNECT_RECV_SIMOBJECT_DATA)msg); }
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            try { Send("BYE"); } catch (COMException) { }
            disposed = true;
            try { tcp.Close(); } catch (Exception) { }
            if (reader.IsAlive && Thread.CurrentThread != reader) reader.Join(2000);
        }

        public void MapClientEventToSimEvent(Enum EventID, string EventName)
        {
            Send("MAP", N(EventID), Clean(EventName ?? ""));
        }

        public void TransmitClientEvent(uint ObjectID, Enum EventID, uint dwData, Enum GroupID, SIMCONNECT_EVENT_FLAG Flags)
        {
            Send("TRANSMIT", N(ObjectID), N(EventID), N(dwData), N(GroupID), N((uint)Flags));
        }

        public void AddClientEventToNotificationGroup(Enum GroupID, Enum EventID, bool bMaskable)
        {
            Send("ADDGROUP", N(GroupID), N(EventID), bMaskable ? "1" : "0");
        }

        public void SetNotificationGroupPriority(Enum GroupID, uint uPriority)
        {
            Send("PRIORITY", N(GroupID), N(uPriority));
        }

        public void RemoveClientEvent(Enum GroupID, Enum EventID)
        {
            Send("REMOVE", N(GroupID), N(EventID));
        }

        public void AddToDataDefinition(Enum DefineID, string DatumName, string UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID)
        {
            Send("DEFINE", N(DefineID), N(DatumID), Clean(DatumName ?? ""), Clean(UnitsName ?? ""),
                 N((uint)DatumType), fEpsilon.ToString("R", Inv));
        }

        public void RegisterDataDefineStruct<T>(Enum dwID)
        {
            if (closed || disposed) throw new COMException("Error occurred in SimConnect: the connection is closed", E_CLOSED);
            lock (structs) structs[Convert.ToUInt32(dwID)] = typeof(T);
        }

        public void ClearDataDefinition(Enum DefineID)
        {
            Send("CLEARDEF", N(DefineID));
            lock (structs) structs.Remove(Convert.ToUInt32(DefineID));
        }

        public void RequestDataOnSimObject(Enum RequestID, Enum DefineID, uint ObjectID, SIMCONNECT_PERIOD Period,
                                           SIMCONNECT_DATA_REQUEST_FLAG Flags, uint origin, uint interval, uint limit)
        {
            lock (structs) requestFlags[Convert.ToUInt32(RequestID)] = (uint)Flags;
            Send("REQUEST", N(RequestID), N(DefineID), N(ObjectID), N((uint)Period), N((uint)Flags), N(origin), N(interval), N(limit));
        }
    }

    public class SIMCONNECT_RECV { public uint dwSize, dwVersion, dwID; }
    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV { public string szApplicationName; }
    public class SIMCONNECT_RECV_QUIT : SIMCONNECT_RECV { }
    public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV { public uint dwException, dwSendID, dwIndex; }
    public class SIMCONNECT_RECV_EVENT : SIMCONNECT_RECV { public uint uGroupID, uEventID, dwData; }
    public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV
    {
        public uint dwRequestID, dwObjectID, dwDefineID, dwFlags, dwentrynumber, dwoutof, dwDefineCount;
        public object[] dwData;
    }

    public enum SIMCONNECT_EVENT_FLAG : uint { DEFAULT = 0, FAST_REPEAT_TIMER = 1, SLOW_REPEAT_TIMER = 2, GROUPID_IS_PRIORITY = 0x10 }
    public enum SIMCONNECT_PERIOD { NEVER, ONCE, VISUAL_FRAME, SIM_FRAME, SECOND }
    public enum SIMCONNECT_DATA_REQUEST_FLAG { DEFAULT = 0, CHANGED = 1, TAGGED = 2 }
    /// <summary>
    /// Only the numeric types are listed. The real enum also has string and structure types, so a
    /// definition that uses them has no equivalent here.
    /// </summary>
    public enum SIMCONNECT_DATATYPE { INVALID, INT32, INT64, FLOAT32, FLOAT64 }
    /// <summary>
    /// Only the first eight exception codes are named here, while the real enum has many more. A
    /// higher code received from the stub simulator casts to an unnamed value.
    /// </summary>
    public enum SIMCONNECT_EXCEPTION : uint { NONE, ERROR, SIZE_MISMATCH, UNRECOGNIZED_ID, UNOPENED, VERSION_MISMATCH, TOO_MANY_GROUPS, NAME_UNRECOGNIZED }
}
