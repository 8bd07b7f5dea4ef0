using System;

namespace RaltaLia.Acq
{
    /// <summary>
    /// Kinds of frames that the acquisition service sends.
    /// </summary>
    public enum LVAcqDataType
    {
        PhasorData
    }

    /// <summary>
    /// A frame sent by the acquisition service: its raw bytes, read by the subclass of its kind.
    /// </summary>
    [Serializable]
    public abstract class LVAcqData
    {
        #region Fields

        protected LVAcqDataType mDataType;

        /// <summary>
        /// The frame's bytes, filled by the acquisition library's data provider.
        /// </summary>
        protected internal byte[] mData;

        #endregion Fields

        #region Constructors

        protected LVAcqData(LVAcqDataType dataType, int byteCount)
        {
            mDataType = dataType;
            mData = new byte[byteCount];
        }

        #endregion Constructors

        #region Public Methods

        public abstract object Clone();

        #endregion Public Methods
    }
}
