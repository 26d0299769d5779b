/*
 * Connects a COM serial-port control to .NET. ISPortAx lists the control's methods by dispatch id,
 * SPortAxClass is the creatable class that binds them, and the event provider hooks .NET handlers
 * to the control's outgoing event interface. When a handler is added, the provider finds the
 * connection point the first time. It then creates one sink helper holding only that handler,
 * advises the sink and keeps it in a list along with its cookie. The control calls the sink's
 * methods, and the sink forwards each call to its stored delegate. Removing a handler unadvises
 * its sink; when the last sink goes, or on Dispose or finalization, the connection point and the
 * list are dropped, so a later add starts over.
 */
namespace SPortLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    /// <summary>
    /// ClassInterfaceType.None gives the sink no generated class interface, so COM sees it only
    /// through the event interface it implements, which is what the connection point's Advise
    /// receives.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class _ISPortAxEvents_SinkHelper : _ISPortAxEvents
    {
        
        /// <summary>
        /// Cookie returned by Advise when this sink is connected. Remove and the finalizer pass it
        /// to Unadvise to disconnect exactly this sink. It stays 0 until Advise fills it.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// The provider's add method for one event sets one of these fields. The other fields stay
        /// null, so the sink answers only its own event.
        /// </summary>
        public _ISPortAxEvents_OnCommErrorEventHandler m_OnCommErrorDelegate;
        
        public _ISPortAxEvents_OnCommEventEventHandler m_OnCommEventDelegate;
        
        public _ISPortAxEvents_OnRxFlagEventHandler m_OnRxFlagDelegate;
        
        public _ISPortAxEvents_OnTxEmptyEventHandler m_OnTxEmptyDelegate;
        
        public _ISPortAxEvents_OnDCDEventHandler m_OnDCDDelegate;
        
        public _ISPortAxEvents_OnBreakEventHandler m_OnBreakDelegate;
        
        public _ISPortAxEvents_OnRingEventHandler m_OnRingDelegate;
        
        public _ISPortAxEvents_OnDSREventHandler m_OnDSRDelegate;
        
        public _ISPortAxEvents_OnCTSEventHandler m_OnCTSDelegate;
        
        public _ISPortAxEvents_OnRxCharEventHandler m_OnRxCharDelegate;

        /// <summary>
        /// The control calls this on every advised sink. A sink made for another event has this
        /// delegate null and returns without effect, which is why each method checks before
        /// invoking.
        /// </summary>
        public void OnCommError(int lError)
        {
            if ((m_OnCommErrorDelegate != null))
            {
                m_OnCommErrorDelegate(lError);
            }
        }
        
        public void OnCommEvent(int lEvent)
        {
            if ((m_OnCommEventDelegate != null))
            {
                m_OnCommEventDelegate(lEvent);
            }
        }
        
        /// <summary>
        /// Events with no arguments forward a bare call. The same null check keeps sinks for other
        /// events silent.
        /// </summary>
        public void OnRxFlag()
        {
            if ((m_OnRxFlagDelegate != null))
            {
                m_OnRxFlagDelegate();
            }
        }
        
        public void OnTxEmpty()
        {
            if ((m_OnTxEmptyDelegate != null))
            {
                m_OnTxEmptyDelegate();
            }
        }
        
        /// <summary>
        /// The flag from the control is passed to the handler unchanged.
        /// </summary>
        public void OnDCD(bool bDcd)
        {
            if ((m_OnDCDDelegate != null))
            {
                m_OnDCDDelegate(bDcd);
            }
        }
        
        public void OnBreak()
        {
            if ((m_OnBreakDelegate != null))
            {
                m_OnBreakDelegate();
            }
        }
        
        public void OnRing()
        {
            if ((m_OnRingDelegate != null))
            {
                m_OnRingDelegate();
            }
        }
        
        public void OnDSR(bool bDsr)
        {
            if ((m_OnDSRDelegate != null))
            {
                m_OnDSRDelegate(bDsr);
            }
        }
        
        public void OnCTS(bool bCts)
        {
            if ((m_OnCTSDelegate != null))
            {
                m_OnCTSDelegate(bCts);
            }
        }
        
        /// <summary>
        /// The count from the control is handed on as is; no reading or buffering happens here.
        /// </summary>
        public void OnRxChar(int lCount)
        {
            if ((m_OnRxCharDelegate != null))
            {
                m_OnRxCharDelegate(lCount);
            }
        }
        
        /// <summary>
        /// The assignments repeat the default values. A new sink starts with cookie 0 and no
        /// handler until the provider advises it and stores one.
        /// </summary>
        internal _ISPortAxEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnCommErrorDelegate = null;
            m_OnCommEventDelegate = null;
            m_OnRxFlagDelegate = null;
            m_OnTxEmptyDelegate = null;
            m_OnDCDDelegate = null;
            m_OnBreakDelegate = null;
            m_OnRingDelegate = null;
            m_OnDSRDelegate = null;
            m_OnCTSDelegate = null;
            m_OnRxCharDelegate = null;
        }
    }
    
    /// <summary>
    /// The GUID is the interface id the runtime queries the COM object for. FDual with
    /// FDispatchable means the interface can be called both through its vtable and through
    /// IDispatch by id; FNonExtensible means members are not added at run time.
    /// </summary>
    [ComImport()]
    [Guid("2431A5ED-B203-4B48-B541-C6EC7AA34192")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ISPortAx
    {

        
        /// <summary>
        /// Each DispId must match the id the control gives the member, since late-bound callers
        /// invoke by id. SPortAxClass repeats the same ids on its matching members.
        /// </summary>
        [DispId(1)]
        bool Open([In()] [MarshalAs(UnmanagedType.BStr)] string Port);
        
        [DispId(2)]
        bool Close();
        
        /// <summary>
        /// Buf and Count are out parameters filled by the control, alongside an int return value.
        /// </summary>
        [DispId(3)]
        int Read(out byte Buf, out int Count);
        
        /// <summary>
        /// Both parameters are marked In, so the marshaler passes them to the control and copies
        /// nothing back.
        /// </summary>
        [DispId(4)]
        int Write([In()] ref byte Buf, [In()] int Count);
        
        /// <summary>
        /// The result comes back as a BSTR and is turned into a .NET string by the marshaler.
        /// </summary>
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadStr();
        
        [DispId(6)]
        int WriteStr([In()] [MarshalAs(UnmanagedType.BStr)] string String);
        
        [DispId(7)]
        bool PurgeQueue();
        
        /// <summary>
        /// There is no PreserveSig here, so a failing HRESULT from the control surfaces as an
        /// exception, as for every member of this interface.
        /// </summary>
        [DispId(40)]
        void InitString([In()] [MarshalAs(UnmanagedType.BStr)] string String);
        
        /// <summary>
        /// iNumber is an int passed by value, and the name comes back as a BSTR.
        /// </summary>
        [DispId(42)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPortName(int iNumber);
        
        /// <summary>
        /// UnmanagedType.Struct on an object maps to a VARIANT. The result is whatever .NET type
        /// the marshaler converts that VARIANT into; for example, a SAFEARRAY of bytes becomes a
        /// byte array.
        /// </summary>
        [DispId(43)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ReadVariant([In()] int Count);
        
        /// <summary>
        /// The object is packed into a VARIANT on the way in, so the caller's .NET type decides
        /// which VARIANT type the control receives.
        /// </summary>
        [DispId(44)]
        int WriteVariant([In()] [MarshalAs(UnmanagedType.Struct)] object Data);
    }
    
    /// <summary>
    /// The control's class interface. Callers create and hold the control through it; new SPortAx()
    /// creates SPortAxClass.
    /// </summary>
    [ComImport()]
    [Guid("2431A5ED-B203-4B48-B541-C6EC7AA34192")]
    [CoClass(typeof(SPortAxClass))]
    public interface SPortAx : ISPortAx, _ISPortAxEvents_Event
    {
    }
    
    /// <summary>
    /// The creatable class for the control. Its GUID is the class id used to create the COM object.
    /// FCanCreate marks it as creatable, and ComSourceInterfaces names the event interface in a
    /// string ended by null characters.
    /// </summary>
    [ComImport()]
    [Guid("14E95046-BEC7-46D2-B9E3-74B1AD14AC65")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FLicensed)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("SPortLib._ISPortAxEvents\0\0")]
    public class SPortAxClass : ISPortAx, SPortAx, _ISPortAxEvents_Event
    {
        /// <summary>
        /// Extern members have no .NET body; the runtime routes calls to the COM object. These
        /// signatures and ids must stay identical to those in ISPortAx.
        /// </summary>
        [DispId(1)]
        public virtual extern bool Open([In()] [MarshalAs(UnmanagedType.BStr)] string Port);
        
        [DispId(2)]
        public virtual extern bool Close();
        
        [DispId(3)]
        public virtual extern int Read(out byte Buf, out int Count);
        
        [DispId(4)]
        public virtual extern int Write([In()] ref byte Buf, [In()] int Count);
        
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ReadStr();
        
        [DispId(6)]
        public virtual extern int WriteStr([In()] [MarshalAs(UnmanagedType.BStr)] string String);
        
        [DispId(7)]
        public virtual extern bool PurgeQueue();
        
        [DispId(40)]
        public virtual extern void InitString([In()] [MarshalAs(UnmanagedType.BStr)] string String);
        
        [DispId(42)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPortName(int iNumber);
        
        [DispId(43)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ReadVariant([In()] int Count);
        
        [DispId(44)]
        public virtual extern int WriteVariant([In()] [MarshalAs(UnmanagedType.Struct)] object Data);
        
        /// <summary>
        /// The events are extern as well, with no stored delegate field. The add_ and remove_
        /// methods of the event provider below carry the same names and handler types.
        /// </summary>
        public virtual extern event _ISPortAxEvents_OnCommErrorEventHandler OnCommError;
        
        public virtual extern event _ISPortAxEvents_OnCommEventEventHandler OnCommEvent;
        
        public virtual extern event _ISPortAxEvents_OnRxFlagEventHandler OnRxFlag;
        
        public virtual extern event _ISPortAxEvents_OnTxEmptyEventHandler OnTxEmpty;
        
        public virtual extern event _ISPortAxEvents_OnDCDEventHandler OnDCD;
        
        public virtual extern event _ISPortAxEvents_OnBreakEventHandler OnBreak;
        
        public virtual extern event _ISPortAxEvents_OnRingEventHandler OnRing;
        
        public virtual extern event _ISPortAxEvents_OnDSREventHandler OnDSR;
        
        public virtual extern event _ISPortAxEvents_OnCTSEventHandler OnCTS;
        
        public virtual extern event _ISPortAxEvents_OnRxCharEventHandler OnRxChar;
    }
    
    /// <summary>
    /// Keeps one sink helper per added handler in m_aEventSinkHelpers, all advised on a single
    /// connection point that is found lazily. Every add, every remove and the finalizer lock on
    /// this instance, so two of them never change these fields at once.
    /// </summary>
    internal sealed class _ISPortAxEvents_EventProvider : IDisposable
    {
        
        /// <summary>
        /// Runs only under the lock and only when m_ConnectionPoint is null, which holds before the
        /// first add and after the last remove or Dispose.
        /// </summary>
        private void Init()
        {
            // The event interface id is built from its sixteen bytes in the Guid byte-array
            // layout.
            Guid iid = new Guid(new byte[] {0xA0, 0x5E, 0xD1, 0x2F, 0xCD, 0xBB, 0x98, 0x49, 0x86, 0x79, 0x12, 0xD6, 0xA1, 0x6C, 0x25, 0xB9});
            // A failing HRESULT surfaces as an exception, leaving m_ConnectionPoint null and the
            // list unset. The calling add then fails, and a later add calls Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out m_ConnectionPoint);
            // A fresh list each time, since the old one was dropped together with the connection
            // point.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Set once by the constructor and kept for the provider's life, so Init can find the
        /// connection point again after every reset.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds every advised sink for all ten events together, in add order. It is null whenever
        /// m_ConnectionPoint is null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null until the first add, and again after the list empties or on finalization. Its null
        /// state is the signal for add to call Init.
        /// </summary>
        private UCOMIConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Each add makes its own sink, even for a handler already added. Adding the same handler
        /// twice therefore advises two sinks, and that handler is then called twice per event.
        /// </summary>
        public void add_OnCommError(_ISPortAxEvents_OnCommErrorEventHandler handler)
        {
            // Locking on this instance serializes this call with every other add and remove and
            // with the finalizer, which share the list and the connection point.
            System.Threading.Monitor.Enter(this);
            try
            {
                // On the first handler, or the first after the list emptied, find the connection
                // point and create the list.
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                // A new sink per handler ties each cookie to one delegate, so remove can unadvise
                // one handler without touching the others.
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                // Advise writes the cookie straight into the sink's field. If Advise throws, the
                // sink is not listed and no state changes.
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // The delegate is stored after Advise, so a call arriving in between finds it null
                // and is dropped by the sink's check.
                sinkHelper.m_OnCommErrorDelegate = handler;
                // Listing the sink is what lets remove and the finalizer find its cookie later.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                // Released in finally, so an exception from Init or Advise does not leave the lock
                // held.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Example: after adding A then B, the list is [sA, sB]. Removing A finds it at index 0 and
        /// keeps the connection point because count was 2. Removing B then sees count 1 and clears
        /// both fields.
        /// </summary>
        public void remove_OnCommError(_ISPortAxEvents_OnCommErrorEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // The count is taken before removal. A value of 1 therefore means the list has just
                // become empty. With no list (before the first add, or after the last remove) it is
                // 0 and nothing is removed.
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    // Delegate equality compares target and method, so a new delegate made from
                    // the same method on the same object still matches. Sinks for other events
                    // have this field null and are passed over.
                    if (((sinkHelper.m_OnCommErrorDelegate != null) 
                                && sinkHelper.m_OnCommErrorDelegate.Equals(handler)))
                    {
                        // The sink leaves the list before Unadvise. If Unadvise throws, the list
                        // no longer holds the sink and the clearing below is skipped.
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // count covers sinks for every event, not just this one. With a CTS sink
                        // and an error sink listed, removing the error handler sees count 2 and
                        // keeps the connection point for the CTS sink.
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // Stops at the first match, so a handler added twice needs two removes.
                        // The break also stops the loop from indexing a list that RemoveAt has
                        // shortened or that was just set to null.
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same flow as the error handler, storing the delegate in m_OnCommEventDelegate. The
        /// control's int argument reaches the handler through the sink's OnCommEvent.
        /// </summary>
        public void add_OnCommEvent(_ISPortAxEvents_OnCommEventEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnCommEventDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Looks only at m_OnCommEventDelegate, so a handler registered for a different event is
        /// not removed here, even if it points at the same method.
        /// </summary>
        public void remove_OnCommEvent(_ISPortAxEvents_OnCommEventEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnCommEventDelegate != null) 
                                && sinkHelper.m_OnCommEventDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Hooks a handler for the argument-free OnRxFlag call; the sink's other fields stay null.
        /// </summary>
        public void add_OnRxFlag(_ISPortAxEvents_OnRxFlagEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnRxFlagDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removing a handler that was never added walks the list without a match, and calling this
        /// before any add finds count 0; neither changes anything.
        /// </summary>
        public void remove_OnRxFlag(_ISPortAxEvents_OnRxFlagEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnRxFlagDelegate != null) 
                                && sinkHelper.m_OnRxFlagDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same lazy Init and one-sink-per-handler flow, for OnTxEmpty.
        /// </summary>
        public void add_OnTxEmpty(_ISPortAxEvents_OnTxEmptyEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnTxEmptyDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Shares the list with all other events, so removing the last TxEmpty handler leaves the
        /// connection point alive while any other handler remains.
        /// </summary>
        public void remove_OnTxEmpty(_ISPortAxEvents_OnTxEmptyEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnTxEmptyDelegate != null) 
                                && sinkHelper.m_OnTxEmptyDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The DCD handler receives the bool the control passes to the sink.
        /// </summary>
        public void add_OnDCD(_ISPortAxEvents_OnDCDEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnDCDDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Example: with DCD handlers X, Y, X added in that order, the list holds three sinks. One
        /// remove of X drops the sink at index 0 and leaves Y and the second X advised.
        /// </summary>
        public void remove_OnDCD(_ISPortAxEvents_OnDCDEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnDCDDelegate != null) 
                                && sinkHelper.m_OnDCDDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Break handlers take no arguments; otherwise this matches the other add methods.
        /// </summary>
        public void add_OnBreak(_ISPortAxEvents_OnBreakEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnBreakDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The index advances only on a miss, and the loop exits on the first hit, so RemoveAt
        /// never shifts an element the loop still needs.
        /// </summary>
        public void remove_OnBreak(_ISPortAxEvents_OnBreakEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnBreakDelegate != null) 
                                && sinkHelper.m_OnBreakDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Registers a ring handler on a sink of its own.
        /// </summary>
        public void add_OnRing(_ISPortAxEvents_OnRingEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnRingDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Clearing both fields when the last sink goes means the next add, for any event, runs
        /// Init and asks the container for the connection point again.
        /// </summary>
        public void remove_OnRing(_ISPortAxEvents_OnRingEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnRingDelegate != null) 
                                && sinkHelper.m_OnRingDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a DSR handler; the sink passes the bool from the control through unchanged.
        /// </summary>
        public void add_OnDSR(_ISPortAxEvents_OnDSREventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnDSRDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same search as the other remove methods, matching on m_OnDSRDelegate only.
        /// </summary>
        public void remove_OnDSR(_ISPortAxEvents_OnDSREventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnDSRDelegate != null) 
                                && sinkHelper.m_OnDSRDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a CTS handler on its own advised sink.
        /// </summary>
        public void add_OnCTS(_ISPortAxEvents_OnCTSEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnCTSDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Unadvise uses the cookie that Advise stored in this same sink, so only the matching
        /// connection is ended.
        /// </summary>
        public void remove_OnCTS(_ISPortAxEvents_OnCTSEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnCTSDelegate != null) 
                                && sinkHelper.m_OnCTSDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a handler for OnRxChar, which hands the control's int count on to it.
        /// </summary>
        public void add_OnRxChar(_ISPortAxEvents_OnRxCharEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _ISPortAxEvents_SinkHelper sinkHelper = new _ISPortAxEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnRxCharDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Like the other remove methods, this drops the connection point only when the shared list
        /// goes from one sink to none.
        /// </summary>
        public void remove_OnRxChar(_ISPortAxEvents_OnRxCharEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int i = 0;
                while ((i < count))
                {
                    _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    if (((sinkHelper.m_OnRxCharDelegate != null) 
                                && sinkHelper.m_OnRxCharDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count <= 1))
                        {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    i = (i + 1);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only stores the container; no connection point is looked up until the first handler is
        /// added.
        /// </summary>
        public _ISPortAxEvents_EventProvider(object connectionPointContainer)
        {
            // For a COM object the cast queries for the connection point container interface and
            // throws InvalidCastException if the object does not provide it.
            m_ConnectionPointContainer = ((UCOMIConnectionPointContainer)(connectionPointContainer));
        }

        /// <summary>
        /// Called by Dispose, or by the garbage collector when Dispose was not. Every sink still in
        /// the list is unadvised, and the connection point and the list are dropped together, as
        /// remove does when the list empties.
        /// </summary>
        ~_ISPortAxEvents_EventProvider()
        {
            // Takes the same lock as add and remove, so it cannot run between their steps.
            System.Threading.Monitor.Enter(this);
            try
            {
                // Init and remove set and clear the connection point and the list together, so a
                // non-null connection point means the list exists. A second run, after Dispose,
                // finds it null and does nothing.
                if ((m_ConnectionPoint != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    while ((i < count))
                    {
                        _ISPortAxEvents_SinkHelper sinkHelper = ((_ISPortAxEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Every sink, whatever its event, is unadvised by its cookie. The list is
                        // left intact during the loop and dropped afterwards.
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        i = (i + 1);
                    }
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Runs the finalizer body now, then stops the garbage collector from running it again.
        /// </summary>
        public void Dispose()
        {
            // Invoking the MethodInfo for object.Finalize on this instance dispatches to the
            // override, which is the destructor above, so the unadvise logic lives in one place.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            // Takes this object off the finalization queue, since the cleanup has already run.
            System.GC.SuppressFinalize(this);
        }
    }
}
