using System.Drawing;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// Colours of the phasor diagram: one by channel (E1-E4, then I1-I4), its background and its grid.
	/// </summary>
	public class LVPhasorColorModuleSettings : LVCommonSettings
	{
		public enum Setting
		{
			Channel1Color, Channel2Color, Channel3Color, Channel4Color,
			Channel5Color, Channel6Color, Channel7Color, Channel8Color,
			ColorBackground, ColorGraphs
		}

		public LVPhasorColorModuleSettings()
		{
			Color[] colors = { Color.Red, Color.Yellow, Color.DodgerBlue, Color.White,
				Color.Orange, Color.Khaki, Color.LightBlue, Color.Silver, Color.Black, Color.DimGray };
			for (int id = 0; id < colors.Length; id++)
				Add(id, colors[id]);
		}

		public LVSetting this[Setting setting]
		{
			get { return this[(int)setting]; }
		}
	}
}
