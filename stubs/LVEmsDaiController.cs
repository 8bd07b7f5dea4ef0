// STAND-IN: the DAI controller of the acquisition service, which in the real system commands the
// interface's hardware. This one prints each command it gets on the service's console. It is
// compiled into the module, as the acquisition library would be, and lives in the service.
using System;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// Stand-in DAI controller of one module index.
    /// </summary>
    public class LVEmsDaiController : MarshalByRefObject, IEmsDaiController
    {
        protected int mIndex;
        protected ModuleConnectionMode mConnectionMode;

        public LVEmsDaiController(int index, ModuleConnectionMode connectionMode)
        {
            mIndex = index;
            mConnectionMode = connectionMode;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void SetPhasorRef(int input)
        {
            Print("SetPhasorRef(" + CheckInput(input) + ")");
        }

        public void SetPhasorInput(int input, OnOffEnumFullText state)
        {
            Print("SetPhasorInput(" + CheckInput(input) + ", " + state + ")");
        }

        public ModuleConnectionMode GetConnectionMode()
        {
            Print("GetConnectionMode() = " + mConnectionMode);
            return mConnectionMode;
        }

        /// <summary>
        /// The DAI has eight phasor inputs, 0-7; it refuses any other.
        /// </summary>
        private static int CheckInput(int input)
        {
            if (input < 0 || input > 7)
                throw new ArgumentOutOfRangeException("input", input, "The DAI has phasor inputs 0-7.");
            return input;
        }

        private void Print(string command)
        {
            Console.WriteLine("module " + mIndex + ": " + command);
        }
    }
}
