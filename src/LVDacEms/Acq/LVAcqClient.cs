using System;
using System.Diagnostics;
using System.Threading;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.LVDacEms.Acq
{
    /// <summary>
    /// Creates the data provider, on the acquisition thread.
    /// </summary>
    public delegate IAcqDataProvider InitializeAcq();

    /// <summary>
    /// Receives each batch of frames, on the acquisition thread.
    /// </summary>
    public delegate void UpdateData(LVAcqData[] aData);

    /// <summary>
    /// Acquisition thread of a module: creates the provider once, then fetches the frames waiting
    /// at a fixed interval and hands each batch on, until StopThread.
    /// </summary>
    public class LVAcqClient : IAcqClient
    {
        #region Fields

        /// <summary>
        /// Time between two fetches, in milliseconds.
        /// </summary>
        protected const int Interval = 200;

        protected InitializeAcq mInitializeAcq;
        protected UpdateData mUpdateData;
        protected Thread mThread;
        protected ManualResetEvent mStop = new ManualResetEvent(false);

        #endregion Fields

        #region Constructors

        public LVAcqClient(InitializeAcq initializeAcq, UpdateData updateData)
        {
            mInitializeAcq = initializeAcq;
            mUpdateData = updateData;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Starts the acquisition thread.
        /// </summary>
        public void ResumeThread()
        {
            mThread = new Thread(new ThreadStart(Run));
            mThread.IsBackground = true;
            mThread.Start();
        }

        /// <summary>
        /// Ends the acquisition loop and waits for the thread.
        /// </summary>
        public void StopThread()
        {
            mStop.Set();
            mThread.Join();
        }

        #endregion Public Methods

        #region Private Methods

        private void Run()
        {
            try
            {
                IAcqDataProvider provider = mInitializeAcq();
                while (!mStop.WaitOne(Interval))
                {
                    mUpdateData(provider.GetData());
                }
            }
            catch (Exception ex)
            {
                // A failed call stops the acquisition; it is only traced.
                Trace.WriteLine(ex.Message);
            }
        }

        #endregion Private Methods
    }
}
