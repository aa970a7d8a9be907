using System;
using System.Collections.Generic;
using System.Net;

namespace Step.CmsConnectGateway
{
    /// <summary>
    /// Network configuration class of CmsConnectGateway
    /// </summary>
    public class GatewayNetworkConfiguration
    {
        /// <summary>
        /// Outside the assembly, instances come only from the builder or from reading the device,
        /// and the internal setters stop callers from changing them afterwards.
        /// </summary>
        internal GatewayNetworkConfiguration()
        {
        }

        /// <summary>
        /// Flag to eventually activate dhcp ip address (static address otherwise)
        /// </summary>
        public Boolean hasDhcp { get; internal set; }

        /// <summary>
        /// IP address of the gateway
        /// </summary>
        public IPAddress ipAddress { get; internal set; }

        /// <summary>
        /// Netmask address of the gateway
        /// </summary>
        public IPAddress netMaskAddress { get; internal set; }

        /// <summary>
        /// IP address of the gateway's network default gateway
        /// </summary>
        public IPAddress defaultGatewayAddress { get; internal set; }

        /// <summary>
        /// Collection of IP addresses of the DNS server address
        /// </summary>
        public IEnumerable<IPAddress> dnsAddresses { get; internal set; }

        /// <summary>
        /// Collection of DNS suffixes
        /// </summary>
        public IEnumerable<string> dnsPrefixes { get; internal set; }

        /// <summary>
        /// Method to decode the configuration as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Address lists are comma-joined. A null field prints "null", while an empty
            // collection prints nothing after the colon.
            string value =
                "hasDhcp: " + hasDhcp.ToString() + Environment.NewLine +
                "ipAddress: " + (ipAddress == null ? "null" : ipAddress.ToString()) + Environment.NewLine +
                "netMaskAddress: " + (netMaskAddress == null ? "null" : netMaskAddress.ToString()) + Environment.NewLine +
                "defaultGatewayAddress: " + (defaultGatewayAddress == null ? "null" : defaultGatewayAddress.ToString()) + Environment.NewLine +
                "dnsAddresses: " + (dnsAddresses == null ? "null" : String.Join(",", dnsAddresses)) + Environment.NewLine +
                "dnsPrefixes: " + (dnsPrefixes == null ? "null" : String.Join(",", dnsPrefixes));
            return value;
        }
    }
}
