// Stand-in for the maker's acquisition libraries (RaltaLia.AcqInterfaces, RaltaLia.Acq): the remote
// factory interface, acquired data, the data provider a device fills and the client thread that
// hands its batches to the instrument.
using System;
using System.Collections;
using System.Threading;

namespace RaltaLia.AcqInterfaces
{
    public interface IFactory
    {
        object GetMultiInstanceOf(Type type);
        object GetMultiInstanceOf(Type type, int index);
        object CreateMultiInstance(Type type, int index, object[] args);
    }

    public interface IAcqClient
    {
    }

    public interface IAcqDataProvider
    {
        /// <summary>The readings queued since the last call; waits a little for one.</summary>
        Acq.LVAcqData[] GetData();
    }
}

namespace RaltaLia.Acq
{
    using RaltaLia.AcqInterfaces;
    using RaltaLia.LVDacEms;

    public delegate IAcqDataProvider InitializeAcq();
    public delegate void UpdateData(LVAcqData[] data);

    /// <summary>One reading: raw bytes of a data type.</summary>
    [Serializable]
    public abstract class LVAcqData : ICloneable
    {
        protected byte[] mData;

        protected LVAcqData(LVAcqDataType type, int nbBytes)
        {
            mData = new byte[nbBytes];
        }

        internal byte[] Data
        {
            get { return mData; }
        }

        public abstract object Clone();
    }

    /// <summary>Queues the readings a device makes, of the type the client asked for.</summary>
    public class LVBasicAcqDataProvider : MarshalByRefObject, IAcqDataProvider
    {
        private readonly Queue queue = new Queue();
        private Type dataType;
        private int count;

        public void InitDataReception(Type type, int count)
        {
            dataType = type;
            this.count = count;
        }

        /// <summary>Makes one reading of the asked type from raw bytes.</summary>
        internal void Add(byte[] bytes)
        {
            if (dataType == null)
                return;
            LVAcqData data = (LVAcqData)Activator.CreateInstance(dataType, true);
            Array.Copy(bytes, data.Data, Math.Min(bytes.Length, data.Data.Length));
            lock (queue)
            {
                queue.Enqueue(data);
                Monitor.PulseAll(queue);
            }
        }

        public LVAcqData[] GetData()
        {
            lock (queue)
            {
                if (queue.Count == 0)
                    Monitor.Wait(queue, 100);
                int n = Math.Min(queue.Count, Math.Max(count, 1));
                LVAcqData[] batch = new LVAcqData[n];
                for (int i = 0; i < n; i++)
                    batch[i] = (LVAcqData)queue.Dequeue();
                return batch;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>Background thread: builds the provider once, then hands each batch on.</summary>
    public class LVAcqClient : IAcqClient
    {
        private readonly InitializeAcq initialize;
        private readonly UpdateData update;
        private readonly Thread thread;
        private volatile bool running = true;

        public LVAcqClient(InitializeAcq initialize, UpdateData update)
        {
            this.initialize = initialize;
            this.update = update;
            thread = new Thread(Run) { IsBackground = true, Name = "LVAcqClient" };
        }

        public bool IsAlive
        {
            get { return thread.IsAlive; }
        }

        public void ResumeThread()
        {
            thread.Start();
        }

        public void StopThread()
        {
            running = false;
            if (thread.IsAlive && thread != Thread.CurrentThread)
                thread.Join(2000);
        }

        private void Run()
        {
            IAcqDataProvider provider = initialize();
            while (running)
            {
                LVAcqData[] batch = provider.GetData();
                if (running)
                    update(batch);
            }
        }
    }
}
