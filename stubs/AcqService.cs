// STAND-IN: the acquisition service, another program that runs the DAI and its hardware, is not
// rebuilt. This console program publishes a factory of stand-in DAI controllers and data providers
// (LVEmsDaiController.cs, LVBasicAcqDataProvider.cs) for the module to reach. Standing in for the
// parent program too, it saves a running module's settings to an XML file and restores them.
//   AcqService serve VALUES_FILE Standalone|Integrated PORT...
//   AcqService save MODULE_URI FILE
//   AcqService restore MODULE_URI FILE DAI_VERSION
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Xml.Serialization;
using RaltaLia.AcqInterfaces;
using RaltaLia.Instruments.LVPhasor;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.LVDacEms.Acq
{
    /// <summary>
    /// Stand-in factory of the acquisition service: one DAI controller and one data provider per
    /// module index, made when first asked for.
    /// </summary>
    public class LVAcqFactory : MarshalByRefObject, IFactory
    {
        protected Hashtable mInstances = new Hashtable();
        protected string mValuesFile;
        protected ModuleConnectionMode mConnectionMode;

        public LVAcqFactory(string valuesFile, ModuleConnectionMode connectionMode)
        {
            mValuesFile = valuesFile;
            mConnectionMode = connectionMode;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public object GetMultiInstanceOf(Type type, int index)
        {
            bool controller = type.IsAssignableFrom(typeof(LVEmsDaiController));
            string key = (controller ? "controller " : "provider ") + index;
            lock (mInstances)
            {
                if (mInstances[key] == null)
                {
                    mInstances[key] = controller
                        ? (object)new LVEmsDaiController(index, mConnectionMode)
                        : new LVBasicAcqDataProvider(mValuesFile);
                }
                return mInstances[key];
            }
        }

        public object CreateMultiInstance(Type type, int index, object[] args)
        {
            return GetMultiInstanceOf(type, index);
        }
    }

    /// <summary>
    /// The stand-in service program.
    /// </summary>
    public class AcqService
    {
        static void Main(string[] args)
        {
            if (args[0] != "serve")
            {
                ChannelServices.RegisterChannel(new TcpClientChannel(), false);
                LVPhasorModule module = (LVPhasorModule)Activator.GetObject(typeof(LVPhasorModule), args[1]);
                XmlSerializer serializer = new XmlSerializer(typeof(LVPhasorEmsSerializable));
                LVPhasorEmsSerializable settings = new LVPhasorEmsSerializable();
                if (args[0] == "save")
                {
                    module.GetSettings(ref settings);
                    using (StreamWriter writer = new StreamWriter(args[2]))
                        serializer.Serialize(writer, settings);
                }
                else
                {
                    using (StreamReader reader = new StreamReader(args[2]))
                        module.SetSettings((LVPhasorEmsSerializable)serializer.Deserialize(reader), args[3]);
                }
                return;
            }
            int[] ports = new int[args.Length - 3];
            for (int i = 0; i < ports.Length; i++)
                ports[i] = int.Parse(args[i + 3]);
            Serve(args[1], (ModuleConnectionMode)Enum.Parse(typeof(ModuleConnectionMode), args[2]), ports);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Publishes the factory at tcp://localhost:PORT/LVDacEmsAcq.rem on each port.
        /// </summary>
        public static void Serve(string valuesFile, ModuleConnectionMode connectionMode, params int[] ports)
        {
            foreach (int port in ports)
            {
                Hashtable properties = new Hashtable();
                properties["name"] = "tcp " + port;
                properties["port"] = port;
                properties["machineName"] = "localhost";
                ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
                Console.WriteLine("Acquisition service at tcp://localhost:" + port + "/LVDacEmsAcq.rem");
            }
            RemotingServices.Marshal(new LVAcqFactory(valuesFile, connectionMode), "LVDacEmsAcq.rem");
        }
    }
}
