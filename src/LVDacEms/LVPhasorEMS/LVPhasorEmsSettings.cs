/*
 * Sends the phasor settings to the DAI controller chosen by module9063Index, looked up through the
 * module's acquisition factory at each call. Write(LVSetting) pushes one changed setting and
 * Write() pushes all of them. Both keep the rule that the input picked as reference is switched On
 * on the hardware, whatever its own setting says. Settings with no hardware counterpart are only
 * traced.
 */
using System.Diagnostics;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.LVDacEms.LVPhasorEms
{
    /// <summary>
    /// Only the two Write methods are overridden here.
    /// </summary>
    internal class LVPhasorEmsSettings : Instruments.LVPhasor.LVPhasorSettings
    {
        #region LVPhasorEmsSettings : Constructors and destructor

        public LVPhasorEmsSettings()
        {
        }

        #endregion LVPhasorEmsSettings : Constructors and destructor

        #region LVPhasorEmsSettings : Public methods
        /// <summary>
        /// The controller lookup runs outside the try block, so a failure there reaches the caller,
        /// while failures of controller calls are caught and traced.
        /// </summary>
        public override void Write(LVSetting setting)
        {
            // Module and settings are fetched from the running LVPhasor application on every
            // write, not cached.
            LVModule module = RaltaLia.Instruments.LVPhasor.LVPhasor.GetApp().Module;
            IFactory factory = module.AcqFactory;
            IEmsDaiController daiController = (IEmsDaiController)
                factory.GetMultiInstanceOf(typeof(IEmsDaiController), module9063Index);
            
            LVCommonSettings s = RaltaLia.Instruments.LVPhasor.LVPhasor.GetApp().Module.Settings;
            // map[i] is the settings index for hardware input i: inputs 0 to 3 read indices 1 to 4
            // and inputs 4 to 7 read indices 6 to 9, so index 5 is never read.
            int[] map = new int[8] { 1, 2, 3, 4, 6, 7, 8, 9 };

            try
            {
                switch ((Setting)setting.Id)
                {
                    // Changing the reference resends all eight inputs from their stored values and
                    // then forces the new reference On, so a previous reference that was stored
                    // Off is switched off again.
                    case Setting.RefPhasor:
                        daiController.SetPhasorRef((int)setting.Value);

                        daiController.SetPhasorInput(0, (OnOffEnumFullText)s[map[0]].Value);
                        daiController.SetPhasorInput(1, (OnOffEnumFullText)s[map[1]].Value);
                        daiController.SetPhasorInput(2, (OnOffEnumFullText)s[map[2]].Value);
                        daiController.SetPhasorInput(3, (OnOffEnumFullText)s[map[3]].Value);
                        daiController.SetPhasorInput(4, (OnOffEnumFullText)s[map[4]].Value);
                        daiController.SetPhasorInput(5, (OnOffEnumFullText)s[map[5]].Value);
                        daiController.SetPhasorInput(6, (OnOffEnumFullText)s[map[6]].Value);
                        daiController.SetPhasorInput(7, (OnOffEnumFullText)s[map[7]].Value);

                        // The reference value doubles as the input index, so RefPhasor values must
                        // run 0 to 7 in input order. For value 2, input 2 is first sent its stored
                        // state and then On.
                        daiController.SetPhasorInput((int)setting.Value, OnOffEnumFullText.On);
                        break;
                    // For each channel, if it is the current reference it stays On on the hardware
                    // even when set Off; otherwise the requested value is sent as is.
                    case Setting.Channel1:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel1E1)
                            daiController.SetPhasorInput(0, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(0, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel2:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel2E2)
                            daiController.SetPhasorInput(1, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(1, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel3:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel3E3)
                            daiController.SetPhasorInput(2, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(2, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel4:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel4E4)
                            daiController.SetPhasorInput(3, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(3, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel5:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel5I1)
                            daiController.SetPhasorInput(4, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(4, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel6:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel6I2)
                            daiController.SetPhasorInput(5, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(5, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel7:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel7I3)
                            daiController.SetPhasorInput(6, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(6, OnOffEnumFullText.On);
                        break;
                    case Setting.Channel8:
                        if ((RefPhasor)s[(int)Setting.RefPhasor].Value != RefPhasor.Channel8I4)
                            daiController.SetPhasorInput(7, (OnOffEnumFullText)setting.Value);
                        else
                            daiController.SetPhasorInput(7, OnOffEnumFullText.On);
                        break;
                    // Settings without a case, such as the volt and current divisions, are not
                    // sent to the module.
                    default:
                        Trace.WriteLine("Paramètre ne s'écrivant pas sur le module.");
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // A failed controller call ends the remaining calls of that case. Only the message
                // is traced and nothing is rethrown.
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Pushes the whole state: the reference first, then each input as set, and then the
        /// reference input On, as on the single-setting path.
        /// </summary>
        public override void Write()
        {
            LVModule module = RaltaLia.Instruments.LVPhasor.LVPhasor.GetApp().Module;
            IFactory factory = module.AcqFactory;
            IEmsDaiController daiController = (IEmsDaiController)
                factory.GetMultiInstanceOf(typeof(IEmsDaiController), module9063Index);

            // There is no try block here, so any controller failure propagates. Inputs are read by
            // Setting id rather than through the map used by the single-setting path.
            daiController.SetPhasorRef((int)module.Settings[(int)Setting.RefPhasor].Value);

            daiController.SetPhasorInput(0, (OnOffEnumFullText)module.Settings[(int)Setting.Channel1].Value);
            daiController.SetPhasorInput(1, (OnOffEnumFullText)module.Settings[(int)Setting.Channel2].Value);
            daiController.SetPhasorInput(2, (OnOffEnumFullText)module.Settings[(int)Setting.Channel3].Value);
            daiController.SetPhasorInput(3, (OnOffEnumFullText)module.Settings[(int)Setting.Channel4].Value);
            daiController.SetPhasorInput(4, (OnOffEnumFullText)module.Settings[(int)Setting.Channel5].Value);
            daiController.SetPhasorInput(5, (OnOffEnumFullText)module.Settings[(int)Setting.Channel6].Value);
            daiController.SetPhasorInput(6, (OnOffEnumFullText)module.Settings[(int)Setting.Channel7].Value);
            daiController.SetPhasorInput(7, (OnOffEnumFullText)module.Settings[(int)Setting.Channel8].Value);
            // This is the last call, so the reference input ends On even if its Channel setting is
            // Off.
            daiController.SetPhasorInput((int)module.Settings[(int)Setting.RefPhasor].Value, OnOffEnumFullText.On);
        }
        #endregion LVPhasorEmsSettings : Public methods
    }
}
