/*
 * Bridges a COM connection point to the .NET ProgressStatus event. Each added handler gets its own
 * sink helper, advised on the connection point, and removing the handler unadvises that sink. The
 * connection point is found lazily on the first add and released when the last sink is removed, so
 * a later add finds it again.
 */
namespace LoadDllLib_1_1
{
    internal sealed partial class _ILoadDllEvents_EventProvider : _ILoadDllEvents_Event, System.IDisposable
    {
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            System.Guid tmp = new System.Guid("E91B52EE-8E44-11D5-8369-8555C730F863");
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public event _ILoadDllEvents_ProgressStatusEventHandler ProgressStatus
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _ILoadDllEvents_SinkHelper eventSinkHelper = new _ILoadDllEvents_SinkHelper();
                    int cookie = 0;
                    // The cookie returned by Advise is stored on the sink so remove can pass it to
                    // Unadvise.
                    m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                    eventSinkHelper.m_dwCookie = cookie;
                    eventSinkHelper.m_ProgressStatusDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // The list is null before any add and after the last remove, so removing then
                    // does nothing.
                    if (m_aEventSinkHelpers == null) return;
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _ILoadDllEvents_SinkHelper eventSinkHelper = (_ILoadDllEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Only the first matching sink is unadvised, so a handler added twice
                        // needs two removes.
                        if (eventSinkHelper.m_ProgressStatusDelegate != null && eventSinkHelper.m_ProgressStatusDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so a count of 1 means the list is
                            // now empty.
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        public _ILoadDllEvents_EventProvider(object container)
        {
            // The cast throws InvalidCastException for an object that is not a connection point
            // container.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
            return;
        }

        public void Dispose()
        {
            Finalize();
            // Stops the garbage collector from finalizing this object again.
            System.GC.SuppressFinalize(this);
            return;
        }
    }
}
