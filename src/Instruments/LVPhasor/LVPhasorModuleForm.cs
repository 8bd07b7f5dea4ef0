using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// Window of the phasor module: the settings controls, the phasor diagram and the values of the
	/// inputs that are On.
	/// </summary>
	public class LVPhasorModuleForm : Form
	{
		#region Fields

		/// <summary>
		/// Names of the channels, in the order of a frame.
		/// </summary>
		protected static readonly string[] ChannelNames = { "E1", "E2", "E3", "E4", "I1", "I2", "I3", "I4" };

		/// <summary>
		/// Divisions from the centre of the diagram to its outer circle.
		/// </summary>
		protected const int Divisions = 4;

		protected LVPhasorModule mModule;
		protected ArrayList mChannels;
		protected ComboBox[] mLists = new ComboBox[3];
		protected CheckBox[] mChannelBoxes = new CheckBox[8];
		protected ListView mValues = new ListView();
		protected PictureBox mDiagram = new PictureBox();
		protected bool mRefreshing;

		#endregion Fields

		#region Constructors

		public LVPhasorModuleForm(LVPhasorModule module)
		{
			mModule = module;
			Text = LVLanguage.ResourceManager.GetString("Title");
			ShowInTaskbar = false;
			ClientSize = new Size(480, 640);

			mDiagram.Dock = DockStyle.Fill;
			mDiagram.Paint += new PaintEventHandler(mDiagram_Paint);
			Controls.Add(mDiagram);

			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Top;
			panel.AutoSize = true;
			LVPhasorSettings.Setting[] lists = { LVPhasorSettings.Setting.VoltDiv, LVPhasorSettings.Setting.CurrentDiv, LVPhasorSettings.Setting.RefPhasor };
			for (int i = 0; i < lists.Length; i++)
			{
				Label label = new Label();
				label.Text = LVLanguage.ResourceManager.GetString(lists[i].ToString());
				label.AutoSize = true;
				mLists[i] = new ComboBox();
				mLists[i].DropDownStyle = ComboBoxStyle.DropDownList;
				foreach (object value in Enum.GetValues(Settings[lists[i]].Value.GetType()))
					mLists[i].Items.Add(value);
				mLists[i].Tag = lists[i];
				mLists[i].SelectedIndexChanged += new EventHandler(Control_Changed);
				panel.Controls.Add(label);
				panel.Controls.Add(mLists[i]);
			}
			for (int i = 0; i < 8; i++)
			{
				mChannelBoxes[i] = new CheckBox();
				mChannelBoxes[i].Text = ChannelNames[i];
				mChannelBoxes[i].AutoSize = true;
				mChannelBoxes[i].Tag = ChannelSetting(i);
				mChannelBoxes[i].CheckedChanged += new EventHandler(Control_Changed);
				panel.Controls.Add(mChannelBoxes[i]);
			}
			Controls.Add(panel);

			mValues.View = View.Details;
			mValues.Dock = DockStyle.Bottom;
			mValues.Height = 180;
			foreach (string column in new string[] { "Input", "Frequency", "Magnitude", "Phase" })
				mValues.Columns.Add(LVLanguage.ResourceManager.GetString(column), 110);
			Controls.Add(mValues);

			RefreshControls();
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
			mChannels = channels;
			RefreshControls();
			mValues.BeginUpdate();
			mValues.Items.Clear();
			for (int i = 0; i < channels.Count; i++)
			{
				if (!IsOn(i))
					continue;
				float[] data = (float[])channels[i];
				ListViewItem item = mValues.Items.Add(ChannelNames[i], ChannelNames[i], -1);
				item.SubItems.Add(data[0].ToString("F2") + " Hz");
				item.SubItems.Add(data[1].ToString("F2") + (i < 4 ? " V" : " A"));
				item.SubItems.Add(data[2].ToString("F1") + "°");
			}
			mValues.EndUpdate();
			mDiagram.Invalidate();
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// The whole state goes to the DAI controller once, when the window opens.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Settings.Write();
		}

		protected LVPhasorSettings Settings
		{
			get { return (LVPhasorSettings)mModule.Settings; }
		}

		/// <summary>
		/// Setting of channel i: Channel1-4 are ids 1-4 and Channel5-8 are ids 6-9.
		/// </summary>
		protected static LVPhasorSettings.Setting ChannelSetting(int i)
		{
			return (LVPhasorSettings.Setting)(i < 4 ? i + 1 : i + 2);
		}

		protected bool IsOn(int i)
		{
			return (OnOffEnumFullText)Settings[ChannelSetting(i)].Value == OnOffEnumFullText.On;
		}

		/// <summary>
		/// Shows the settings on the controls, which may have been restored from outside.
		/// </summary>
		protected void RefreshControls()
		{
			mRefreshing = true;
			foreach (ComboBox list in mLists)
				list.SelectedItem = Settings[(LVPhasorSettings.Setting)list.Tag].Value;
			for (int i = 0; i < 8; i++)
				mChannelBoxes[i].Checked = IsOn(i);
			mRefreshing = false;
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// A control changed by the user sets its setting, which the settings write.
		/// </summary>
		private void Control_Changed(object sender, EventArgs e)
		{
			if (mRefreshing)
				return;
			CheckBox box = sender as CheckBox;
			Settings[(LVPhasorSettings.Setting)((Control)sender).Tag].Value = box == null
				? ((ComboBox)sender).SelectedItem
				: (box.Checked ? OnOffEnumFullText.On : OnOffEnumFullText.Off);
		}

		/// <summary>
		/// Draws the grid, then each channel that is On from the centre, at its phase anticlockwise
		/// from the right, as long as its magnitude in divisions.
		/// </summary>
		private void mDiagram_Paint(object sender, PaintEventArgs e)
		{
			LVPhasorColorModuleSettings colors = mModule.ColorSettings;
			float x = mDiagram.Width / 2f, y = mDiagram.Height / 2f;
			float division = Math.Min(x, y) / (Divisions + 0.5f);
			e.Graphics.Clear((Color)colors[LVPhasorColorModuleSettings.Setting.ColorBackground].Value);
			using (Pen pen = new Pen((Color)colors[LVPhasorColorModuleSettings.Setting.ColorGraphs].Value))
			{
				for (int d = 1; d <= Divisions; d++)
					e.Graphics.DrawEllipse(pen, x - d * division, y - d * division, 2 * d * division, 2 * d * division);
				e.Graphics.DrawLine(pen, x - Divisions * division, y, x + Divisions * division, y);
				e.Graphics.DrawLine(pen, x, y - Divisions * division, x, y + Divisions * division);
			}
			for (int i = 0; mChannels != null && i < mChannels.Count; i++)
			{
				if (!IsOn(i))
					continue;
				float[] data = (float[])mChannels[i];
				float step = i < 4 ? (int)Settings[LVPhasorSettings.Setting.VoltDiv].Value
					: (int)Settings[LVPhasorSettings.Setting.CurrentDiv].Value / 1000f;
				float length = data[1] / step * division;
				double angle = data[2] * Math.PI / 180;
				using (Pen pen = new Pen((Color)colors[(LVPhasorColorModuleSettings.Setting)i].Value, 2))
					e.Graphics.DrawLine(pen, x, y, x + length * (float)Math.Cos(angle), y - length * (float)Math.Sin(angle));
			}
		}

		private delegate void MethodInvoker_UpdateData(ArrayList channels);

		#endregion Private Methods
	}
}
