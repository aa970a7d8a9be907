namespace Step.CmsConnectGateway
{
    /// <summary>
    /// Enum for 3 possible values of Gateway connection test
    /// </summary>
    public enum GatewayConnectionStatus
    {
        /*server AP connection is OK*/
        OK = 0,
        /*not able to reach APoD web service*/
        WEB_ERROR = 1,
        /*not able to open ports 500 and 4500 with APoD server*/
        PORT_ERROR = 2
    };
}
