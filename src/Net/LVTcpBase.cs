using System;

namespace RaltaLia.Net
{
    /// <summary>
    /// Helpers for the TCP addresses of the remote services.
    /// </summary>
    public class LVTcpBase
    {
        /// <summary>
        /// Returns the port of a tcp://host:port/name URI.
        /// </summary>
        public static int ParseURIPort(string uri)
        {
            return new Uri(uri).Port;
        }
    }
}
