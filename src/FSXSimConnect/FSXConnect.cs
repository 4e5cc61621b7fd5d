using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FlightSimulator.SimConnect;
using SC = Microsoft.FlightSimulator.SimConnect;

namespace FSXSimConnect
{
    /// <summary>
    /// The program's link to the simulator through managed SimConnect. Setting Connected opens or
    /// closes it; while it is wanted and the simulator is not there, it tries again every few
    /// seconds. Messages are received on a thread of their own and raised on the owner's thread.
    /// </summary>
    public class FSXConnect
    {
        /// <summary>SimConnect takes its ids as enums; any number stands for itself.</summary>
        private enum Id : uint { CaptureGroup = 1 }
        /// <summary>Definition and request ids of L: variables start here, above the monitored ones.</summary>
        private const uint LVarBase = 0x10000;
        private struct Value { public double v; }

        private string AppName;
        private Control Owner;
        private SimConnect Sim;
        private AutoResetEvent MessageReady = new AutoResetEvent(false);
        private System.Windows.Forms.Timer Retry = new System.Windows.Forms.Timer();
        private bool Wanted;
        private Dictionary<string, uint> EventIds = new Dictionary<string, uint>(StringComparer.InvariantCultureIgnoreCase);
        private uint NextEventId = 1;
        private List<uint> Monitored = new List<uint>();

        public event EventHandler SimStateChanged;
        public event EventHandler<SimEventEventArgs> SimEvent;
        public event EventHandler<VarChangedEventArgs> VarChanged;
        public event EventHandler<VarChangedEventArgs> LVarValue;

        public FSXConnect(string appName, Control owner)
        {
            AppName = appName;
            Owner = owner;
            Retry.Interval = 3000;
            Retry.Tick += (s, e) => Open();
        }

        public bool Connected
        {
            get { return Sim != null; }
            set
            {
                Wanted = value;
                if (value && Sim == null)
                    Open();
                else if (!value)
                {
                    Retry.Stop();
                    if (Sim != null) Close();
                }
            }
        }

        public void SendEvent(string eventName, uint data, SIMCONNECT_PRIORITY priority)
        {
            Call(() => Sim.TransmitClientEvent(SimConnect.SIMCONNECT_OBJECT_ID_USER, (Id)MapEvent(eventName), data,
                (Id)(uint)priority, SC.SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY));
        }

        /// <summary>
        /// Asks for the named event wherever it comes from; SimEvent then carries the id returned.
        /// Ids are given anew after a reconnect.
        /// </summary>
        public int CaptureEvent(string eventName)
        {
            uint id = 0;
            Call(() =>
            {
                id = MapEvent(eventName);
                Sim.AddClientEventToNotificationGroup(Id.CaptureGroup, (Id)id, false);
                Sim.SetNotificationGroupPriority(Id.CaptureGroup, (uint)SIMCONNECT_GROUP_PRIORITY.HIGHEST);
            });
            return (int)id;
        }

        public void ReleaseEvent(int id)
        {
            Call(() => Sim.RemoveClientEvent(Id.CaptureGroup, (Id)(uint)id));
        }

        /// <summary>
        /// Watches the simulation variables ("NAME" or "NAME:index") in place of the ones watched
        /// before; VarChanged carries each value with the variable's key as Index. Values come
        /// every interval + 1 periods, when they change.
        /// </summary>
        public void StartVarMonitor(Dictionary<int, string> vars, SIMCONNECT_PERIOD period, int interval)
        {
            Call(() =>
            {
                foreach (uint d in Monitored)
                {
                    Sim.RequestDataOnSimObject((Id)d, (Id)d, SimConnect.SIMCONNECT_OBJECT_ID_USER, SC.SIMCONNECT_PERIOD.NEVER, SIMCONNECT_DATA_REQUEST_FLAG.DEFAULT, 0, 0, 0);
                    Sim.ClearDataDefinition((Id)d);
                }
                Monitored.Clear();
                foreach (var v in vars)
                {
                    uint d = (uint)v.Key + 1;
                    string name = v.Value.Split(':')[0];
                    var known = FSXcontrols.FSXVariable.FSXVars.FirstOrDefault(fv => string.Compare(fv.Name, name, true) == 0);
                    Define(d, v.Value, known != null ? known.Units : "number");
                    Sim.RequestDataOnSimObject((Id)d, (Id)d, SimConnect.SIMCONNECT_OBJECT_ID_USER, (SC.SIMCONNECT_PERIOD)period, SIMCONNECT_DATA_REQUEST_FLAG.CHANGED, 0, (uint)interval, 0);
                    Monitored.Add(d);
                }
            });
        }

        /// <summary>Asks once for a gauge's L: variable; LVarValue carries it with the given index.</summary>
        public void RequestLVar(int index, string lvarName)
        {
            Call(() =>
            {
                uint d = LVarBase + (uint)index;
                Sim.ClearDataDefinition((Id)d);
                Define(d, "L:" + lvarName, "number");
                Sim.RequestDataOnSimObject((Id)d, (Id)d, SimConnect.SIMCONNECT_OBJECT_ID_USER, SC.SIMCONNECT_PERIOD.ONCE, SIMCONNECT_DATA_REQUEST_FLAG.DEFAULT, 0, 0, 0);
            });
        }

        private void Define(uint d, string datum, string units)
        {
            Sim.AddToDataDefinition((Id)d, datum, units, SIMCONNECT_DATATYPE.FLOAT64, 0, 0);
            Sim.RegisterDataDefineStruct<Value>((Id)d);
        }

        private uint MapEvent(string eventName)
        {
            uint id;
            if (!EventIds.TryGetValue(eventName, out id))
            {
                id = NextEventId++;
                Sim.MapClientEventToSimEvent((Id)id, eventName);
                EventIds[eventName] = id;
            }
            return id;
        }

        /// <summary>Runs a request while the link is open; a link that broke meanwhile is logged.</summary>
        private void Call(System.Action request)
        {
            if (Sim == null)
                return;
            try
            {
                request();
            }
            catch (COMException e) { FSXcontrols.Utils.Ex2Log(e); }
        }

        private void Open()
        {
            SimConnect sim;
            try
            {
                sim = new SimConnect(AppName, IntPtr.Zero, 0, MessageReady, 0);
            }
            catch (COMException)
            {
                // The simulator is not running yet.
                if (Wanted) Retry.Start();
                return;
            }
            Retry.Stop();
            EventIds.Clear();
            Monitored.Clear();
            sim.OnRecvQuit += (s, data) => Raise(Dropped);
            sim.OnRecvException += (s, data) => FSXcontrols.Utils.Ex2Log(new Exception("SimConnect exception " + (SIMCONNECT_EXCEPTION)data.dwException + " for request " + data.dwSendID));
            sim.OnRecvEvent += (s, data) => Raise(() => { if (SimEvent != null) SimEvent(this, new SimEventEventArgs((int)data.uEventID, (int)data.dwData)); });
            sim.OnRecvSimobjectData += (s, data) =>
            {
                // An answer that comes while its definition is being made again has no struct.
                if (!(data.dwData[0] is Value)) return;
                double v = ((Value)data.dwData[0]).v;
                if (data.dwRequestID >= LVarBase)
                    Raise(() => { if (LVarValue != null) LVarValue(this, new VarChangedEventArgs((int)(data.dwRequestID - LVarBase), v)); });
                else
                    Raise(() => { if (VarChanged != null) VarChanged(this, new VarChangedEventArgs((int)data.dwRequestID - 1, v)); });
            };
            Sim = sim;
            Thread receiver = new Thread(() => Receive(sim));
            receiver.IsBackground = true;
            receiver.Start();
            if (SimStateChanged != null) SimStateChanged(this, EventArgs.Empty);
        }

        private void Receive(SimConnect sim)
        {
            while (MessageReady.WaitOne() && Sim == sim)
                sim.ReceiveMessage();
        }

        private void Raise(System.Action a)
        {
            if (Owner.IsHandleCreated && !Owner.IsDisposed)
                Owner.BeginInvoke(a);
        }

        /// <summary>The simulator quit or the link broke: close it, and try again while it is wanted.</summary>
        private void Dropped()
        {
            if (Sim == null)
                return;
            Close();
            if (Wanted) Retry.Start();
        }

        private void Close()
        {
            SimConnect sim = Sim;
            Sim = null;
            MessageReady.Set();
            sim.Dispose();
            if (SimStateChanged != null) SimStateChanged(this, EventArgs.Empty);
        }
    }
}
