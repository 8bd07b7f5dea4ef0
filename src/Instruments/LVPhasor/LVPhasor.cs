using System;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// The phasor application: runs the module's window and gives the rest of the program the
	/// module and the acquisition factory.
	/// </summary>
	public class LVPhasor
	{
		#region Fields

		protected static LVPhasor mApp;
		protected LVPhasorModule mModule;
		protected IFactory mAcqFactory;
		protected string mParentHandle;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Only a transparent proxy of the factory at acqServiceUri is created here.
		/// </summary>
		/// <param name="parentHandle">Handle of the parent program's window; kept.</param>
		/// <param name="reserved">The fifth start argument; not used by the module.</param>
		public LVPhasor(LVPhasorModule module, string acqServiceUri, string parentHandle, int reserved)
		{
			mModule = module;
			mAcqFactory = (IFactory)Activator.GetObject(typeof(IFactory), acqServiceUri);
			mParentHandle = parentHandle;
			mApp = this;
		}

		#endregion Constructors

		#region Properties

		public static LVPhasor GetApp()
		{
			return mApp;
		}

		/// <summary>
		/// Returns the running application when it is of the given type, else null.
		/// </summary>
		public static object GetApp(Type type)
		{
			return type.IsInstanceOfType(mApp) ? mApp : null;
		}

		public LVPhasorModule Module
		{
			get { return mModule; }
		}

		public Form MainForm
		{
			get { return mModule.ModuleForm; }
		}

		public IFactory AcqFactory
		{
			get { return mAcqFactory; }
		}

		#endregion Properties

		/// <summary>
		/// Runs the window; when it closes, the module is disposed, which stops its acquisition.
		/// </summary>
		public void run()
		{
			Application.Run(MainForm);
			mModule.Dispose();
		}
	}
}
