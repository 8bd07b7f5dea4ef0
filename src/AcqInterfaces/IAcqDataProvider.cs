using RaltaLia.Acq;

namespace RaltaLia.AcqInterfaces
{
    /// <summary>
    /// Source of the acquisition frames that the service receives for a module.
    /// </summary>
    public interface IAcqDataProvider
    {
        /// <summary>
        /// Returns the frames waiting since the last call; an empty array when there are none.
        /// </summary>
        LVAcqData[] GetData();
    }
}
