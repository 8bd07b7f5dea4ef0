using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.AcqInterfaces
{
    /// <summary>
    /// Controller of the DAI, the data acquisition and instrumentation interface, for one module.
    /// </summary>
    public interface IEmsDaiController
    {
        /// <summary>
        /// Sets the hardware input (0-7: E1-E4, then I1-I4) that the phases are measured from.
        /// </summary>
        void SetPhasorRef(int input);

        /// <summary>
        /// Turns the phasor of a hardware input (0-7) on or off.
        /// </summary>
        void SetPhasorInput(int input, OnOffEnumFullText state);

        /// <summary>
        /// Tells whether the module runs on its own or inside its parent program.
        /// </summary>
        ModuleConnectionMode GetConnectionMode();
    }
}
