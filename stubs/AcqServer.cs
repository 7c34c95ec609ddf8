// Stand-in for the acquisition server and the LV8540 device it commands: a remoting factory
// published on a free localhost port, serving one device that records what it is told, prints
// each call, and answers each Refresh with one reading.
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;

namespace RaltaLia.Acq
{
    public class AcqServer : MarshalByRefObject, IFactory
    {
        private readonly ArrayList providers = new ArrayList();

        public AcqServer()
        {
            Device = new LV8540Device(this);
        }

        public LV8540Device Device { get; }

        /// <summary>Publishes a new server on a free localhost port; returns the port.</summary>
        public static int Publish(out AcqServer server)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            IDictionary props = new Hashtable();
            props["port"] = port;
            props["name"] = "tcp" + port;
            props["bindTo"] = "127.0.0.1";
            BinaryServerFormatterSinkProvider sink = new BinaryServerFormatterSinkProvider();
            sink.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), sink), false);

            server = new AcqServer();
            RemotingServices.Marshal(server, "LVDacEmsAcq.rem");
            return port;
        }

        public object GetMultiInstanceOf(Type type)
        {
            return GetMultiInstanceOf(type, 0);
        }

        public object GetMultiInstanceOf(Type type, int index)
        {
            return type == typeof(IEmsDaiController) ? Device : null;
        }

        public object CreateMultiInstance(Type type, int index, object[] args)
        {
            LVBasicAcqDataProvider provider = new LVBasicAcqDataProvider();
            lock (providers)
                providers.Add(provider);
            return provider;
        }

        internal void Send(byte[] reading)
        {
            lock (providers)
                foreach (LVBasicAcqDataProvider p in providers)
                    p.Add(reading);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>The LV8540 four-quadrant dynamometer / power supply.</summary>
    public class LV8540Device : MarshalByRefObject, IEmsDaiController
    {
        private readonly AcqServer server;

        internal LV8540Device(AcqServer server)
        {
            this.server = server;
        }

        /// <summary>Every call received, as printed.</summary>
        public ArrayList Log { get; } = ArrayList.Synchronized(new ArrayList());
        public Function Function { get; private set; }
        public Power Status { get; private set; }
        public float Speed { get; private set; }
        public float Torque { get; private set; }

        private void Record(string call)
        {
            Log.Add(call);
            Console.WriteLine("device: " + call);
        }

        public void Start8540() { Record("Start8540"); }
        public void Close8540() { Record("Close8540"); }
        public void Set8540Function(Function function) { Function = function; Record("Set8540Function " + function); }
        public void Set8540StartStop(Power status) { Status = status; Record("Set8540StartStop " + status); }
        public void Set8540Speed(float speed) { Speed = speed; Record("Set8540Speed " + speed); }
        public void Set8540Torque(float torque) { Torque = torque; Record("Set8540Torque " + torque); }

        /// <summary>Queues one reading: speed and torque, the setpoints while started, else zeros.</summary>
        public void Refresh8540()
        {
            Record("Refresh8540");
            bool started = Status == Power.Start;
            byte[] reading = new byte[8];
            BitConverter.GetBytes(started ? Speed : 0f).CopyTo(reading, 0);
            BitConverter.GetBytes(started ? Torque : 0f).CopyTo(reading, 4);
            server.Send(reading);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
