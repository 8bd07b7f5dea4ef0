using System;

namespace RaltaLia.AcqInterfaces
{
    /// <summary>
    /// Factory of the acquisition service: gives the remote objects kept for each module index.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// Returns the instance of the given type kept for the module index.
        /// </summary>
        object GetMultiInstanceOf(Type type, int index);

        /// <summary>
        /// Creates the instance of the given type for the module index, with the constructor
        /// arguments args.
        /// </summary>
        object CreateMultiInstance(Type type, int index, object[] args);
    }
}
