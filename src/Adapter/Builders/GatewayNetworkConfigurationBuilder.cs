using System.Collections.Generic;
using System.Net;
using Step.CmsConnectGateway.Builders;

namespace Step.CmsConnectGateway
{
    /// <summary>
    /// Class to instantiate Network configuration for CmsConnectGateway
    /// </summary>
    public class GatewayNetworkConfigurationBuilder : iBuilder
    {
        /// <summary>
        /// The builder fills one configuration object in place, and every GenerateConfiguration
        /// call returns that same instance, so setters called afterwards change a configuration
        /// already handed out.
        /// </summary>
        private GatewayNetworkConfiguration config;

        /// <summary>
        /// Constructor
        /// </summary>
        public GatewayNetworkConfigurationBuilder()
        {
            config = new GatewayNetworkConfiguration();
        }

        /// <summary>
        /// Method to set or not the DHCP (default false)
        /// If true, IP, netmask and default gateway are unset
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="useDhcp"></param>
        /// <returns>GatewayNetworkConfigurationBuilder</returns>
        public GatewayNetworkConfigurationBuilder HasDhcp(bool useDhcp)
        {
            config.hasDhcp = useDhcp;
            return this;
        }

        /// <summary>
        /// Method to set the IP address (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns>GatewayNetworkConfigurationBuilder</returns>
        public GatewayNetworkConfigurationBuilder IpAddress(IPAddress ipAddress)
        {
            config.ipAddress = ipAddress;
            return this;
        }

        /// <summary>
        /// Method to set the Netmask address (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="netMask"></param>
        /// <returns>GatewayNetworkConfigurationBuilder</returns>
        public GatewayNetworkConfigurationBuilder NetMaskAddress(IPAddress netMask)
        {
            config.netMaskAddress = netMask;
            return this;
        }

        /// <summary>
        /// Method to set the Network Gateway address (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="gateway"></param>
        /// <returns>GatewayNetworkConfigurationBuilder</returns>
        public GatewayNetworkConfigurationBuilder DefaultGatewayAddress(IPAddress gateway)
        {
            config.defaultGatewayAddress = gateway;
            return this;
        }

        /// <summary>
        /// Method to set the DNS address (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="dns"></param>
        /// <returns>GatewayNetworkConfigurationBuilder</returns>
        public GatewayNetworkConfigurationBuilder DnsAddresses(IEnumerable<IPAddress> dns)
        {
            config.dnsAddresses = dns;
            return this;
        }


        /// <summary>
        /// Method to set the DNS Prefixes (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="dnsPrefixes"></param>
        /// <returns>GatewayNetworkConfigurationBuilder</returns>
        public GatewayNetworkConfigurationBuilder DnsPrefixes(IEnumerable<string> dnsPrefixes)
        {
            config.dnsPrefixes = dnsPrefixes;
            return this;            
        }        

        /// <summary>
        /// Method to generate the configuration class
        /// Check for bad format parameters format
        /// It initializes all the other values as default
        /// </summary>
        /// <returns>GatewayNetworkConfiguration</returns>
        public GatewayNetworkConfiguration GenerateConfiguration()
        {
            // With DHCP on, the static addresses are cleared so values set earlier never reach the
            // device command. With DHCP off, all three are mandatory.
            if (config.hasDhcp)
            {
                config.ipAddress = null;
                config.netMaskAddress = null;
                config.defaultGatewayAddress = null;
            }
            else
            {
                // The null checks run before the format checks because CheckIpAddress and
                // CheckNetmaskAddress read the address bytes and would fail on null.
                CheckNotNull(config.ipAddress, "IpAddress");
                CheckNotNull(config.netMaskAddress, "NetMaskAddress");
                CheckNotNull(config.defaultGatewayAddress, "DefaultGatewayAddress");
                //
                CheckIpAddress(config.ipAddress);
                CheckNetmaskAddress(config.netMaskAddress);
                CheckIpAddress(config.defaultGatewayAddress);
            }

            // DNS addresses and prefixes are optional in both modes. Null skips validation, and an
            // empty collection passes unchanged.
            if(config.dnsAddresses != null)
            {
                foreach (IPAddress address in config.dnsAddresses)
                {
                    CheckIpAddress(address);
                }
            }

            if (config.dnsPrefixes != null)
            {
                foreach (string prefix in config.dnsPrefixes)
                {
                    // Reading the configuration back splits the suffix list on spaces, so a prefix
                    // containing a space would not return as one value. A null entry throws from
                    // Contains, not FormatException.
                    CheckNoEmptySpaces(prefix, "DnsPrefixes");
                }
            }
            return config;
        }
    }
}
