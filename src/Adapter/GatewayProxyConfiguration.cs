using System;
using System.Collections.Generic;

namespace Step.CmsConnectGateway
{
    /// <summary>
    /// Proxy configuration class of CmsConnectGateway
    /// </summary>
    public class GatewayProxyConfiguration
    {
        /// <summary>
        /// Outside the assembly, instances come only from the builder or from reading the device,
        /// and the internal setters stop callers from changing them.
        /// </summary>
        internal GatewayProxyConfiguration()
        {
        }

        /// <summary>
        /// Flag to eventually activate proxy connection
        /// </summary>
        public Boolean hasProxy { get; internal set; }

        /// <summary>
        /// Proxy address
        /// </summary>
        public string address { get; internal set; }

        /// <summary>
        /// Proxy port
        /// </summary>
        public uint port { get; internal set; }

        /// <summary>
        /// Proxy username
        /// </summary>
        public string username { get; internal set; }

        /// <summary>
        /// Proxy password
        /// </summary>
        public string password { get; internal set; }

        /// <summary>
        /// Collections of Proxy addresses that do not need a proxy to obtain the service
        /// </summary>
        public IEnumerable<string> noproxyAddresses { get; internal set; }

        /// <summary>
        /// Method to decode the configuration as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Port 0 prints as "null", the value left whenever no proxy is set. The password is
            // masked, so only its presence is shown.
            string value =
                "hasProxy: " + hasProxy.ToString() + Environment.NewLine +
                "address: " + (address == null ? "null" : address) + Environment.NewLine +
                "port: " + (port == 0 ? "null" : port.ToString()) + Environment.NewLine +
                "username: " + (username == null ? "null" : username) + Environment.NewLine +
                "password: " + (password == null ? "null" : "********") + Environment.NewLine +
                "noproxyAddresses: " + (noproxyAddresses == null ? "null" : String.Join(",", noproxyAddresses));
            return value;
        }


    }
}
