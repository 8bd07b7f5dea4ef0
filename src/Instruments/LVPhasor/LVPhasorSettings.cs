using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// Settings of the phasor module: the divisions of the diagram, the eight inputs and the
	/// reference input.
	/// </summary>
	public class LVPhasorSettings : LVCommonSettings
	{
		#region Enums

		/// <summary>
		/// Setting ids: Channel1-4 (E1-E4) are 1-4 and Channel5-8 (I1-I4) are 6-9.
		/// </summary>
		public enum Setting
		{
			VoltDiv, Channel1, Channel2, Channel3, Channel4,
			CurrentDiv, Channel5, Channel6, Channel7, Channel8,
			RefPhasor
		}

		/// <summary>
		/// Volts by division of the diagram.
		/// </summary>
		public enum VoltDiv
		{
			V10 = 10, V25 = 25, V50 = 50, V100 = 100
		}

		/// <summary>
		/// Milliamperes by division of the diagram.
		/// </summary>
		public enum CurrentDiv
		{
			mA100 = 100, mA250 = 250, mA500 = 500, mA1000 = 1000
		}

		/// <summary>
		/// Reference input; the value is the hardware input, 0-7.
		/// </summary>
		public enum RefPhasor
		{
			Channel1E1, Channel2E2, Channel3E3, Channel4E4,
			Channel5I1, Channel6I2, Channel7I3, Channel8I4
		}

		#endregion Enums

		#region Fields

		/// <summary>
		/// Index of the module's DAI controller.
		/// </summary>
		internal int module9063Index;

		#endregion Fields

		#region Constructors

		public LVPhasorSettings()
		{
			Add((int)Setting.VoltDiv, VoltDiv.V50);
			Add((int)Setting.CurrentDiv, CurrentDiv.mA500);
			Add((int)Setting.RefPhasor, RefPhasor.Channel1E1);
			for (int id = (int)Setting.Channel1; id <= (int)Setting.Channel8; id++)
			{
				if (id != (int)Setting.CurrentDiv)
					Add(id, OnOffEnumFullText.On);
			}
		}

		#endregion Constructors

		public LVSetting this[Setting setting]
		{
			get { return this[(int)setting]; }
		}
	}
}
