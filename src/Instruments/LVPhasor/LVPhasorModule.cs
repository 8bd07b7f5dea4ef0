using System;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// Phasor instrument module: its settings, colours and window. The parent program saves and
	/// restores them through GetSettings and SetSettings.
	/// </summary>
	public abstract class LVPhasorModule : LVModule
	{
		#region Fields

		/// <summary>
		/// Handle of the parent program's window; under Mono no window is re-parented to it.
		/// </summary>
		protected IntPtr mParentHandle;
		protected LVPhasorColorModuleSettings mColorSettings = new LVPhasorColorModuleSettings();

		#endregion Fields

		#region Constructors

		public LVPhasorModule(IntPtr hParent, LVPhasorSettings settings)
			: base(settings)
		{
			mParentHandle = hParent;
			mModuleForm = new LVPhasorModuleForm(this);
		}

		#endregion Constructors

		public LVPhasorColorModuleSettings ColorSettings
		{
			get { return mColorSettings; }
		}

		#region Public Methods

		public abstract void GetSettings(ref LVPhasorEmsSerializable phasorSerialize);

		public abstract void SetSettings(LVPhasorEmsSerializable phasorDeserialize, string daiVersion);

		#endregion Public Methods
	}
}
