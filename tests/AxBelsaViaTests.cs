/*
 * Each test builds its own AxBelsaVia wrapper and hands it an in-memory BelsaViaControl through
 * ActiveXHosting, so no state carries over between tests. Calls go through the wrapper to that
 * control, and the tests check the control's return codes: 0 for done, -1 for refused, and a count
 * where records move.
 */
using System.Windows.Forms;
using AxEvdeZo;
using Stubs;
using Xunit;

namespace Tests
{
    public class AxBelsaViaTests
    {
        /// <summary>
        /// Attach must come before any call, because a bare wrapper throws, as the next test
        /// expects. Asserting that Init returns 0 opens the control, so the calls that follow are
        /// not refused with -1.
        /// </summary>
        private static AxBelsaVia Hosted()
        {
            AxBelsaVia ax = new AxBelsaVia();
            ActiveXHosting.Attach(ax, new BelsaViaControl());
            Assert.Equal(0, ax.Init());
            return ax;
        }

        [Fact]
        public void CallBeforeTheControlExistsThrows()
        {
            // No control was attached, so the wrapper throws before anything reaches
            // BelsaViaControl.
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => new AxBelsaVia().Init());
        }

        [Fact]
        public void ConnectsScalesAndDisconnectsThem()
        {
            AxBelsaVia ax = Hosted();
            Assert.Equal(0, ax.Connection("127.0.0.1", 5001, 1, 0));
            Assert.Equal(0, ax.Connection("127.0.0.2", 5001, 2, 0));
            // GetState counts distinct connected IPs, so two IPs give 2.
            Assert.Equal(2, ax.GetState());
            Assert.Equal(0, ax.DisconnectAll());
            // DisconnectAll empties the connected list, but the control stays open, so the count
            // is 0 rather than -1.
            Assert.Equal(0, ax.GetState());
            Assert.Equal(0, ax.DeInit());
        }

        [Fact]
        public void SendsReceivesAndDeletesPlus()
        {
            AxBelsaVia ax = Hosted();
            ax.Connection("127.0.0.1", 5001, 1, 0);
            ax.AddPLU("1,101,Red apples,2.99");
            // AddPLU returns the pending queue's length, so the second add gives 2.
            Assert.Equal(2, ax.AddPLU("2,101,Pears,3.49"));
            // SendPLU returns the number of queued records and empties the queue.
            Assert.Equal(2, ax.SendPLU());
            // RecvPLU rebuilds the received queue from every connected scale's PLU memory, in the
            // order the memory holds the records.
            Assert.Equal(2, ax.RecvPLU());
            string data = null;
            Assert.Equal(0, ax.RecvPLUData(ref data));
            Assert.Equal("1,101,Red apples,2.99", data);
            Assert.Equal(0, ax.RecvPLUData(ref data));
            Assert.Equal("2,101,Pears,3.49", data);
            // The queue is empty, so the call returns -1 and data keeps its last value.
            Assert.Equal(-1, ax.RecvPLUData(ref data));
            // A PLU's key is its first two fields, so DeletePLU(101, 2) looks for "101,2" and
            // matches neither "1,101" nor "2,101". DeletePLU(2, 101) removes Pears.
            Assert.Equal(-1, ax.DeletePLU(101, 2));
            Assert.Equal(0, ax.DeletePLU(2, 101));
            Assert.Equal(1, ax.RecvPLU());
            ax.RecvPLUData(ref data);
            Assert.Equal("1,101,Red apples,2.99", data);
            // DeletePluAll returns 0 even when nothing is left to clear.
            Assert.Equal(0, ax.DeletePluAll());
            Assert.Equal(0, ax.RecvPLU());
        }

        [Fact]
        public void SendsReceivesAndDeletesMessages()
        {
            AxBelsaVia ax = Hosted();
            ax.Connection("127.0.0.1", 5001, 1, 0);
            ax.AddMessage("1,Fresh today");
            Assert.Equal(2, ax.AddMessage("2,Keep cool"));
            Assert.Equal(2, ax.SendMSG());
            Assert.Equal(2, ax.RecvMSG());
            string data = null;
            Assert.Equal(0, ax.RecvMSGData(ref data));
            Assert.Equal("1,Fresh today", data);
            Assert.Equal(0, ax.RecvMSGData(ref data));
            Assert.Equal("2,Keep cool", data);
            Assert.Equal(-1, ax.RecvMSGData(ref data));
            // A message's key is its first field, so the first call removes "1,Fresh today" and
            // the second finds nothing and gives -1.
            Assert.Equal(0, ax.DeleteMSG(1));
            Assert.Equal(-1, ax.DeleteMSG(1));
            Assert.Equal(1, ax.RecvMSG());
        }

        [Fact]
        public void ReportsTransferStatusOfTheScaleAtTheIp()
        {
            AxBelsaVia ax = Hosted();
            ax.Connection("127.0.0.1", 5001, 1, 0);
            ax.Connection("127.0.0.2", 5001, 2, 0);
            ax.AddPLU("1,101,Red apples,2.99");
            // The PLU goes to both connected scales.
            ax.SendPLU();
            ax.DisconnectAll();
            ax.Connection("127.0.0.2", 5001, 2, 0);
            ax.AddMessage("1,Fresh today");
            ax.SendMSG();
            string data = null;
            Assert.Equal(0, ax.GetTransStatus("127.0.0.2", ref data));
            Assert.Equal("PLU 1 MSG 1", data);
            Assert.Equal(-1, ax.GetTransStatus("127.0.0.1", ref data));
        }

        [Fact]
        public void ControlAnswersAfterTheSinkIsDetached()
        {
            AxBelsaVia ax = Hosted();
            // Detach runs only DetachSink and leaves the control attached, so the calls below
            // still reach it.
            ActiveXHosting.Detach(ax);
            Assert.Equal(0, ax.Connection("127.0.0.1", 5001, 1, 0));
            Assert.Equal(1, ax.GetState());
        }
    }
}
