/*
 * Copies the phasor instrument's state to and from a serializable snapshot: one constructor fills
 * the snapshot from the live settings, color settings and main window, and the other applies a
 * snapshot back onto them. Both constructors only delegate to the public methods, so creating the
 * object is the whole operation and the instance keeps no state. Applying may be queued to the UI
 * thread, while reading runs on the caller's thread. Colors travel as ARGB integers and enum
 * settings as integers, so both directions must stay symmetric when a field is added.
 */
using System.Windows.Forms;
using RaltaLia.LVDacEms.LVEmsCommon;
using System;

namespace RaltaLia.Instruments.LVPhasor
{
	/// <summary>
	/// Class used to serialize/deserialize neccessary data
	/// </summary>
	public class LVPhasorEmsHelper
	{
		#region Constructors and Destructors

		/// <summary>
		/// Reading path: after construction, the snapshot passed by reference holds the current
		/// instrument values.
		/// </summary>
		public LVPhasorEmsHelper(ref LVPhasorEmsSerializable phasorSerialize)
		{
            this.AssignSettingsToValues(ref phasorSerialize);
		}

		/// <summary>
		/// Applying path: when called off the UI thread, the work is only queued, so this
		/// constructor can return before any setting has changed.
		/// </summary>
		public LVPhasorEmsHelper(LVPhasorEmsSerializable phasorDeserialize, string daiVersion)
		{
            this.AssignValuesToSettings(phasorDeserialize, daiVersion);
		}

		#endregion

		#region mehtods

		/// <summary>
		/// The version arrives as a string and is parsed below. A null string gives 0 and so skips
		/// the colors, while an unparseable one throws. Off the UI thread, that exception is raised
		/// on the UI thread when the queued call runs.
		/// </summary>
		public void AssignValuesToSettings(LVPhasorEmsSerializable phasorDeserialize, string daiVersion)
		{
			// Off the UI thread, the call is posted with BeginInvoke and the method re-enters
			// itself on the UI thread, where InvokeRequired is false and the else branch runs.
			// BeginInvoke does not wait, so callers cannot rely on the settings being applied on
			// return.
			if (LVPhasor.GetApp().MainForm.InvokeRequired)
			{ //On passe de l'exterieur
				LVPhasor.GetApp().MainForm.BeginInvoke(
					new MethodInvoker_AssignValuesToSettings(this.AssignValuesToSettings),
					new object[] { phasorDeserialize, daiVersion });
			}
			else
			{
                LVPhasorModule phasor = LVPhasor.GetApp().Module;
                LVPhasorSettings settings = (LVPhasorSettings)LVPhasor.GetApp().Module.Settings;
                LVPhasorModuleForm form = (LVPhasorModuleForm)LVPhasor.GetApp().MainForm;
                LVPhasorColorModuleSettings colorModuleSettings = phasor.ColorSettings;

				// Assign serialized data to instrument data
                form.Location = phasorDeserialize.WindowLocation;
                // Window geometry is restored before the settings, for every version.
                form.Size = phasorDeserialize.WindowSize;

                // The version is written with a dot, such as "4.03", whatever the culture.
                float version = Convert.ToSingle(daiVersion, System.Globalization.CultureInfo.InvariantCulture);

                // Stored integers are cast back to the settings' enums. They must be the values
                // written by AssignSettingsToValues, which casts the same enums to int.
                settings[LVPhasorSettings.Setting.VoltDiv].Value 
                    = (LVPhasorSettings.VoltDiv) phasorDeserialize.VoltDiv;
                
                settings[LVPhasorSettings.Setting.CurrentDiv].Value 
                    = (LVPhasorSettings.CurrentDiv) phasorDeserialize.CurrentDiv;
                
                settings[LVPhasorSettings.Setting.RefPhasor].Value 
                    = (LVPhasorSettings.RefPhasor) phasorDeserialize.ReferencePhasor;

                // Channel1 to Channel4 hold the voltage inputs E1 to E4, and Channel5 to Channel8
                // hold the current inputs I1 to I4. The same pairing is used when saving.
                settings[LVPhasorSettings.Setting.Channel1].Value = phasorDeserialize.E1;
                settings[LVPhasorSettings.Setting.Channel2].Value = phasorDeserialize.E2;
                settings[LVPhasorSettings.Setting.Channel3].Value = phasorDeserialize.E3;
                settings[LVPhasorSettings.Setting.Channel4].Value = phasorDeserialize.E4;

                settings[LVPhasorSettings.Setting.Channel5].Value = phasorDeserialize.I1;
                settings[LVPhasorSettings.Setting.Channel6].Value = phasorDeserialize.I2;
                settings[LVPhasorSettings.Setting.Channel7].Value = phasorDeserialize.I3;
                settings[LVPhasorSettings.Setting.Channel8].Value = phasorDeserialize.I4;

                //Recommencent a la v4.03
                if (version > 3)
                {
                    // Colors are only restored when the version is above 3. "4.03" parses to 4.03
                    // and takes this branch, while "3" or "2.5" leave the current colors
                    // untouched. Any version above 3, such as "3.5", also enters here.
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel1Color].Value =
                            System.Drawing.Color.FromArgb(phasorDeserialize.E1Color);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel2Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.E2Color);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel3Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.E3Color);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel4Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.E4Color);

                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel5Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.I1Color);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel6Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.I2Color);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel7Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.I3Color);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel8Color].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.I4Color);

                    // Background and graph colors follow the same version rule as the channel
                    // colors.
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.ColorBackground].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.BackgroundColor);
                    colorModuleSettings[LVPhasorColorModuleSettings.Setting.ColorGraphs].Value =
                        System.Drawing.Color.FromArgb(phasorDeserialize.GrapheColor);
                }
            }
        }

        /// <summary>
        /// Writes every field through the ref parameter so the caller's snapshot receives them.
        /// Unlike the applying path, it does not check InvokeRequired, and it always saves colors,
        /// whatever version will later read them.
        /// </summary>
        public void AssignSettingsToValues(ref LVPhasorEmsSerializable phasorSerialize)
		{
            LVPhasorModule phasor = LVPhasor.GetApp().Module;
            LVPhasorSettings settings = (LVPhasorSettings)LVPhasor.GetApp().Module.Settings;
            LVPhasorModuleForm form = (LVPhasorModuleForm)LVPhasor.GetApp().MainForm;
            LVPhasorColorModuleSettings colorModuleSettings = phasor.ColorSettings;

			// Assign instrument data to serialized data            
            phasorSerialize.VoltDiv = (int)settings[LVPhasorSettings.Setting.VoltDiv].Value;
            phasorSerialize.CurrentDiv = (int)settings[LVPhasorSettings.Setting.CurrentDiv].Value;
            phasorSerialize.ReferencePhasor = (int)settings[LVPhasorSettings.Setting.RefPhasor].Value;
            
            // Channel settings are expected to hold OnOffEnumFullText values; any other type makes
            // the cast throw.
            phasorSerialize.E1 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel1].Value;
            phasorSerialize.E2 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel2].Value;
            phasorSerialize.E3 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel3].Value;
            phasorSerialize.E4 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel4].Value;

            phasorSerialize.I1 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel5].Value;
            phasorSerialize.I2 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel6].Value;
            phasorSerialize.I3 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel7].Value;
            phasorSerialize.I4 = (OnOffEnumFullText)settings[LVPhasorSettings.Setting.Channel8].Value;

            // Each Color is flattened with ToArgb, so alpha is kept and FromArgb on load gives
            // back the same ARGB value.
            phasorSerialize.E1Color =
                   ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel1Color].Value).ToArgb();
            phasorSerialize.E2Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel2Color].Value).ToArgb();
            phasorSerialize.E3Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel3Color].Value).ToArgb();
            phasorSerialize.E4Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel4Color].Value).ToArgb();

            phasorSerialize.I1Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel5Color].Value).ToArgb();
            phasorSerialize.I2Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel6Color].Value).ToArgb();
            phasorSerialize.I3Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel7Color].Value).ToArgb();
            phasorSerialize.I4Color =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.Channel8Color].Value).ToArgb();

            phasorSerialize.BackgroundColor =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.ColorBackground].Value).ToArgb();
            phasorSerialize.GrapheColor =
                ((System.Drawing.Color)colorModuleSettings[LVPhasorColorModuleSettings.Setting.ColorGraphs].Value).ToArgb();

            // Window position and size are read last from the main form, and its current bounds
            // are saved as they are.
            phasorSerialize.WindowLocation = form.Location;
            phasorSerialize.WindowSize = form.Size;
		}

        /// <summary>
        /// Matches the signature of AssignValuesToSettings so BeginInvoke can queue that method,
        /// with the two arguments packed in an object array.
        /// </summary>
        private delegate void MethodInvoker_AssignValuesToSettings(LVPhasorEmsSerializable phasorDeserialize, string daiVersion);

        #endregion mehtods
    }
}
