using System;

namespace Step.CmsConnectGateway.Exceptions
{
    /// <summary>
    /// Exception class for GatewayAdapter class
    /// </summary>
    public class GatewayException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public GatewayException(string message) : base(message)
        {
        }
    }
}
