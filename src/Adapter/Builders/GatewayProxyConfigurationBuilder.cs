using System.Collections.Generic;
using System.Net;
using Step.CmsConnectGateway.Builders;

namespace Step.CmsConnectGateway
{
    /// <summary>
    /// Class to instantiate Proxy configuration for CmsConnectGateway
    /// </summary>
    public class GatewayProxyConfigurationBuilder : iBuilder
    {
        /// <summary>
        /// The builder keeps one configuration instance, and each GenerateConfiguration call
        /// returns it, so later setter calls change a configuration already returned.
        /// </summary>
        private GatewayProxyConfiguration config;

        /// <summary>
        /// Constructor
        /// </summary>
        public GatewayProxyConfigurationBuilder()
        {
            config = new GatewayProxyConfiguration();
        }

        /// <summary>
        /// Method to set or not the PROXY (default false)
        /// If false, all the other parameters are unset
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="useProxy"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder HasProxy(bool useProxy)
        {
            config.hasProxy = useProxy;
            return this;
        }

        /// <summary>
        /// Method to set the Proxy address (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="address"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder Address(string address)
        {
            config.address = address;
            return this;
        }

        /// <summary>
        /// Method to set the Proxy address (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="address"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder Address(IPAddress address)
        {
            CheckIpAddress(address);
            config.address = address.ToString();
            return this;
        }

        /// <summary>
        /// Method to set the Proxy Port (default 0)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="port"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder Port(uint port)
        {
            // Any uint is accepted, including 0, and is written into the device command unchanged.
            config.port = port;
            return this;
        }

        /// <summary>
        /// Method to set the Proxy Username (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="username"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder Username(string username)
        {
            config.username = username;
            return this;
        }

        /// <summary>
        /// Method to set the Proxy Password (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="password"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder Password(string password)
        {
            config.password = password;
            return this;
        }

        /// <summary>
        /// Method to set the Addresses that don't need a proxy to obtain the service (default null)
        /// Call GenerateConfiguration to set the configuration class
        /// </summary>
        /// <param name="addresses"></param>
        /// <returns>GatewayProxyConfigurationBuilder</returns>
        public GatewayProxyConfigurationBuilder NoproxyAddresses(IEnumerable<string> addresses)
        {
            config.noproxyAddresses = addresses;
            return this;
        }

        /// <summary>
        /// Method to generate the configuration class
        /// Check for bad format parameters format
        /// </summary>
        /// <returns>GatewayProxyConfiguration</returns>
        public GatewayProxyConfiguration GenerateConfiguration()
        {
            // With the proxy off, every other field is reset so the device command carries only
            // the script name. Port 0 is what ToString shows as "null".
            if (!config.hasProxy)
            {
                config.address = null;
                config.port = 0;
                config.username = null;
                config.password = null;
                config.noproxyAddresses = null;
            }
            else
            {
                // The address is mandatory only with the proxy on. The null check comes first
                // because CheckNoEmptySpaces calls Contains on the string.
                CheckNotNull(config.address, "Address");
                CheckNoEmptySpaces(config.address, "Address");
                // Username and password are each optional, but the device command includes
                // credentials only when both are non-blank, so setting one alone has no effect
                // there.
                if (config.username != null)
                {
                    CheckNoEmptySpaces(config.username, "Username");
                }
                if (config.password != null)
                {
                    CheckNoEmptySpaces(config.password, "Password");
                }
                if (config.noproxyAddresses != null)
                {
                    foreach (string address in config.noproxyAddresses)
                    {
                        // Entries are joined with commas into a single quoted argument, and
                        // reading back splits on commas and trims each entry.
                        CheckNoEmptySpaces(address, "NoproxyAddresses");
                    }
                }
            }            
            return config;
        }
    }
}
