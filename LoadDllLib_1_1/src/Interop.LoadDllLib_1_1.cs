/*
 * Managed bindings for a COM component: ILoadDll declares its operations, ILoadDll_1_1 adds the
 * Comport, Filename and IrDADevice properties, and LoadDllClass is the creatable COM class whose
 * extern members the runtime routes to the registered object. Progress flows back through the
 * dispatch-only _ILoadDllEvents source interface, whose single ProgressStatus callback the sink
 * helper forwards unchanged to a delegate of the matching handler type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace LoadDllLib_1_1
{
	/// <summary>
	/// Hidden from type libraries and given no class interface, so COM sees this sink only through
	/// _ILoadDllEvents.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _ILoadDllEvents_SinkHelper : _ILoadDllEvents
	{
		/// <summary>
		/// When this is null, incoming callbacks are dropped.
		/// </summary>
		public _ILoadDllEvents_ProgressStatusEventHandler m_ProgressStatusDelegate;

		/// <summary>
		/// Set to zero by the constructor; only code outside this class changes it.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Arguments arrive in the order declared on _ILoadDllEvents.ProgressStatus and pass
		/// through in that same order.
		/// </summary>
		public void ProgressStatus(short comport, short percentage, short status, string statusMessage)
		{
			// A callback with no subscriber returns quietly instead of throwing
			// NullReferenceException.
			if (m_ProgressStatusDelegate != null)
			{
				m_ProgressStatusDelegate(comport, percentage, status, statusMessage);
				return;
			}
		}

		/// <summary>
		/// Internal, so only this assembly creates sinks; each starts with no delegate and a zero
		/// cookie.
		/// </summary>
		internal _ILoadDllEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_ProgressStatusDelegate = null;
		}
	}
	/// <summary>
	/// Dual, non-extensible interface; DispIds 4 to 11 match those in ILoadDll_1_1 and
	/// LoadDllClass, so late-bound calls reach the same operation through any of them.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
	[Guid("E91B52EC-8E44-11D5-8369-8555C730F863")]
	public interface ILoadDll
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void StartLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void StopLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void ShowSoftwareVersion();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void EraseApplication();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		void EraseOS();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		void SetTime();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		short IsProtocolRunning();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
		void StartAnalyzeFile();
	}
	/// <summary>
	/// The runtime lays out a COM vtable from an interface's own members in declaration order, so
	/// every inherited method is repeated here after the three properties; reordering or dropping
	/// any member shifts the slots.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
	[Guid("E91B62EC-8E44-11D5-8369-8555C730F863")]
	public interface ILoadDll_1_1 : ILoadDll
	{
		[DispId(1)]
		short Comport
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[param: In]
			set;
		}

		/// <summary>
		/// Marshaled as a BSTR in both directions.
		/// </summary>
		[DispId(2)]
		string Filename
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Marshaled as the enum's underlying int.
		/// </summary>
		[DispId(3)]
		enumIRDADev IrDADevice
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void StartLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void StopLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void ShowSoftwareVersion();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void EraseApplication();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		void EraseOS();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		void SetTime();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		short IsProtocolRunning();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
		void StartAnalyzeFile();
	}
	/// <summary>
	/// The Guid is the class ID that a new LoadDllClass() activates; the double-null-terminated
	/// string names _ILoadDllEvents as the event source.
	/// </summary>
	[ComImport]
	[ComSourceInterfaces("LoadDllLib_1_1._ILoadDllEvents\0\0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	[Guid("E91B52ED-8E44-11D5-8369-8555C730F863")]
	[ClassInterface(ClassInterfaceType.None)]
	public class LoadDllClass : ILoadDll, LoadDll, _ILoadDllEvents_Event, ILoadDll_1_1
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		public extern virtual void StartLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		public extern virtual void StopLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public extern virtual void ShowSoftwareVersion();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		public extern virtual void EraseApplication();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		public extern virtual void EraseOS();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		public extern virtual void SetTime();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public extern virtual short IsProtocolRunning();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
		public extern virtual void StartAnalyzeFile();
		/// <summary>
		/// Explicit implementations, so these properties are reachable only through an ILoadDll_1_1
		/// reference.
		/// </summary>
		extern short ILoadDll_1_1.Comport
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern string ILoadDll_1_1.Filename
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		extern enumIRDADev ILoadDll_1_1.IrDADevice
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		/// <summary>
		/// These serve calls made through ILoadDll_1_1's own vtable slots, separate from the public
		/// ILoadDll methods above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.StartLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.StopLoad();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.ShowSoftwareVersion();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.EraseApplication();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.EraseOS();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.SetTime();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern short ILoadDll_1_1.IsProtocolRunning();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ILoadDll_1_1.StartAnalyzeFile();
		/// <summary>
		/// The accessors have no managed body; handlers of this delegate type receive each
		/// ProgressStatus callback.
		/// </summary>
		public virtual extern event _ILoadDllEvents_ProgressStatusEventHandler ProgressStatus;
	}
	/// <summary>
	/// Pure IDispatch: callbacks arrive by DispId through Invoke, so parameter position matters,
	/// not parameter names.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("E91B52EE-8E44-11D5-8369-8555C730F863")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _ILoadDllEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void ProgressStatus(
			short Comport, 
			short Percentage, 
			short Status, 
			[MarshalAs(UnmanagedType.BStr)] string bstrStatusMsg);
	}
	/// <summary>
	/// Values run from 0 for NoneIrda upward by one; inserting or reordering members changes the
	/// numbers the component receives.
	/// </summary>
	public enum enumIRDADev
	{
		NoneIrda,
		ParallaxIrda,
		TekramIrda,
		ActiSys220LIrda,
		IRU1300Cradle,
		FixedBdCradle
	}
	/// <summary>
	/// Not exported to COM; its signature mirrors _ILoadDllEvents.ProgressStatus so the sink can
	/// forward arguments directly.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ILoadDllEvents_ProgressStatusEventHandler(
		short Comport, 
		short Percentage, 
		short Status, 
		[MarshalAs(UnmanagedType.BStr)] string bstrStatusMsg);
}
