using System.Runtime.InteropServices;
namespace LoadDllLib_1_1
{
	/// <summary>The coclass interface of the native loader: its methods and its ProgressStatus event.</summary>
	[ComImport]
	[Guid("E91B62EC-8E44-11D5-8369-8555C730F863")]
	[CoClass(typeof(LoadDllClass))]
	public interface LoadDll : ILoadDll_1_1, _ILoadDllEvents_Event
	{
	}

	/// <summary>The event side of _ILoadDllEvents, served by _ILoadDllEvents_EventProvider.</summary>
	[ComVisible(false)]
	[ComEventInterface(typeof(_ILoadDllEvents), typeof(_ILoadDllEvents_EventProvider))]
	public interface _ILoadDllEvents_Event
	{
		event _ILoadDllEvents_ProgressStatusEventHandler ProgressStatus;
	}

	internal sealed partial class _ILoadDllEvents_EventProvider
	{
		/// <summary>Disconnects every sink still advised and releases the connection point.</summary>
		public void Finalize()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null) return;
				foreach (_ILoadDllEvents_SinkHelper eventSinkHelper in m_aEventSinkHelpers)
					m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
				Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}
}
