// A plain stand-in of the SPortAx serial-port control, not the control itself. This machine has no
// COM and no such control, so the example and the tests hold this class as SPortAx instead. Its port
// is a loopback line, as a loopback plug on a serial port: what is written waits to be read back.
// It also does the runtime's part for events: it creates the event provider that
// _ISPortAxEvents_Event names and is the connection point that the provider advises its sinks on.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using SPortLib;

#pragma warning disable 618 // UCOMIConnectionPoint and its container are what the provider casts to.
    public sealed class SPortAxStandIn : SPortAx, UCOMIConnectionPointContainer, UCOMIConnectionPoint, IDisposable
    {
        private readonly object m_provider;

        private readonly Dictionary<int, _ISPortAxEvents> m_sinks = new Dictionary<int, _ISPortAxEvents>();

        private readonly List<byte> m_line = new List<byte>();

        private int m_lastCookie;

        private bool m_open;

        public SPortAxStandIn()
        {
            ComEventInterfaceAttribute events = typeof(_ISPortAxEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
            m_provider = Activator.CreateInstance(events.EventProvider, this);
        }

        /// <summary>
        /// The settings string last given to InitString.
        /// </summary>
        public string Settings { get; private set; }

        public bool Open(string Port)
        {
            if (string.IsNullOrEmpty(Port) || m_open)
            {
                return false;
            }
            m_open = true;
            return true;
        }

        public bool Close()
        {
            if (!m_open)
            {
                return false;
            }
            m_open = false;
            m_line.Clear();
            return true;
        }

        public int Read(out byte Buf, out int Count)
        {
            Count = Math.Min(1, m_line.Count);
            Buf = Count == 1 ? Take(1)[0] : (byte)0;
            return Count;
        }

        public unsafe int Write(ref byte Buf, int Count)
        {
            byte[] data = new byte[Count];
            fixed (byte* first = &Buf)
            {
                Marshal.Copy((IntPtr)first, data, 0, Count);
            }
            return Send(data);
        }

        public string ReadStr()
        {
            return Encoding.UTF8.GetString(Take(m_line.Count));
        }

        public int WriteStr(string String)
        {
            return Send(Encoding.UTF8.GetBytes(String));
        }

        public bool PurgeQueue()
        {
            m_line.Clear();
            return true;
        }

        public void InitString(string String)
        {
            Settings = String;
        }

        public string GetPortName(int iNumber)
        {
            return "COM" + iNumber;
        }

        public object ReadVariant(int Count)
        {
            return Take(Math.Min(Count, m_line.Count));
        }

        public int WriteVariant(object Data)
        {
            return Send((byte[])Data);
        }

        private byte[] Take(int count)
        {
            byte[] data = m_line.GetRange(0, count).ToArray();
            m_line.RemoveRange(0, count);
            return data;
        }

        /// <summary>
        /// Puts the bytes on the line, then raises OnTxEmpty and OnRxChar on every advised sink, as
        /// the control does once the bytes have gone out and come back in.
        /// </summary>
        private int Send(byte[] data)
        {
            if (!m_open)
            {
                return 0;
            }
            m_line.AddRange(data);
            _ISPortAxEvents[] sinks = m_sinks.Values.ToArray();
            foreach (_ISPortAxEvents sink in sinks)
            {
                sink.OnTxEmpty();
            }
            foreach (_ISPortAxEvents sink in sinks)
            {
                sink.OnRxChar(m_line.Count);
            }
            return data.Length;
        }

        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
        {
            if (riid != typeof(_ISPortAxEvents).GUID)
            {
                throw new COMException("No connection point for " + riid, unchecked((int)0x80040200)); // CONNECT_E_NOCONNECTION
            }
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++m_lastCookie;
            m_sinks.Add(pdwCookie, (_ISPortAxEvents)pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            m_sinks.Remove(dwCookie);
        }

        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
        {
            throw new NotImplementedException();
        }

        public void EnumConnections(out UCOMIEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Releasing the control disposes its event provider, as the runtime does when a COM object
        /// is released.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)m_provider).Dispose();
        }

        private void Hook(string method, Delegate handler)
        {
            m_provider.GetType().GetMethod(method).Invoke(m_provider, new object[] { handler });
        }

        public event _ISPortAxEvents_OnCommErrorEventHandler OnCommError
        {
            add { Hook("add_OnCommError", value); }
            remove { Hook("remove_OnCommError", value); }
        }

        public event _ISPortAxEvents_OnCommEventEventHandler OnCommEvent
        {
            add { Hook("add_OnCommEvent", value); }
            remove { Hook("remove_OnCommEvent", value); }
        }

        public event _ISPortAxEvents_OnRxFlagEventHandler OnRxFlag
        {
            add { Hook("add_OnRxFlag", value); }
            remove { Hook("remove_OnRxFlag", value); }
        }

        public event _ISPortAxEvents_OnTxEmptyEventHandler OnTxEmpty
        {
            add { Hook("add_OnTxEmpty", value); }
            remove { Hook("remove_OnTxEmpty", value); }
        }

        public event _ISPortAxEvents_OnDCDEventHandler OnDCD
        {
            add { Hook("add_OnDCD", value); }
            remove { Hook("remove_OnDCD", value); }
        }

        public event _ISPortAxEvents_OnBreakEventHandler OnBreak
        {
            add { Hook("add_OnBreak", value); }
            remove { Hook("remove_OnBreak", value); }
        }

        public event _ISPortAxEvents_OnRingEventHandler OnRing
        {
            add { Hook("add_OnRing", value); }
            remove { Hook("remove_OnRing", value); }
        }

        public event _ISPortAxEvents_OnDSREventHandler OnDSR
        {
            add { Hook("add_OnDSR", value); }
            remove { Hook("remove_OnDSR", value); }
        }

        public event _ISPortAxEvents_OnCTSEventHandler OnCTS
        {
            add { Hook("add_OnCTS", value); }
            remove { Hook("remove_OnCTS", value); }
        }

        public event _ISPortAxEvents_OnRxCharEventHandler OnRxChar
        {
            add { Hook("add_OnRxChar", value); }
            remove { Hook("remove_OnRxChar", value); }
        }
    }
#pragma warning restore 618
}
