using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// Window of the phasor module: the values of the inputs that are On.
	/// </summary>
	public class LVPhasorModuleForm : Form
	{
		#region Fields

		/// <summary>
		/// Names of the channels, in the order of a frame.
		/// </summary>
		protected static readonly string[] ChannelNames = { "E1", "E2", "E3", "E4", "I1", "I2", "I3", "I4" };

		protected LVPhasorModule mModule;
		protected ListView mValues = new ListView();

		#endregion Fields

		#region Constructors

		public LVPhasorModuleForm(LVPhasorModule module)
		{
			mModule = module;
			Text = LVLanguage.ResourceManager.GetString("Title");
			ShowInTaskbar = false;
			ClientSize = new Size(480, 600);

			mValues.View = View.Details;
			mValues.Dock = DockStyle.Bottom;
			mValues.Height = 180;
			foreach (string column in new string[] { "Input", "Frequency", "Magnitude", "Phase" })
				mValues.Columns.Add(LVLanguage.ResourceManager.GetString(column), 110);
			Controls.Add(mValues);

			// The frames are re-posted to the thread that creates the window.
			CreateHandle();
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Hands the module index on to the settings, which pick the DAI controller by it.
		/// </summary>
		public void SetModule9063Index(int index)
		{
			Settings.module9063Index = index;
		}

		/// <summary>
		/// Shows a frame: for each channel, E1-E4 then I1-I4, a float[3] of frequency (Hz),
		/// magnitude (V or A) and phase (degrees). Called from the acquisition thread, it re-posts
		/// itself to the UI thread.
		/// </summary>
		public void UpdateData(ArrayList channels)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker_UpdateData(UpdateData), new object[] { channels });
				return;
			}
			mValues.BeginUpdate();
			mValues.Items.Clear();
			for (int i = 0; i < channels.Count; i++)
			{
				float[] data = (float[])channels[i];
				ListViewItem item = mValues.Items.Add(ChannelNames[i], ChannelNames[i], -1);
				item.SubItems.Add(data[0].ToString("F2") + " Hz");
				item.SubItems.Add(data[1].ToString("F2") + (i < 4 ? " V" : " A"));
				item.SubItems.Add(data[2].ToString("F1") + "°");
			}
			mValues.EndUpdate();
		}

		#endregion Public Methods

		protected LVPhasorSettings Settings
		{
			get { return (LVPhasorSettings)mModule.Settings; }
		}

		private delegate void MethodInvoker_UpdateData(ArrayList channels);
	}
}
