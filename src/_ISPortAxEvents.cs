/*
 * Declares the dispatch interface through which a COM object calls out with ten notifications, and
 * a managed interface that presents the same notifications as .NET events. The COM object invokes
 * the first interface's methods by DispId, so each attribute value, not declaration order, decides
 * which method a call reaches. ComEventInterface ties the second interface to the first and to its
 * event provider.
 */
namespace SPortLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This interface is IDispatch-only, so calls arrive through Invoke with a DispId. The GUID and
    /// the DispIds must stay as they are for the COM object's calls to land on these methods.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("2FD15EA0-BBCD-4998-8679-12D6A16C25B9"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ISPortAxEvents
    {
        /// <summary>
        /// InternalCall with PreserveSig means the runtime supplies these bodies, not managed code.
        /// The DispIds run from 1 to 10, and none is repeated.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        void OnDCD([In] bool bDcd);

        [DispId(8), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnRxFlag();
        [DispId(10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnCommError([In] int lError);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnCTS([In] bool bCts);
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnDSR([In] bool bDsr);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        void OnRing();
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnCommEvent([In] int lEvent);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        void OnBreak();
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnRxChar([In] int lCount);
        [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTxEmpty();
    }

    /// <summary>
    /// The managed face of _ISPortAxEvents: one event for each of its methods. A caller's += and -=
    /// reach the event provider named here.
    /// </summary>
    [ComEventInterface(typeof(_ISPortAxEvents), typeof(_ISPortAxEvents_EventProvider)), ComVisible(false)]
    public interface _ISPortAxEvents_Event
    {
        /// <summary>
        /// Each event's delegate has the same parameters as the dispatch method of the same name.
        /// </summary>
        event _ISPortAxEvents_OnCommErrorEventHandler OnCommError;
        event _ISPortAxEvents_OnCommEventEventHandler OnCommEvent;
        event _ISPortAxEvents_OnRxFlagEventHandler OnRxFlag;
        event _ISPortAxEvents_OnTxEmptyEventHandler OnTxEmpty;
        event _ISPortAxEvents_OnDCDEventHandler OnDCD;
        event _ISPortAxEvents_OnBreakEventHandler OnBreak;
        event _ISPortAxEvents_OnRingEventHandler OnRing;
        event _ISPortAxEvents_OnDSREventHandler OnDSR;
        event _ISPortAxEvents_OnCTSEventHandler OnCTS;
        event _ISPortAxEvents_OnRxCharEventHandler OnRxChar;
    }
}
