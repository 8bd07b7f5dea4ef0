namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// One setting of a module. Setting its Value has its settings write it.
    /// </summary>
    public class LVSetting
    {
        #region Fields

        protected LVCommonSettings mSettings;
        protected int mId;
        protected object mValue;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The default value is set without writing.
        /// </summary>
        public LVSetting(LVCommonSettings settings, int id, object value)
        {
            mSettings = settings;
            mId = id;
            mValue = value;
        }

        #endregion Constructors

        #region Properties

        public int Id
        {
            get { return mId; }
        }

        public object Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                mSettings.Write(this);
            }
        }

        #endregion Properties
    }
}
