using System;

namespace Step.CmsConnectGateway.Events
{
    /// <summary>
    /// EventHandler called at Reboot operation completion
    /// In case of async reboot, this method is called when the gateway has been detected at startup and ready to advertising 
    /// </summary>
    public class GatewayRebootEventHandlerArgs : EventArgs
    {
        /// <summary>
        ///  status of operation - true if there is problems, false if OK
        /// </summary>
        public bool errorStatus { get; internal set; }

        /// <summary>
        /// messages of error
        /// </summary>
        public string errorMessage { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GatewayRebootEventHandlerArgs()
        {
            // The defaults describe success. The reboot operation sets errorStatus and copies the
            // exception message only when the reboot fails.
            this.errorStatus = false;
            this.errorMessage ="";
        }
    }
}
