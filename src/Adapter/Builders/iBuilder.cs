/*
 * Validation helpers shared by the network and proxy builders, which call them from
 * GenerateConfiguration (and the proxy Address overload) and let the exceptions propagate. Address
 * checks throw ArgumentException; null and space checks throw FormatException naming the
 * parameter.
 */
using System;
using System.Net;

namespace Step.CmsConnectGateway.Builders
{
    public abstract class iBuilder
    {
        internal void CheckIpAddress(IPAddress ipAddress)
        {
            // Only the first four bytes are inspected, so for IPv4 this rejects exactly 0.0.0.0.
            var ipbytes = ipAddress.GetAddressBytes();
            if ((ipbytes[0] == 0) && (ipbytes[1] == 0) && (ipbytes[2] == 0) && (ipbytes[3] == 0))
            {
                throw new ArgumentException("IP must be different from 0.0.0.0");
            }
        }

        internal void CheckNetmaskAddress(IPAddress netmaskAddress)
        {
            var ipbytes = netmaskAddress.GetAddressBytes();
            if ((ipbytes[0] == 0) && (ipbytes[1] == 0) && (ipbytes[2] == 0) && (ipbytes[3] == 0))
            {
                throw new ArgumentException("NETMASK must be different from 0.0.0.0");
            }
            if (ipbytes[0] == 0)
            {
                throw new ArgumentException("NETMASK starting address must be different from 0. Eg: xx.0.0.0 ");
            }
        }

        internal void CheckNotNull(object objToCheck, string paramName)
        {
            if (objToCheck == null)
                throw new FormatException("BAD FORMAT - param \"" + paramName + "\" is mandatory");
        }

        /// <summary>
        /// Only the plain space is tested, and a null string fails inside Contains rather than
        /// here, so callers test null first.
        /// </summary>
        internal void CheckNoEmptySpaces(string strToCheck, string paramName)
        {
            if (strToCheck.Contains(" "))
                throw new FormatException("BAD FORMAT - param \"" + paramName + "\" must be without empty spaces");
        }

        bool EvaluateIPV4(string stringValue, out IPAddress address)
        {
            var regexString = "^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$"; //only IPV4 supported
            var regex = new System.Text.RegularExpressions.Regex(regexString);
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
    }
}
