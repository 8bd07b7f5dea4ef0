using System;
using System.Collections;
using System.Diagnostics;
using RaltaLia.Acq;
using RaltaLia.Net;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.Instruments.LVPhasor;

namespace RaltaLia.LVDacEms.LVPhasorEms
{
	/// <summary>
	/// Phasor module run as its own process: connects to the acquisition service over .NET Remoting
	/// and forwards each received PhasorData frame to the module form.
	/// </summary>
	public class LVPhasorEMSModule : LVPhasorModule
	{
		private IAcqClient acqClient;
		private PhasorData curvePoints;

        [STAThread]
		static void Main(string[] args)
		{          
            System.Windows.Forms.Application.EnableVisualStyles();
            RaltaLia.Localization.LVLanguage.InitializeResourceManager();
			LVPhasorEMSModule phasorEms;
            RaltaLia.Instruments.LVPhasor.LVPhasor phasor;
			int port;
            int clientPort;
			// With arguments, args[0] is the service URI (its port is parsed out), args[1] the
			// parent window handle, args[2] the client port, args[3] the module index (0 when not
			// given) and args[4] an optional value passed on to LVPhasor.
            int moduleIndex = args.Length > 3 ? Convert.ToInt32(args[3]) : 0;
			if (args.Length >= 3)
			{
                port = LVTcpBase.ParseURIPort(args[0]);
                clientPort = int.Parse(args[2]);

                // The remote factory is reached on the port taken from args[0], so the module and
                // the LVPhasor app share one service.
                phasorEms = new LVPhasorEMSModule(new IntPtr(Convert.ToInt32(args[1])), port);
                phasorEms.ClientPort = clientPort;
                phasorEms.Initialize();

                phasor = new RaltaLia.Instruments.LVPhasor.LVPhasor(phasorEms, args[0], args[1], args.Length > 4 ? Convert.ToInt32(args[4]) : 0);
			}
			else
			{
                // Without arguments the module uses fixed ports 9170 and 9165 and no parent
                // window.
                phasorEms = new LVPhasorEMSModule(IntPtr.Zero,
                    9170);
                phasorEms.Initialize();

                phasor = new RaltaLia.Instruments.LVPhasor.LVPhasor(phasorEms,
                    "tcp://localhost:" + 9165.ToString() + 
                    "/LVDacEmsAcq.rem",
                    "",
                    0);
			}

            // PHasorModuleForm Index ime
            ((LVPhasorModuleForm)phasorEms.ModuleForm).SetModule9063Index(moduleIndex);

            // Set du module index dans phasorEMS
            phasorEms.SetModule9063Index(moduleIndex);

            // The DAI controller is picked by the same module index. In standalone mode the
            // form has no parent window to list it, so it is shown in the taskbar.
            LVEmsDaiController daiController =
                (LVEmsDaiController)phasorEms.AcqFactory.GetMultiInstanceOf(typeof(IEmsDaiController), moduleIndex);
            if (daiController.GetConnectionMode() == ModuleConnectionMode.Standalone)
            {
                phasorEms.ModuleForm.ShowInTaskbar = true;
            }

            // Threads start only after the index is set, because InitializeData reads
            // module9063Index when it creates the data provider.
            phasorEms.StartThreads();

            phasor.run();
		}

        /// <summary>
        /// Only a transparent proxy is created here. Nothing is contacted until the first call on
        /// mAcqFactory.
        /// </summary>
        public LVPhasorEMSModule(IntPtr hParent, int port) :
            base(hParent, new LVPhasorEmsSettings())
        {
            mAcqFactory = (IFactory)Activator.GetObject(
                typeof(IFactory),
                "tcp://localhost:" + port + "/LVDacEmsAcq.rem");
        }

        ~LVPhasorEMSModule()
        {
        }

        #region Public Override Methods

        /// <summary>
        /// The acquisition thread is stopped before the base dispose so that UpdateData does not
        /// run against a form being torn down. acqClient is null until StartThreads has run.
        /// </summary>
        public override void Dispose()
        {
            ((LVAcqClient)acqClient).StopThread();
            base.Dispose();
        }

        public override void OnSettingsChanged(object sender, EventArgs e)
        {
            // Nothing to do
        }

        /// <summary>
        /// All the work happens in the helper constructor, which fills phasorSerialize through the
        /// ref parameter.
        /// </summary>
        public override void GetSettings(ref LVPhasorEmsSerializable phasorSerialize)
        {
            new LVPhasorEmsHelper(ref phasorSerialize);
        }

        /// <summary>
        /// The helper constructor applies the saved values, and may do so asynchronously on the UI
        /// thread.
        /// </summary>
        public override void SetSettings(LVPhasorEmsSerializable phasorDeserialize, string daiVersion)
        {
            new LVPhasorEmsHelper(phasorDeserialize, daiVersion);
        }

        public override void StartInstrument(Type instrument)
        {
            // Nothing to do
        }

        #endregion Public Override Methods

        #region Public Methods

        public void StartThreads()
        {
            // InitializeData is the callback that creates the provider, and UpdateData receives
            // each batch of frames.
            acqClient = new LVAcqClient(new InitializeAcq(InitializeData), new UpdateData(UpdateData));
            ((LVAcqClient)acqClient).ResumeThread();
        }

        #endregion 
        
        /// <summary>
        /// Holds -1 until SetModule9063Index is called from Main.
        /// </summary>
        private int module9063Index = -1;
        public void SetModule9063Index(int index)
        {
            module9063Index = index;
        }

        #region Protected methods

        // Not needed
		protected override void InitializeAcq()
		{
        }
        
        // * Instanciate an acqDataProvider with the aqcData Type we want to receive
        // * Return it, it'll be done in a new thread
        protected IAcqDataProvider InitializeData()
        {
            // The factory is taken from the LVPhasor app, not from this module's mAcqFactory.
            LVPhasor p = (LVPhasor)LVPhasor.GetApp(typeof(LVPhasor));
              LVBasicAcqDataProvider dataProvider = null;
            IFactory acqFactory = p.AcqFactory;

            // A provider instance is created for this module index, and PhasorData reception is
            // set up on that same index.
            dataProvider = (LVBasicAcqDataProvider)acqFactory.CreateMultiInstance(typeof(LVBasicAcqDataProvider), module9063Index, null);

              dataProvider.InitDataReception(
                  typeof(PhasorData),
                  module9063Index, 1);

            return dataProvider;
        }
        
        /*
         * Remplissage des paramètres ---> Calculs ---> 
         */
        protected void UpdateData(LVAcqData[] aData)
        {
            // An empty batch leaves curvePoints at the previous frame. Only the first frame of a
            // batch is displayed.
            if (aData == null || aData.Length == 0)
                return;

            // On récupère les valeurs envoyées par le module
            curvePoints = (PhasorData)aData[0];
            // Remplissage d'un tableau avec des tableaux comportant 3 valeurs {magnitude, freq, phasor}
            ArrayList tabReal = curvePoints.GetAllChannels();
            // Display errors are only traced, so that one bad frame does not stop the acquisition
            // thread.
            try
            {
                ((LVPhasorModuleForm)ModuleForm).UpdateData(tabReal);
            }
            catch
            {
                Trace.Write("Erreur dans le refresh des données");
            }
        }
        #endregion
    }
}
