using System.Collections;

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// The settings of a module, by id. Subclasses write them where they must go.
    /// </summary>
    public class LVCommonSettings
    {
        protected Hashtable mSettings = new Hashtable();

        public LVSetting this[int id]
        {
            get { return (LVSetting)mSettings[id]; }
        }

        /// <summary>
        /// Adds a setting with its default value.
        /// </summary>
        protected void Add(int id, object value)
        {
            mSettings[id] = new LVSetting(this, id, value);
        }

        /// <summary>
        /// Writes one setting; called whenever its value is set.
        /// </summary>
        public virtual void Write(LVSetting setting)
        {
        }

        /// <summary>
        /// Writes the whole state.
        /// </summary>
        public virtual void Write()
        {
        }
    }
}
