/*
 * Hosts a COM ActiveX control, identified by the CLSID in the class attribute, as a Windows Forms
 * control so managed code can place it on a form and call it. Each public method checks that the
 * control's dispatch interface has been obtained and passes its arguments through unchanged,
 * returning the control's integer result without interpreting it. AxHost drives the setup order:
 * AttachInterfaces stores the interface from GetOcx, CreateSink advises an event multicaster on
 * the control's event interface, and DetachSink later withdraws that advice. Until ocx is set,
 * every forwarding method throws InvalidActiveXStateException, so callers must wait until the
 * underlying control has been created.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AxEvdeZo
{
    [AxHost.Clsid("{d8af68a4-309b-4654-b632-9ac72c70eb4f}")]
    [DesignTimeVisible(true)]
    public class AxBelsaVia : AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces succeeds, and it stays null if the cast there fails, because
        /// that exception is swallowed.
        /// </summary>
        private EvdeZo._DBelsaVia ocx;
        /// <summary>
        /// Created in CreateSink with a back-reference to this wrapper, and passed as the sink
        /// object when the connection point is advised.
        /// </summary>
        private AxBelsaViaEventMulticaster eventMulticaster;
        /// <summary>
        /// Returned by the connection point advise in CreateSink, and null when that advise failed;
        /// DetachSink uses it to disconnect.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// The CLSID is passed without braces but matches the Clsid attribute; AxHost uses it to
        /// create the COM object when the control is created.
        /// </summary>
        public AxBelsaVia() : base("d8af68a4-309b-4654-b632-9ac72c70eb4f")
        {
        }

        public virtual int Connection(string sIP, int iPort, int iScale, int iModel)
        {
            // Each forwarding method makes this same check, so a call made before the control
            // exists, or after a failed attach, raises an AxHost state error naming the method
            // instead of a NullReferenceException.
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Connection", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Host, port and the two integers go to the control as given; the wrapper does no
            // validation, and the meaning of the returned code is left to the control.
            return this.ocx.Connection(sIP, iPort, iScale, iModel);
        }

        public virtual int Init()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Init", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Init();
        }

        public virtual int DeInit()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeInit", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DeInit();
        }

        public virtual int DisconnectAll()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisconnectAll", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DisconnectAll();
        }

        public virtual int SendMSG()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SendMSG", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SendMSG();
        }

        public virtual int RecvMSG()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RecvMSG", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.RecvMSG();
        }

        public virtual int DeleteMSG(int msgN)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeleteMSG", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DeleteMSG(msgN);
        }

        /// <summary>
        /// sData is passed by reference, so the control can replace the caller's string; the value
        /// the caller sees afterwards is whatever the control wrote.
        /// </summary>
        public virtual int RecvMSGData(ref string sData)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RecvMSGData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.RecvMSGData(ref sData);
        }

        public virtual int AddMessage(string data)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("AddMessage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.AddMessage(data);
        }

        public virtual int SendPLU()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SendPLU", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SendPLU();
        }

        public virtual int RecvPLU()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RecvPLU", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.RecvPLU();
        }

        /// <summary>
        /// Same by-reference pattern as RecvMSGData: data is filled in by the control, and the int
        /// return is a separate status.
        /// </summary>
        public virtual int RecvPLUData(ref string data)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RecvPLUData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.RecvPLUData(ref data);
        }

        public virtual int AddPLU(string data)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("AddPLU", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.AddPLU(data);
        }

        public virtual int GetState()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetState", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetState();
        }

        public virtual int DeletePLU(int deptno, int pluno)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeletePLU", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DeletePLU(deptno, pluno);
        }

        /// <summary>
        /// The address selects what to query, and the status text comes back through data by
        /// reference.
        /// </summary>
        public virtual int GetTransStatus(string sIP, ref string data)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTransStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetTransStatus(sIP, ref data);
        }

        public virtual int DeletePluAll()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DeletePluAll", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DeletePluAll();
        }

        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxBelsaViaEventMulticaster(this);
                // Hooks the multicaster to the control's _DBelsaViaEvents connection point. Any
                // failure is swallowed: the control still answers calls but raises no events, and
                // cookie stays null.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(EvdeZo._DBelsaViaEvents));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When CreateSink failed, cookie is null and Disconnect throws; the empty catch absorbs
        /// that, so detaching never raises an error to AxHost.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                this.cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A failed GetOcx or cast is swallowed here, so the failure only shows up later when a
        /// forwarding method throws because ocx is still null.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                this.ocx = (EvdeZo._DBelsaVia)this.GetOcx();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// ClassInterfaceType.None exposes only _DBelsaViaEvents to COM, which is the interface the
    /// connection point is advised with.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxBelsaViaEventMulticaster : EvdeZo._DBelsaViaEvents
    {
        private AxBelsaVia parent;

        /// <summary>
        /// Only CreateSink constructs this, passing the wrapper that owns the connection point.
        /// </summary>
        public AxBelsaViaEventMulticaster(AxBelsaVia parent)
        {
            this.parent = parent;
        }
    }
}
