// Stand-in for the BelsaVia ActiveX control and the label scales it drives, which this machine
// does not have: each scale, known by its IP, holds a PLU memory and a message memory, kept in
// this object's memory with no network. Results: 0 done, -1 refused; Send and Recv return how
// many records moved.
using System;
using System.Collections.Generic;

namespace Stubs
{
    public class BelsaViaControl : EvdeZo._DBelsaVia
    {
        private class Scale
        {
            public int Port;
            public int Number;
            public int Model;
            public List<string> Plus = new List<string>();
            public List<string> Messages = new List<string>();
        }

        private bool open;
        private readonly Dictionary<string, Scale> scales = new Dictionary<string, Scale>();
        private readonly List<string> connected = new List<string>();
        private readonly List<string> pluQueue = new List<string>();
        private readonly List<string> msgQueue = new List<string>();
        private readonly Queue<string> pluReceived = new Queue<string>();
        private readonly Queue<string> msgReceived = new Queue<string>();

        public int Init()
        {
            this.open = true;
            return 0;
        }

        public int DeInit()
        {
            if (!this.open) return -1;
            this.open = false;
            this.connected.Clear();
            this.pluQueue.Clear();
            this.msgQueue.Clear();
            this.pluReceived.Clear();
            this.msgReceived.Clear();
            return 0;
        }

        public int Connection(string sIP, int iPort, int iScale, int iModel)
        {
            if (!this.open) return -1;
            Scale scale;
            if (!this.scales.TryGetValue(sIP, out scale))
            {
                scale = new Scale();
                this.scales[sIP] = scale;
            }
            scale.Port = iPort;
            scale.Number = iScale;
            scale.Model = iModel;
            if (!this.connected.Contains(sIP)) this.connected.Add(sIP);
            return 0;
        }

        public int DisconnectAll()
        {
            if (!this.open) return -1;
            this.connected.Clear();
            return 0;
        }

        public int GetState()
        {
            return this.open ? this.connected.Count : -1;
        }

        public int AddPLU(string data) { return this.Add(this.pluQueue, data); }
        public int AddMessage(string data) { return this.Add(this.msgQueue, data); }
        public int SendPLU() { return this.Send(this.pluQueue, s => s.Plus, 2); }
        public int SendMSG() { return this.Send(this.msgQueue, s => s.Messages, 1); }
        public int RecvPLU() { return this.Recv(this.pluReceived, s => s.Plus); }
        public int RecvMSG() { return this.Recv(this.msgReceived, s => s.Messages); }
        public int RecvPLUData(ref string data) { return this.Next(this.pluReceived, ref data); }
        public int RecvMSGData(ref string sData) { return this.Next(this.msgReceived, ref sData); }
        public int DeletePLU(int deptno, int pluno) { return this.Delete(s => s.Plus, deptno + "," + pluno, 2); }
        public int DeleteMSG(int msgN) { return this.Delete(s => s.Messages, msgN.ToString(), 1); }

        public int DeletePluAll()
        {
            if (!this.open) return -1;
            foreach (string ip in this.connected) this.scales[ip].Plus.Clear();
            return 0;
        }

        public int GetTransStatus(string sIP, ref string data)
        {
            if (!this.open || !this.connected.Contains(sIP)) return -1;
            Scale scale = this.scales[sIP];
            data = "PLU " + scale.Plus.Count + " MSG " + scale.Messages.Count;
            return 0;
        }

        /// <summary>
        /// The numbers a record is known by: its first keyFields comma-separated fields.
        /// </summary>
        private static string Key(string record, int keyFields)
        {
            string[] fields = record.Split(',');
            return string.Join(",", fields, 0, Math.Min(keyFields, fields.Length)).Replace(" ", "");
        }

        private int Add(List<string> queue, string data)
        {
            if (!this.open) return -1;
            queue.Add(data);
            return queue.Count;
        }

        private int Send(List<string> queue, Func<Scale, List<string>> memory, int keyFields)
        {
            if (!this.open || this.connected.Count == 0) return -1;
            foreach (string ip in this.connected)
            {
                List<string> held = memory(this.scales[ip]);
                foreach (string record in queue)
                {
                    int at = held.FindIndex(r => Key(r, keyFields) == Key(record, keyFields));
                    if (at < 0) held.Add(record); else held[at] = record;
                }
            }
            int sent = queue.Count;
            queue.Clear();
            return sent;
        }

        private int Recv(Queue<string> received, Func<Scale, List<string>> memory)
        {
            if (!this.open) return -1;
            received.Clear();
            foreach (string ip in this.connected)
            {
                foreach (string record in memory(this.scales[ip])) received.Enqueue(record);
            }
            return received.Count;
        }

        private int Next(Queue<string> received, ref string data)
        {
            if (!this.open || received.Count == 0) return -1;
            data = received.Dequeue();
            return 0;
        }

        private int Delete(Func<Scale, List<string>> memory, string key, int keyFields)
        {
            if (!this.open) return -1;
            int removed = 0;
            foreach (string ip in this.connected)
            {
                removed += memory(this.scales[ip]).RemoveAll(r => Key(r, keyFields) == key);
            }
            return removed > 0 ? 0 : -1;
        }
    }
}
