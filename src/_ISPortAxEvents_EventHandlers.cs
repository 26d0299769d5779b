/*
 * Holds delegate types for the events, one for each dispatch method. Each takes that method's
 * parameters and returns void, so a handler receives the values the COM object passes.
 */
namespace SPortLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComVisible(false) keeps each delegate out of what COM sees, so they serve managed
    /// subscribers only.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnBreakEventHandler();

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnCTSEventHandler([In] bool bCts);

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnCommErrorEventHandler([In] int lError);

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnCommEventEventHandler([In] int lEvent);

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnDCDEventHandler([In] bool bDcd);

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnDSREventHandler([In] bool bDsr);

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnRingEventHandler();

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnRxCharEventHandler([In] int lCount);

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnRxFlagEventHandler();

    [ComVisible(false)]
    public delegate void _ISPortAxEvents_OnTxEmptyEventHandler();
}
