using Renci.SshNet;
using Renci.SshNet.Common;
using Step.CmsConnectGateway.Events;
using Step.CmsConnectGateway.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Step.CmsConnectGateway
{
    /// <summary>
    /// Adapter class for Remote operation over the CmsConnectGateway device
    /// </summary>
    public class GatewayAdapter : IDisposable
    {
        /*bash script command*/
        private const string SSH_SET_PROXY_COMMAND = "sudo ./setProxy.sh ";
        private const string SSH_SET_DNSIP_COMMAND = "sudo ./setDnsIp.sh ";
        private const string SSH_SET_DNSSUFFIX_COMMAND = "sudo ./setDnsSuffix.sh ";
        /// <summary>
        /// Each command ends with a space so arguments can be appended directly. The scripts are
        /// run through sudo with a path relative to the SSH session's working directory.
        /// </summary>
        private const string SSH_SET_NETWORK_COMMAND = "sudo ./setNetwork.sh ";
        private const string SSH_GET_NETWORK_COMMAND = "sudo ./getNetworkConfiguration.sh ";
        private const string SSH_GET_PROXY_COMMAND = "sudo ./getProxyConfiguration.sh ";
        private const string SSH_TEST_CONNECTION_COMMAND = "sudo ./testConnection.sh ";
        private const string SSH_GW_REBOOT_COMMAND = "sudo ./gatewayReboot.sh ";

        /*label for decode command result*/
        private const string IP_ADDR_LABEL = "IP_ADDRESS=";
        /// <summary>
        /// Read-back output is parsed line by line. A line starting with one of these labels
        /// carries the value after it, and all other lines are ignored.
        /// </summary>
        private const string GATEWAY_LABEL = "DEFAULT_GATEWAY=";
        private const string DNSIP_LABEL = "DNS_IP=";
        private const string DNSSUFFIX_LABEL = "DNS_SUFFIX=";

        private const string PROXY_ADDR_LABEL = "PROXY=";
        private const string NO_PROXY_LABEL = "NO_PROXY=";

        /// <summary>
        /// This is the value the device reports for an unset field. Decoding maps it to null, or to
        /// hasProxy false for the proxy address.
        /// </summary>
        private const string UNDEF_VALUE = "none";

        /*connection status value*/
        private const string CONNECTION_OK_VALUE = "OK";
        private const string CONNECTION_NOWEB_VALUE = "NO_WEB"; //web address
        /// <summary>
        /// The test script's output is decoded one line at a time, and the last recognised line
        /// decides the result.
        /// </summary>
        private const string CONNECTION_NOPORT_VALUE = "NO_PORTS"; //ports 500 and 4500

        /*reboot time*/
        private const int REBOOT_MINUTES_MAX = 2; //max amount of time for reboot
        /// <summary>
        /// Both reboot wait loops share one two-minute budget. The 500 ms pause is applied between
        /// connection attempts.
        /// </summary>
        private const int REBOOT_MSWAIT_BETWEEN_OP = 500; //amount of time to wait between disconnection-connection operation

        private String host;
        private String username;
        private string password;

        /// <summary>
        /// Constructor
        /// default host = localhost
        /// default UID = root
        /// default PASSWORD = root
        /// </summary>
        public GatewayAdapter()
        {
            // These credentials are used whenever Setup has not been called.
            this.host = "localhost";
            this.username = "root";
            this.password = "root";
        }

        /// <summary>
        /// Constructor
        /// determinate hostname, username and password to connect with the gateway
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public GatewayAdapter(String hostname, String username, string password)
        {
            Setup(hostname, username, password);
        }

        /// <summary>
        /// Method to setup hostname, username and password to connect with the gateway
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void Setup(String hostname, String username, string password)
        {
            // Each field is assigned right after its own check, so a null username still leaves
            // the new host stored while keeping the previous username and password.
            if (hostname == null)
            {
                throw new NullReferenceException("hostname is mandatory");
            }
            this.host = hostname;
            if (username == null)
            {
                throw new NullReferenceException("username is mandatory");
            }
            this.username = username;
            if (password == null)
            {
                throw new NullReferenceException("password is mandatory");
            }
            this.password = password;
        }

        /// <summary>
        /// Method to write on the device Proxy configuration
        /// </summary>
        /// <param name="proxyConfiguration"></param>
        public void WriteGatewayProxyConfiguration(GatewayProxyConfiguration proxyConfiguration)
        {
            String sshCommand = GenerateSshProxyCommand(proxyConfiguration);
            this.SendSSHCommand(sshCommand);
        }

        /// <summary>
        /// Method to write on the device Network configuration
        /// </summary>
        /// <param name="networkConfiguration"></param>
        public void WriteGatewayNetworkConfiguration(GatewayNetworkConfiguration networkConfiguration)
        {
            // All three commands are built before any is sent, so a build error such as
            // IPNetwork.Parse failing leaves the device untouched. They run in one SSH session in
            // the order network, DNS, suffix, and stop at the first non-zero exit status.
            String sshCommandNetwork = GenerateSshNetworkCommand(networkConfiguration);
            String sshCommandDns = GenerateSshDnsCommand(networkConfiguration);
            String sshCommandSuffix = GenerateSshDnsSuffixCommand(networkConfiguration);
            this.SendSSHCommand(new List<String>() { sshCommandNetwork, sshCommandDns, sshCommandSuffix });
        }


        /// <summary>
        /// Method to read device Network configuration
        /// </summary>
        /// <returns>GatewayNetworkConfiguration</returns>
        public GatewayNetworkConfiguration ReadGatewayNetworkConfiguration()
        {
            // Connection failures, a non-zero exit status and unreadable output lines all surface
            // as GatewayException.
            return this.ElaborateConfigFromSshNetworkCommand(this.SendSSHCommand(SSH_GET_NETWORK_COMMAND));
        }


        /// <summary>
        /// Method to read device Proxy configuration
        /// </summary>
        /// <returns>GatewayProxyConfiguration</returns>
        public GatewayProxyConfiguration ReadGatewayProxyConfiguration()
        {
            return this.ElaborateConfigFromSshProxyCommand(this.SendSSHCommand(SSH_GET_PROXY_COMMAND));
        }

        /// <summary>
        /// Method to read device connection status
        /// </summary>
        /// <param name="timeout">Maximum time of each test</param>
        /// <returns>GatewayConnectionStatus</returns>
        public GatewayConnectionStatus TestGatewayConnection(int timeout)
        {
            // Zero passes this check. The value is appended to the command as text.
            if (timeout < 0)
            {
                throw new ArgumentOutOfRangeException("Timeout must be > 0");
            }
            return this.ElaborateTestConnectionCommand(this.SendSSHCommand(SSH_TEST_CONNECTION_COMMAND + timeout));
        }


        /// <summary>
        /// Method to run asyn command to be executed after the gateway physically reboots
        /// specify a timeout in second to be executed before the actual reboot
        /// </summary>
        /// <param name="delay">time to wait for reboot</param>
        /// <param name="handler">method that it will be called at the end of reboot</param>
        public void RebootGatewayAsync(int delay, EventHandler<GatewayRebootEventHandlerArgs> handler)
        {
            // Zero passes this check. The reboot runs on a separate task, and its failures reach
            // the handler through the event arguments instead of being thrown to the caller.
            if (delay < 0)
            {
                throw new ArgumentOutOfRangeException("Delay must be > 0");
            }

            //To perform operation, must disconnect immediately from host after the operation and wait for reboot
            Action<int, EventHandler<GatewayRebootEventHandlerArgs>> operation = delegate (int del, EventHandler<GatewayRebootEventHandlerArgs> hand)
            {
                GatewayRebootEventHandlerArgs arguments = new GatewayRebootEventHandlerArgs();
                try
                {
                    this.SendSSHReboot(del);
                }
                catch (Exception e)
                {
                    arguments.errorStatus = true;
                    arguments.errorMessage = e.Message;
                }
                // The handler runs on the task's thread once both reboot phases have finished or
                // failed. A null handler throws here inside the task.
                hand(this, arguments);
            };

            // The task is not returned, so callers learn of completion only through the handler.
            Task T1 = new Task(() => operation(delay, handler));
            T1.Start();
        }


        /// <summary>
        /// Method to run command to be executed after the gateway physically reboots
        /// specify a timeout in second to be executed before the actual reboot
        /// </summary>
        /// <param name="delay">time to wait for reboot</param>
        public void RebootGateway(int delay)
        {
            if (delay < 0)
            {
                throw new ArgumentOutOfRangeException("Delay must be > 0");
            }
            // This blocks the caller for the delay plus five seconds, then for up to two more
            // minutes while the gateway goes down and comes back.
            this.SendSSHReboot(delay);
        }

        /// <summary>
        /// Method to free resources
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Method to decode the adapter as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "CmsConnectAdapter - Host:" + host;
        }

        /*from here private methods*/

        /// <summary>
        /// Method to generate the equivalent ssh command
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        string GenerateSshProxyCommand(GatewayProxyConfiguration configuration)
        {
            // Resulting shape: setProxy.sh 'user':'pass'@'host':8080 'a,b'. The quoted pieces and
            // the bare ':' and '@' join into one shell word. Without a proxy, only the script name
            // is sent.
            StringBuilder builder = new StringBuilder(SSH_SET_PROXY_COMMAND);
            if (configuration.hasProxy)
            {
                // Credentials are written only when both are non-blank, and one without the other
                // is dropped.
                if (!String.IsNullOrWhiteSpace(configuration.username) && !String.IsNullOrWhiteSpace(configuration.password))
                {
                    builder.Append(QuoteShellArgument(configuration.username)).Append(":").Append(QuoteShellArgument(configuration.password)).Append("@");
                }
                builder.Append(QuoteShellArgument(configuration.address)).Append(":").Append(configuration.port).Append(" ");
                if (configuration.noproxyAddresses != null)
                {
                    // The no-proxy list becomes a second argument. An empty collection still adds
                    // '' as an empty argument.
                    builder.Append(QuoteShellArgument(String.Join(",", configuration.noproxyAddresses)));
                }
            }
            return builder.ToString();

        }

        /// <summary>
        /// Method to generate the equivalent ssh command
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        string GenerateSshNetworkCommand(GatewayNetworkConfiguration configuration)
        {
            StringBuilder builder = new StringBuilder(SSH_SET_NETWORK_COMMAND);
            if (configuration.hasDhcp)
            {
                builder.Append("DHCP");
            }
            else
            {
                // Both addresses must be non-null here, which the builder enforces whenever DHCP
                // is off.
                IPNetwork ipnet = IPNetwork.Parse(configuration.ipAddress, configuration.netMaskAddress);
                builder.Append(configuration.ipAddress).Append("/").Append(ipnet.Cidr).Append(" ");
                // Without a gateway, the command ends after the prefix length and a trailing
                // space.
                if (configuration.defaultGatewayAddress != null)
                {
                    builder.Append(configuration.defaultGatewayAddress);
                }

            }
            return builder.ToString();
        }

        /// <summary>
        /// Method to generate the equivalent ssh command
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        string GenerateSshDnsCommand(GatewayNetworkConfiguration configuration)
        {
            StringBuilder builder = new StringBuilder(SSH_SET_DNSIP_COMMAND);
            if (configuration.dnsAddresses != null)
            {
                builder.Append(string.Join(",", configuration.dnsAddresses));
            }
            return builder.ToString();
        }


        /// <summary>
        /// Method to generate the equivalent ssh command
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        string GenerateSshDnsSuffixCommand(GatewayNetworkConfiguration configuration)
        {
            StringBuilder builder = new StringBuilder(SSH_SET_DNSSUFFIX_COMMAND);
            if (configuration.dnsPrefixes != null)
            {
                string prefixes = String.Join(",", configuration.dnsPrefixes);
                // An empty collection joins to an empty string and adds no argument, the same as
                // null.
                if (prefixes.Length > 0)
                {
                    builder.Append(QuoteShellArgument(prefixes));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Method to quote a value as a single shell argument
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        string QuoteShellArgument(string value)
        {
            // The value is wrapped in single quotes, and each embedded quote becomes '\'' (close,
            // escaped quote, reopen). For example, o'k becomes 'o'\''k', one literal shell word.
            // Null becomes ''.
            return "'" + (value ?? "").Replace("'", "'\\''") + "'";
        }


        /// <summary>
        /// Method to decode the lines readen from the device using Network command
        /// </summary>
        /// <param name="lines">The lines readen</param>
        /// <returns></returns>
        GatewayNetworkConfiguration ElaborateConfigFromSshNetworkCommand(List<String> lines)
        {
            // Fields whose label never appears keep their defaults: hasDhcp false and null
            // addresses. A later line with the same label overwrites an earlier one, and leading
            // whitespace stops a label from matching.
            GatewayNetworkConfiguration configuration = new GatewayNetworkConfiguration();

            foreach (String line in lines)
            {
                if (line.StartsWith(IP_ADDR_LABEL))
                {
                    this.DecodeNetworkIPAddress(line.Remove(0, IP_ADDR_LABEL.Length).Trim(), ref configuration);
                }
                else if (line.StartsWith(GATEWAY_LABEL))
                {
                    this.DecodeNetworkDefGateway(line.Remove(0, GATEWAY_LABEL.Length).Trim(), ref configuration);
                }
                else if (line.StartsWith(DNSIP_LABEL))
                {
                    this.DecodeNetworkDnsIp(line.Remove(0, DNSIP_LABEL.Length).Trim(), ref configuration);
                }
                else if (line.StartsWith(DNSSUFFIX_LABEL))
                {
                    this.DecodeNetworkDnsPrefix(line.Remove(0, DNSSUFFIX_LABEL.Length).Trim(), ref configuration);
                }
            }
            return configuration;
        }



        /// <summary>
        /// Method to decode the lines readen from the device using Proxy command
        /// </summary>
        /// <param name="lines">The lines readen</param>
        /// <returns></returns>
        GatewayProxyConfiguration ElaborateConfigFromSshProxyCommand(List<String> lines)
        {
            GatewayProxyConfiguration configuration = new GatewayProxyConfiguration();

            foreach (String line in lines)
            {
                if (line.StartsWith(PROXY_ADDR_LABEL))
                {
                    this.DecodeProxyAddress(line.Remove(0, PROXY_ADDR_LABEL.Length).Trim(), ref configuration);
                }
                else if (line.StartsWith(NO_PROXY_LABEL))
                {
                    this.DecodeNoProxyUrls(line.Remove(0, NO_PROXY_LABEL.Length).Trim(), ref configuration);
                }
            }
            return configuration;
        }

        /// <summary>
        /// Method to decode the lines readen from the device using test connection command
        /// </summary>
        /// <param name="lines">The lines readen</param>
        /// <returns></returns>
        GatewayConnectionStatus ElaborateTestConnectionCommand(List<String> lines)
        {
            // Blank lines are skipped, and every other line must be a known status or
            // GatewayException is thrown. Empty output reports OK.
            GatewayConnectionStatus status = GatewayConnectionStatus.OK;
            foreach (String line in lines)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    this.DecodeConnectionStatus(line.Trim(), ref status);
                }
            }
            return status;
        }

        /// <summary>
        /// Method to decode the IP address values
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="configuration"></param>
        private void DecodeNetworkIPAddress(String stringValue, ref GatewayNetworkConfiguration configuration)
        {
            if (stringValue == "DHCP")
            {
                configuration.hasDhcp = true;
                return;
            }
            else
            {
                configuration.hasDhcp = false;
            }
            if (!stringValue.Contains('/'))
            {
                throw new GatewayException("Internal Gateway Error during read (bad format): " + IP_ADDR_LABEL + stringValue);
            }
            String[] values = stringValue.Split('/');
            if (values.Length != 2)
            {
                throw new GatewayException("Internal Gateway Error during read (bad format): " + IP_ADDR_LABEL + stringValue);
            }
            IPAddress ipAddr;
            if (!EvaluateIPV4(values[0], out ipAddr))
            {
                throw new GatewayException("Internal Gateway Error during read (bad format): " + IP_ADDR_LABEL + stringValue);
            }
            IPNetwork network;
            // The whole "address/prefix" text is parsed again only to derive the mask from the
            // prefix length. The address itself comes from EvaluateIPV4.
            if (!IPNetwork.TryParse(stringValue, out network))
            {
                throw new GatewayException("Internal Gateway Error during read (bad format): " + IP_ADDR_LABEL + stringValue);
            }
            configuration.ipAddress = ipAddr;
            configuration.netMaskAddress = network.Netmask;
        }

        /// <summary>
        /// Method to decode the Default Gateway values
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="configuration"></param>
        private void DecodeNetworkDefGateway(String stringValue, ref GatewayNetworkConfiguration configuration)
        {

            // "none" means no default gateway.
            if (stringValue == UNDEF_VALUE)
            {
                configuration.defaultGatewayAddress = null;
                return;
            }

            IPAddress ipAddr;
            if (!EvaluateIPV4(stringValue, out ipAddr))
            {
                throw new GatewayException("Internal Gateway Error during read (bad format): " + GATEWAY_LABEL + stringValue);
            }
            configuration.defaultGatewayAddress = ipAddr;
        }

        /// <summary>
        /// Method to decode the DNS IP values
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="configuration"></param>
        private void DecodeNetworkDnsIp(String stringValue, ref GatewayNetworkConfiguration configuration)
        {
            if (stringValue == UNDEF_VALUE)
            {
                configuration.dnsAddresses = null;
                return;
            }

            // Values are space-separated. Repeated spaces produce empty pieces, which are skipped,
            // so an empty value yields an empty list rather than null.
            String[] sValues = stringValue.Split(' ');
            if (sValues.Length == 0)
            {
                configuration.dnsAddresses = null;
                return;
            }
            else
            {
                IPAddress ipAddr;
                List<IPAddress> listAddr = new List<IPAddress>();
                foreach (string str in sValues)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        if (!EvaluateIPV4(str, out ipAddr))
                        {
                            throw new GatewayException("Internal Gateway Error during read (bad format): " + DNSIP_LABEL + stringValue);
                        }
                        listAddr.Add(ipAddr);
                    }
                }

                configuration.dnsAddresses = listAddr;
            }

        }

        /// <summary>
        /// Method to decode the DNS prefixes values
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="configuration"></param>
        private void DecodeNetworkDnsPrefix(String stringValue, ref GatewayNetworkConfiguration configuration)
        {
            if (stringValue == UNDEF_VALUE)
            {
                configuration.dnsPrefixes = null;
                return;
            }

            String[] sValues = stringValue.Split(' ');
            if (sValues.Length == 0)
            {
                configuration.dnsPrefixes = null;
                return;
            }
            else
            {
                // Empty pieces from repeated spaces are dropped, so an empty value gives an empty
                // list.
                configuration.dnsPrefixes = sValues.Where(X => !string.IsNullOrEmpty(X)).ToList();
            }
        }

        /// <summary>
        /// Method to decode the Proxy address and port values
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="configuration"></param>
        private void DecodeProxyAddress(String stringValue, ref GatewayProxyConfiguration configuration)
        {
            // Accepted shapes are host:port and user:pass@host:port. Any value other than "none"
            // turns the proxy on.
            if (stringValue == UNDEF_VALUE)
            {
                configuration.hasProxy = false;
                return;
            }
            else
            {
                configuration.hasProxy = true;
            }

            if (!stringValue.Contains("@"))
            {
                configuration.username = null;
                configuration.password = null;

                if (!stringValue.Contains(':'))
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }

                String[] splitString = stringValue.Split(':');
                if (splitString.Length != 2)
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                configuration.address = splitString[0];
                uint port;
                if (!uint.TryParse(splitString[1], out port))
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                configuration.port = port;
            }
            else
            {
                // Exactly one '@' is allowed, so a password containing '@' or ':' cannot be read
                // back and throws.
                String[] splitAtString = stringValue.Split('@');
                if (splitAtString.Length != 2)
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }

                if (!splitAtString[0].Contains(':'))
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                if (!splitAtString[1].Contains(':'))
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                String[] splitString1 = splitAtString[0].Split(':');
                String[] splitString2 = splitAtString[1].Split(':');
                if (splitString1.Length != 2)
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                if (splitString2.Length != 2)
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                configuration.username = splitString1[0];
                configuration.password = splitString1[1];
                configuration.address = splitString2[0];
                uint port;
                if (!uint.TryParse(splitString2[1], out port))
                {
                    throw new GatewayException("Internal Gateway Error during read (bad format): " + PROXY_ADDR_LABEL + stringValue);
                }
                configuration.port = port;
            }
        }


        /// <summary>
        /// Method to decode the noProxy addresses value
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="configuration"></param>
        private void DecodeNoProxyUrls(String stringValue, ref GatewayProxyConfiguration configuration)
        {
            if (stringValue == UNDEF_VALUE)
            {
                configuration.noproxyAddresses = null;
                return;
            }
            // Surrounding double quotes are stripped before splitting on commas. Entries are
            // trimmed, but empty ones are kept, so "\"a, b\"" gives [a, b].
            var values = stringValue.Trim(new char[] { '"' }).Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = values[i].Trim();
            }
            if (values.Length == 0)
            {
                configuration.noproxyAddresses = null;
                return;
            }

            configuration.noproxyAddresses = values.ToList();

        }

        /// <summary>
        /// Method to decode the Connection Status value
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="status"></param>
        private void DecodeConnectionStatus(String stringValue, ref GatewayConnectionStatus status)
        {
            // The match is exact and case-sensitive. Any other non-blank line throws.
            if (stringValue == CONNECTION_OK_VALUE)
            {
                status = GatewayConnectionStatus.OK;
            }
            else if (stringValue == CONNECTION_NOWEB_VALUE)
            {
                status = GatewayConnectionStatus.WEB_ERROR;
            }
            else if (stringValue == CONNECTION_NOPORT_VALUE)
            {
                status = GatewayConnectionStatus.PORT_ERROR;
            }
            else
            {
                throw new GatewayException("Internal Gateway Error during Connection-Test (bad format): " + stringValue);
            }
        }

        /// <summary>
        /// Method to evaluate an ip address (only v4)
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        bool EvaluateIPV4(String stringValue, out IPAddress address)
        {
            String regexString = "^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$";//ipv4
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regexString);
            if (regex.IsMatch(stringValue))
            {
                IPAddress.TryParse(stringValue, out address);
                return true;
            }
            else
            {
                address = new IPAddress(0);
                return false;
            }
        }


        /// <summary>
        /// Method to send SSH command to the device and wait for return values
        /// </summary>
        /// <param name="command">The SSH command</param>
        /// <returns></returns>
        List<String> SendSSHCommand(String command)
        {
            return this.SendSSHCommand(new List<String> { command });
        }

        /// <summary>
        /// Method to connect the CmsConnectGateway to send SSH command and wait for return value
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns></returns>
        List<String> SendSSHCommand(IEnumerable<String> command)
        {
            SshCommand sshCommand;
            List<string> output = new List<string>();
            // A new client is created per call, and all commands in one call share its session.
            SshClient client = new SshClient(this.host, this.username, this.password);
            // Catch order matters. The specific SSH.NET exceptions derive from SshException, so
            // they must stay above its clause, and GatewayException must come before the
            // catch-all.
            try
            {
                client.Connect();
                foreach (String cmd in command)
                {

                    sshCommand = client.RunCommand(cmd);
                    // Output is split on "\n" only. A trailing newline adds an empty line, which
                    // matches no label and is skipped by the status decoder.
                    output.AddRange(sshCommand.Result.Split(new string[] { "\n" }, StringSplitOptions.None));
                    // Commands earlier in the list have already run on the device when a later one
                    // fails.
                    if (sshCommand.ExitStatus != 0)
                    {
                        client.Disconnect();
                        throw new GatewayException("Internal Gateway Error: " + sshCommand.Error);
                    }
                }
                client.Disconnect();
            }
            catch (SocketException)
            {
                throw new GatewayException("Connection Error: " + " - Host:" + host); //possible wrong address
            }
            catch (SshConnectionException)
            {
                throw new GatewayException("Connection Error: " + " - Host:" + host);//possible wrong address
            }
            catch (ProxyException)
            {
                throw new GatewayException("Proxy Error: " + " - Host:" + host);
            }
            catch (SshAuthenticationException)
            {
                throw new GatewayException("Authentication Error: " + " - Host:" + host);//possible wrong username-password
            }
            catch (SshException)
            {
                throw new GatewayException("Internal command Error: " + " - Host:" + host);//possible wrong command
            }
            catch (GatewayException e)
            {
                // The GatewayException thrown inside the try lands here, so it is passed on with
                // its message instead of reaching the catch-all as an unknown error.
                throw new GatewayException(e.Message);
            }
            catch (Exception e)
            {
                throw new GatewayException("Unknown Error: " + e);
            }
            return output;
        }

        /// <summary>
        /// Method to send SSH command to the device and wait for reboot
        /// </summary>
        /// <param name="seconds">The timeout for reboot command</param>
        /// <returns></returns>
        void SendSSHReboot(int seconds)
        {
            // The delay is passed to the reboot script. The sleep adds five seconds before
            // probing, for example a delay of 10 gives 15000 ms.
            this.SendSSHCommand(SSH_GW_REBOOT_COMMAND + seconds);
            Thread.Sleep((seconds + 5) * 1000);
            // The two-minute limit covers both loops together and is counted from here, not from
            // when the command was sent.
            DateTime tfirst = DateTime.Now;
            SshClient client = new SshClient(this.host, this.username, this.password);
            bool disconnected = false;
            //wait for unreachability of gateway
            do
            {
                try
                {
                    //From here operations that should raise an exception in case of rebooting gateway
                    if ((DateTime.Now - tfirst) > TimeSpan.FromMinutes(REBOOT_MINUTES_MAX))
                    {
                        // This is thrown inside the try and passed on by the GatewayException
                        // catch below, keeping its message.
                        throw new GatewayException("Timeout Error during reboot - Gateway has never been rebooted");
                    }
                    // Phase one: a successful connect and disconnect means the gateway is still
                    // up, so the loop repeats. The first SSH or socket failure is taken as the
                    // gateway going down.
                    client.Connect();
                    Thread.Sleep(REBOOT_MSWAIT_BETWEEN_OP);
                    client.Disconnect();
                }
                catch (SocketException)
                {
                    disconnected = true;//gateway is rebooting
                }
                catch (SshConnectionException)
                {
                    disconnected = true;//gateway is rebooting
                }
                catch (SshException)
                {
                    disconnected = true;//gateway is rebooting
                }
                catch (GatewayException e)
                {
                    throw new GatewayException(e.Message);
                }
                catch (Exception e)
                {
                    throw new GatewayException("Unknown Error during reboot: " + e);
                }


            } while (!disconnected);

            //wait for recover of gateway
            bool connected = false;
            do
            {
                try
                {
                    //From here operations that should raise an exception in case of rebooting gateway
                    if ((DateTime.Now - tfirst) > TimeSpan.FromMinutes(REBOOT_MINUTES_MAX))
                    {
                        throw new GatewayException("Timeout Error during reboot - Gateway not found during reboot");
                    }
                    // Phase two: attempts repeat every 500 ms until a connection succeeds. That
                    // session is closed after the loop.
                    client.Connect();
                    connected = true;//gateway is arrived - exiting from the loop
                }
                catch (SocketException)
                {
                    Thread.Sleep(REBOOT_MSWAIT_BETWEEN_OP);
                }
                catch (SshConnectionException)
                {
                    Thread.Sleep(REBOOT_MSWAIT_BETWEEN_OP);//wait for reboot
                }
                catch (SshException)
                {
                    Thread.Sleep(REBOOT_MSWAIT_BETWEEN_OP);//wait for reboot
                }
                catch (GatewayException e)
                {
                    throw new GatewayException(e.Message);
                }
                catch (Exception e)
                {
                    throw new GatewayException("Unknown Error during reboot: " + e);
                }

            } while (!connected);
            client.Disconnect();
            return;
        }
    }
}
