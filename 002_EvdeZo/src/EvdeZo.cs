/*
 * Wraps an ActiveX control through COM interop. BelsaViaClass forwards each call by dispatch ID to
 * the control and returns its integer result unchanged, and _DBelsaVia declares the same seventeen
 * calls for IDispatch binding. On the event side, the empty source interface is linked to
 * _DBelsaViaEvents_EventProvider. The provider wraps the control's IConnectionPointContainer,
 * looks up a connection point in Init, keeps sink helpers in a list and unadvises them by cookie
 * in Cleanup. Cleanup runs from Dispose or else from the finalizer.
 */
namespace EvdeZo {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Sink object handed to the connection point; it is hidden from type library browsers and
    /// exposes no class interface, so COM sees only _DBelsaViaEvents.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _DBelsaViaEvents_SinkHelper : _DBelsaViaEvents {
        /// <summary>
        /// Holds the cookie the connection point returns on advise; Cleanup passes it back to
        /// Unadvise for each helper in the provider's list. It starts at zero.
        /// </summary>
        public int m_dwCookie;

        internal _DBelsaViaEvents_SinkHelper() {
            this.m_dwCookie = 0;
        }
    }

    internal sealed partial class _DBelsaViaEvents_EventProvider : _DBelsaViaEvents_Event, IDisposable {
        /// <summary>
        /// Set from the runtime callable wrapper in the constructor and read only by Init to find
        /// the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Created by Init; Cleanup walks it to unadvise each helper, so a helper is unadvised only
        /// if it was added here.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Stays null until Init assigns it; Cleanup treats null as nothing to unadvise or release.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        private void Init() {
            IConnectionPoint ppCP = null;
            // Interface ID of the source interface to look up; FindConnectionPoint takes it by
            // reference.
            Guid riid = new Guid(new byte[] { 0xec, 0x9e, 0x18, 0x7c, 0x99, 0x37, 0x28, 0x44, 0xb6, 0x55, 0xf9, 0x1e, 0x67, 0x2e, 0x52, 0xa1 });
            // A failing HRESULT from FindConnectionPoint surfaces as an exception, leaving both
            // the connection point and the sink list unset.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
            this.m_ConnectionPoint = ppCP;
            // The list is created after the lookup, so a provider whose lookup threw has neither
            // field set and Cleanup does nothing.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Only stores the container and does not call Init; the cast throws InvalidCastException
        /// if the object does not implement IConnectionPointContainer.
        /// </summary>
        public _DBelsaViaEvents_EventProvider(object RCWObject) {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) RCWObject;
        }

        public void Dispose() {
            this.Cleanup();
            // Without this the finalizer would run Cleanup again later, unadvising the same
            // cookies and releasing the connection point a second time.
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class _DBelsaViaEvents_EventProvider {
        /// <summary>
        /// Fallback for a provider that was never disposed; it runs on the finalizer thread.
        /// </summary>
        ~_DBelsaViaEvents_EventProvider() {
            this.Cleanup();
        }

        /// <summary>
        /// Unadvises every sink helper by its cookie and releases the connection point, if Init
        /// found one.
        /// </summary>
        private void Cleanup() {
            // Locking on the provider serializes Cleanup with any other code that locks on the
            // same instance.
            lock (this) {
                if (this.m_ConnectionPoint != null) {
                    foreach (_DBelsaViaEvents_SinkHelper helper in this.m_aEventSinkHelpers) {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // Drops the wrapper's reference to the connection point; the field keeps its
                    // value afterwards.
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
            }
        }
    }

    /// <summary>
    /// The control's event dispinterface. The control raises no events, so it has no members.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), Guid("7C189EEC-3799-4428-B655-F91E672E52A1"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DBelsaViaEvents {
    }

    /// <summary>
    /// The .NET event interface tied to its provider, which advises the connection point.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden), ComEventInterface(typeof(_DBelsaViaEvents), typeof(_DBelsaViaEvents_EventProvider))]
    public interface _DBelsaViaEvents_Event {
    }

    /// <summary>
    /// The coclass interface: new BelsaVia() creates a BelsaViaClass.
    /// </summary>
    [ComImport, Guid("116981D7-064F-428F-91D2-99DB564C60A4"), CoClass(typeof(BelsaViaClass))]
    public interface BelsaVia : _DBelsaVia, _DBelsaViaEvents_Event {
    }

    /// <summary>
    /// ComSourceInterfaces takes null-separated type names ending in a double null, here naming the
    /// single source interface _DBelsaViaEvents. Because the class is ComImport, its members have
    /// no managed bodies and calls go to the COM object created for this CLSID.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("D8AF68A4-309B-4654-B632-9AC72C70EB4F"), ClassInterface(ClassInterfaceType.None), ComImport, ComSourceInterfaces("EvdeZo._DBelsaViaEvents\0\0")]
    public class BelsaViaClass : _DBelsaVia, BelsaVia, _DBelsaViaEvents_Event {
        /// <summary>
        /// Each member is implemented by the runtime. PreserveSig hands back the control's int as
        /// the return value, so callers must check it themselves. The DispId here must match the
        /// one on _DBelsaVia.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern int Connection([MarshalAs(UnmanagedType.BStr)] string sIP, int iPort, int iScale, int iModel);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern int Init();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern int DeInit();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern int DisconnectAll();
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int SendMSG();
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int RecvMSG();
        [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int DeleteMSG(int msgN);
        /// <summary>
        /// sData is passed by reference as a BSTR, so the control can write received text back into
        /// the caller's string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        public virtual extern int RecvMSGData([MarshalAs(UnmanagedType.BStr)] ref string sData);
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int AddMessage([MarshalAs(UnmanagedType.BStr)] string data);
        [DispId(10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int SendPLU();
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int RecvPLU();
        /// <summary>
        /// Like RecvMSGData, the control can replace data with its own text through the
        /// by-reference BSTR.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int RecvPLUData([MarshalAs(UnmanagedType.BStr)] ref string data);
        [DispId(13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int AddPLU([MarshalAs(UnmanagedType.BStr)] string data);
        [DispId(14), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetState();
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int DeletePLU(int deptno, int pluno);
        /// <summary>
        /// Takes an address string in sIP and lets the control write a status text into data by
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(16)]
        public virtual extern int GetTransStatus([MarshalAs(UnmanagedType.BStr)] string sIP, [MarshalAs(UnmanagedType.BStr)] ref string data);
        [DispId(17), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int DeletePluAll();
    }

    /// <summary>
    /// Dispatch-only interface sharing its GUID with BelsaVia. Calls bind through IDispatch by
    /// DispId, so renumbering a member here or on BelsaViaClass changes which control method runs.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("116981D7-064F-428F-91D2-99DB564C60A4"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DBelsaVia {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        int Connection([MarshalAs(UnmanagedType.BStr)] string sIP, int iPort, int iScale, int iModel);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int Init();
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DeInit();
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DisconnectAll();
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SendMSG();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        int RecvMSG();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        int DeleteMSG(int msgN);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        int RecvMSGData([MarshalAs(UnmanagedType.BStr)] ref string sData);
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int AddMessage([MarshalAs(UnmanagedType.BStr)] string data);
        [DispId(10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SendPLU();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)]
        int RecvPLU();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        int RecvPLUData([MarshalAs(UnmanagedType.BStr)] ref string data);
        [DispId(13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int AddPLU([MarshalAs(UnmanagedType.BStr)] string data);
        [DispId(14), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetState();
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DeletePLU(int deptno, int pluno);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(16)]
        int GetTransStatus([MarshalAs(UnmanagedType.BStr)] string sIP, [MarshalAs(UnmanagedType.BStr)] ref string data);
        [DispId(17), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DeletePluAll();
    }
}
