// STAND-IN: the data provider of the acquisition service, which in the real system hands out the
// frames that the DAI sends. This one builds each frame from the phasor values file, read anew for
// each frame: 8 lines "frequency magnitude phase", E1-E4 then I1-I4. It is compiled into the
// module, as the acquisition library would be, and lives in the service.
using System;
using System.Globalization;
using System.IO;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.LVDacEms.Acq
{
    /// <summary>
    /// Stand-in data provider of one module index.
    /// </summary>
    public class LVBasicAcqDataProvider : MarshalByRefObject, IAcqDataProvider
    {
        protected string mValuesFile;
        protected Type mDataType;
        protected int mCount;

        public LVBasicAcqDataProvider(string valuesFile)
        {
            mValuesFile = valuesFile;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// From now on, each GetData hands out count frames of dataType.
        /// </summary>
        public void InitDataReception(Type dataType, int index, int count)
        {
            mDataType = dataType;
            mCount = count;
        }

        public LVAcqData[] GetData()
        {
            LVAcqData[] frames = new LVAcqData[mCount];
            for (int i = 0; i < mCount; i++)
            {
                frames[i] = (LVAcqData)Activator.CreateInstance(mDataType);
                string[] values = File.ReadAllText(mValuesFile).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // A file being written may not hold a whole frame yet: none is waiting then.
                if (values.Length < frames[i].mData.Length / 4)
                    return new LVAcqData[0];
                for (int j = 0; j < frames[i].mData.Length / 4; j++)
                {
                    BitConverter.GetBytes(float.Parse(values[j], CultureInfo.InvariantCulture)).CopyTo(frames[i].mData, j * 4);
                }
            }
            return frames;
        }
    }
}
