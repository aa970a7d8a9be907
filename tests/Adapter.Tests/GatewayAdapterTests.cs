/*
 * Integration tests that drive GatewayAdapter against a device answering on the loopback address
 * with the credentials given in Adapter(). The write tests compare the ToString output of the
 * written configuration with what is read back, then switch the mode off and check which fields
 * come back cleared. The connection test opens local TCP listeners one stage at a time to change
 * what the device can reach. The reboot test times the blocking variant and the callback variant.
 * The failure test checks which error prefix each kind of failure produces.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Step.CmsConnectGateway;
using Step.CmsConnectGateway.Events;
using Step.CmsConnectGateway.Exceptions;
using Xunit;

namespace Step.CmsConnectGateway.Tests
{
    /// <summary>
    /// Jobs of GatewayAdapter against the stand-in device of stubs/gateway, started with its default settings
    /// (user gateway, password gateway, APoD server 127.0.0.1 web port 443). One at a time: a reboot takes it down.
    /// </summary>
    [Collection("gateway")]
    public class GatewayAdapterTests
    {
        /// <summary>
        /// The listeners below bind IPAddress.Loopback, the same address, so the device is expected
        /// to run on this machine.
        /// </summary>
        const string Host = "127.0.0.1";

        static GatewayAdapter Adapter()
        {
            return new GatewayAdapter(Host, "gateway", "gateway");
        }

        [Fact]
        public void NetworkConfigurationIsWrittenAndReadBack()
        {
            GatewayAdapter adapter = Adapter();
            GatewayNetworkConfiguration written = new GatewayNetworkConfigurationBuilder()
                .IpAddress(IPAddress.Parse("192.168.10.20")).NetMaskAddress(IPAddress.Parse("255.255.252.0"))
                .DefaultGatewayAddress(IPAddress.Parse("192.168.10.1"))
                .DnsAddresses(new[] { IPAddress.Parse("8.8.8.8"), IPAddress.Parse("1.1.1.1") })
                .DnsPrefixes(new[] { "corp.example.com", "example.org" })
                .GenerateConfiguration();

            adapter.WriteGatewayNetworkConfiguration(written);
            // Comparing ToString output covers only the fields that ToString prints, and the proxy
            // test shows that the password is not one of them.
            Assert.Equal(written.ToString(), adapter.ReadGatewayNetworkConfiguration().ToString());

            // After switching to DHCP, the read-back DNS lists are null as well, not just the
            // static addresses.
            adapter.WriteGatewayNetworkConfiguration(new GatewayNetworkConfigurationBuilder().HasDhcp(true).GenerateConfiguration());
            GatewayNetworkConfiguration read = adapter.ReadGatewayNetworkConfiguration();
            Assert.True(read.hasDhcp);
            Assert.Null(read.ipAddress);
            Assert.Null(read.dnsAddresses);
            Assert.Null(read.dnsPrefixes);
        }

        [Fact]
        public void ProxyConfigurationIsWrittenAndReadBack()
        {
            GatewayAdapter adapter = Adapter();
            GatewayProxyConfiguration written = new GatewayProxyConfigurationBuilder()
                .HasProxy(true).Address("proxy.example.com").Port(3128).Username("proxyuser").Password("p4$$w0rd")
                .NoproxyAddresses(new[] { "localhost", "10.0.0.1" })
                .GenerateConfiguration();

            adapter.WriteGatewayProxyConfiguration(written);
            GatewayProxyConfiguration read = adapter.ReadGatewayProxyConfiguration();
            Assert.Equal(written.ToString(), read.ToString());
            // The password is checked on its own because ToString leaves it out, as the next
            // assertion requires.
            Assert.Equal("p4$$w0rd", read.password);
            Assert.DoesNotContain("p4$$w0rd", read.ToString());

            adapter.WriteGatewayProxyConfiguration(new GatewayProxyConfigurationBuilder().HasProxy(false).GenerateConfiguration());
            read = adapter.ReadGatewayProxyConfiguration();
            Assert.False(read.hasProxy);
            Assert.Null(read.noproxyAddresses);
        }

        [Fact]
        public void ConnectionTestReportsWhatTheDeviceReaches()
        {
            GatewayAdapter adapter = Adapter();
            Assert.Throws<ArgumentOutOfRangeException>(() => adapter.TestGatewayConnection(-1));
            // A negative argument is refused before any request. With nothing listening locally,
            // the device reports WEB_ERROR.
            Assert.Equal(GatewayConnectionStatus.WEB_ERROR, adapter.TestGatewayConnection(2));

            // Starting only the first listener gives PORT_ERROR, and all three are needed for OK.
            // The finally block frees the ports even when an assertion fails, so later tests can
            // bind them.
            TcpListener[] listeners = new[] { 443, 500, 4500 }.Select(port => new TcpListener(IPAddress.Loopback, port)).ToArray();
            try
            {
                listeners[0].Start();
                Assert.Equal(GatewayConnectionStatus.PORT_ERROR, adapter.TestGatewayConnection(2));
                listeners[1].Start();
                listeners[2].Start();
                Assert.Equal(GatewayConnectionStatus.OK, adapter.TestGatewayConnection(2));
            }
            finally
            {
                foreach (TcpListener listener in listeners)
                {
                    listener.Stop();
                }
            }
        }

        [Fact]
        public async Task RebootWaitsForTheDeviceToGoDownAndComeBack()
        {
            GatewayAdapter adapter = Adapter();
            // Both reboot variants validate the argument synchronously, before any callback
            // exists.
            Assert.Throws<ArgumentOutOfRangeException>(() => adapter.RebootGateway(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => adapter.RebootGatewayAsync(-1, (sender, args) => { }));

            Stopwatch watch = Stopwatch.StartNew();
            adapter.RebootGateway(1);
            // The blocking reboot returns only after at least 10 seconds. The read on the next
            // line then shows the device is answering again.
            Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(10), "returned after " + watch.Elapsed);
            adapter.ReadGatewayNetworkConfiguration();

            TaskCompletionSource<GatewayRebootEventHandlerArgs> done = new TaskCompletionSource<GatewayRebootEventHandlerArgs>();
            watch.Restart();
            adapter.RebootGatewayAsync(1, (sender, args) => done.SetResult(args));
            // The async variant must return in under a second. The three-minute WhenAny bound
            // makes a handler that never runs fail the test instead of hanging it.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(1), "returned after " + watch.Elapsed);
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromMinutes(3))));
            GatewayRebootEventHandlerArgs result = await done.Task;
            // When errorStatus is true, errorMessage becomes the assertion message.
            Assert.False(result.errorStatus, result.errorMessage);
            Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(10), "handler called after " + watch.Elapsed);
            adapter.ReadGatewayNetworkConfiguration();
        }

        [Fact]
        public void FailuresAreReportedAsGatewayExceptions()
        {
            // A null user surfaces as NullReferenceException from Setup, not as GatewayException.
            Assert.Throws<NullReferenceException>(() => Adapter().Setup(Host, null, "gateway"));

            GatewayException error = Assert.Throws<GatewayException>(() => new GatewayAdapter(Host, "gateway", "wrong").ReadGatewayNetworkConfiguration());
            Assert.StartsWith("Authentication Error", error.Message);

            error = Assert.Throws<GatewayException>(() => new GatewayAdapter("127.0.0.2", "gateway", "gateway").ReadGatewayNetworkConfiguration());
            Assert.StartsWith("Connection Error", error.Message);

            // The builder accepts "bad:address" because it has no space, so only the device
            // rejects it. The adapter reports that rejection as an Internal Gateway Error.
            GatewayProxyConfiguration refused = new GatewayProxyConfigurationBuilder().HasProxy(true).Address("bad:address").Port(3128).GenerateConfiguration();
            error = Assert.Throws<GatewayException>(() => Adapter().WriteGatewayProxyConfiguration(refused));
            Assert.StartsWith("Internal Gateway Error", error.Message);
        }
    }
}
