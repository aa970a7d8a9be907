/*
 * Runs a command-line walk-through against one gateway: it reads both configurations, writes fixed
 * network and proxy settings made by the two builders, reads them back, runs a connection test,
 * then reboots and waits for the callback with the outcome. Host, user and password come from the
 * three arguments and feed a single GatewayAdapter that serves every call. Exit code 2 means wrong
 * arguments. Exit code 1 means a caught failure or a reboot that reported an error, and 0 means
 * success.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Step.CmsConnectGateway.Events;
using Step.CmsConnectGateway.Exceptions;

namespace Step.CmsConnectGateway.Example
{
    /// <summary>
    /// Example: reads, writes and reads back the configuration of a CmsConnectGateway, tests its connection and reboots it
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- HOST USER PASSWORD");
                // Returning 2 keeps a usage error apart from the runtime failures below, which
                // return 1.
                return 2;
            }
            try
            {
                GatewayAdapter adapter = new GatewayAdapter(args[0], args[1], args[2]);
                Print("network configuration", adapter.ReadGatewayNetworkConfiguration());
                Print("proxy configuration", adapter.ReadGatewayProxyConfiguration());

                // IPAddress.Parse throws FormatException on a malformed literal, and the builders
                // reject bad values with FormatException or ArgumentException, so the filtered
                // catch below covers both.
                adapter.WriteGatewayNetworkConfiguration(new GatewayNetworkConfigurationBuilder()
                    .IpAddress(IPAddress.Parse("192.168.1.50")).NetMaskAddress(IPAddress.Parse("255.255.255.0"))
                    .DefaultGatewayAddress(IPAddress.Parse("192.168.1.1"))
                    .DnsAddresses(new[] { IPAddress.Parse("192.168.1.2"), IPAddress.Parse("8.8.8.8") })
                    .DnsPrefixes(new[] { "plant.example.com", "example.com" })
                    .GenerateConfiguration());
                adapter.WriteGatewayProxyConfiguration(new GatewayProxyConfigurationBuilder()
                    .HasProxy(true).Address("proxy.example.com").Port(3128).Username("operator").Password("secret")
                    .NoproxyAddresses(new[] { "localhost", "192.168.1.2" })
                    .GenerateConfiguration());
                Print("network configuration written", adapter.ReadGatewayNetworkConfiguration());
                Print("proxy configuration written", adapter.ReadGatewayProxyConfiguration());

                Console.WriteLine("connection test: " + adapter.TestGatewayConnection(5));

                Console.WriteLine("rebooting...");
                TaskCompletionSource<GatewayRebootEventHandlerArgs> rebooted = new TaskCompletionSource<GatewayRebootEventHandlerArgs>();
                // The handler completes the TaskCompletionSource, and reading Task.Result on the
                // next line blocks Main until the reboot callback has run.
                adapter.RebootGatewayAsync(1, (sender, reboot) => rebooted.SetResult(reboot));
                GatewayRebootEventHandlerArgs result = rebooted.Task.Result;
                Console.WriteLine("reboot: errorStatus " + result.errorStatus + ", errorMessage \"" + result.errorMessage + "\"");
                // An errorStatus of true means the reboot failed, so it maps to exit code 1.
                return result.errorStatus ? 1 : 0;
            }
            catch (Exception e) when (e is GatewayException || e is FormatException || e is ArgumentException)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        static void Print(string title, object configuration)
        {
            // The text comes from the configuration object's own ToString.
            Console.WriteLine("-- " + title + Environment.NewLine + configuration + Environment.NewLine);
        }
    }
}
