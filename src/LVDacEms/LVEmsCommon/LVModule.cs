using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// Base of the instrument modules: the settings, the window and the acquisition factory of a
    /// module, which its parent program reaches over .NET Remoting on the client port.
    /// </summary>
    public abstract class LVModule : MarshalByRefObject, IDisposable
    {
        #region Fields

        protected IFactory mAcqFactory;
        protected LVCommonSettings mSettings;
        protected Form mModuleForm;
        protected int mClientPort;
        protected TcpChannel mChannel;

        #endregion Fields

        #region Constructors

        protected LVModule(LVCommonSettings settings)
        {
            mSettings = settings;
        }

        #endregion Constructors

        #region Properties

        public IFactory AcqFactory
        {
            get { return mAcqFactory; }
        }

        public LVCommonSettings Settings
        {
            get { return mSettings; }
        }

        public Form ModuleForm
        {
            get { return mModuleForm; }
        }

        /// <summary>
        /// TCP port on which the module is reached; 0 lets the system pick one.
        /// </summary>
        public int ClientPort
        {
            get { return mClientPort; }
            set { mClientPort = value; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Opens the client port and publishes the module there as LVModule.rem, for its parent
        /// program; then initializes the acquisition.
        /// </summary>
        public void Initialize()
        {
            Hashtable properties = new Hashtable();
            properties["name"] = "LVModule";
            properties["port"] = mClientPort;
            mChannel = new TcpChannel(properties, null, null);
            ChannelServices.RegisterChannel(mChannel, false);
            RemotingServices.Marshal(this, "LVModule.rem");
            InitializeAcq();
        }

        /// <summary>
        /// Takes the module down from the client port and closes it.
        /// </summary>
        public virtual void Dispose()
        {
            RemotingServices.Disconnect(this);
            ChannelServices.UnregisterChannel(mChannel);
        }

        /// <summary>
        /// The module lives as long as the program: its lease never ends.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public abstract void OnSettingsChanged(object sender, EventArgs e);

        public abstract void StartInstrument(Type instrument);

        #endregion Public Methods

        #region Protected Methods

        protected abstract void InitializeAcq();

        #endregion Protected Methods
    }
}
