/*
 * Unit tests for the two configuration builders that need no device. Each test starts from a
 * helper that returns a builder which passes validation, overrides one setting, and checks one of
 * two outcomes. Either GenerateConfiguration throws the expected exception type, or it clears the
 * fields that the chosen mode makes irrelevant. FormatException marks a missing value or one
 * containing a space. ArgumentException marks a zero address or a netmask whose first octet is
 * zero.
 */
using System;
using System.Net;
using Step.CmsConnectGateway;
using Xunit;

namespace Step.CmsConnectGateway.Tests
{
    public class GatewayNetworkConfigurationBuilderTests
    {
        /// <summary>
        /// Every other field is valid here, so a failure can only come from the one setter a test
        /// calls afterwards, and that later call replaces the value set here.
        /// </summary>
        static GatewayNetworkConfigurationBuilder Static()
        {
            return new GatewayNetworkConfigurationBuilder()
                .IpAddress(IPAddress.Parse("192.168.1.10"))
                .NetMaskAddress(IPAddress.Parse("255.255.255.0"))
                .DefaultGatewayAddress(IPAddress.Parse("192.168.1.1"));
        }

        [Fact]
        public void StaticConfigurationNeedsIpNetmaskAndDefaultGateway()
        {
            // Each lambda calls the setter and GenerateConfiguration together, so the null may be
            // rejected in either place, but it must be rejected as FormatException.
            Assert.Throws<FormatException>(() => Static().IpAddress(null).GenerateConfiguration());
            Assert.Throws<FormatException>(() => Static().NetMaskAddress(null).GenerateConfiguration());
            Assert.Throws<FormatException>(() => Static().DefaultGatewayAddress(null).GenerateConfiguration());
        }

        [Fact]
        public void ZeroAddressesAndNetmaskStartingWithZeroAreRefused()
        {
            Assert.Throws<ArgumentException>(() => Static().IpAddress(IPAddress.Any).GenerateConfiguration());
            // One zero entry is enough to reject the DNS list, even when the other entry is valid.
            Assert.Throws<ArgumentException>(() => Static().DnsAddresses(new[] { IPAddress.Parse("8.8.8.8"), IPAddress.Any }).GenerateConfiguration());
            // The rejection comes from the zero first octet, even though the remaining octets form
            // an ordinary mask.
            Assert.Throws<ArgumentException>(() => Static().NetMaskAddress(IPAddress.Parse("0.255.255.0")).GenerateConfiguration());
        }

        [Fact]
        public void DhcpClearsIpNetmaskAndDefaultGateway()
        {
            // With DHCP on, the static values set by Static() are dropped silently rather than
            // refused.
            GatewayNetworkConfiguration configuration = Static().HasDhcp(true).GenerateConfiguration();

            Assert.True(configuration.hasDhcp);
            Assert.Null(configuration.ipAddress);
            Assert.Null(configuration.netMaskAddress);
            Assert.Null(configuration.defaultGatewayAddress);
        }

        [Fact]
        public void DnsSuffixWithSpaceIsRefused()
        {
            Assert.Throws<FormatException>(() => Static().DnsPrefixes(new[] { "example.com", "bad suffix" }).GenerateConfiguration());
        }
    }

    public class GatewayProxyConfigurationBuilderTests
    {
        /// <summary>
        /// Enables the proxy with every field filled, so each test can vary a single field.
        /// </summary>
        static GatewayProxyConfigurationBuilder Proxy()
        {
            return new GatewayProxyConfigurationBuilder().HasProxy(true).Address("proxy.example.com").Port(8080)
                .Username("user").Password("secret").NoproxyAddresses(new[] { "localhost" });
        }

        [Fact]
        public void NoProxyClearsEveryOtherField()
        {
            // Turning the proxy off discards everything else, and the unsigned port falls back to
            // 0u.
            GatewayProxyConfiguration configuration = Proxy().HasProxy(false).GenerateConfiguration();

            Assert.False(configuration.hasProxy);
            Assert.Null(configuration.address);
            Assert.Equal(0u, configuration.port);
            Assert.Null(configuration.username);
            Assert.Null(configuration.password);
            Assert.Null(configuration.noproxyAddresses);
        }

        [Fact]
        public void ProxyNeedsAnAddressWithoutSpaces()
        {
            // The string cast selects the string overload of Address, because the builder also
            // takes an IPAddress and a bare null would be ambiguous.
            Assert.Throws<FormatException>(() => Proxy().Address((string)null).GenerateConfiguration());
            Assert.Throws<FormatException>(() => Proxy().Address("proxy example").GenerateConfiguration());
            Assert.Throws<FormatException>(() => Proxy().Username("the user").GenerateConfiguration());
            Assert.Throws<FormatException>(() => Proxy().Password("the secret").GenerateConfiguration());
            Assert.Throws<FormatException>(() => Proxy().NoproxyAddresses(new[] { "localhost", "bad host" }).GenerateConfiguration());
        }

        [Fact]
        public void ZeroIpAddressIsRefused()
        {
            // Unlike the other cases, this one is refused by the setter itself, with no
            // GenerateConfiguration call.
            Assert.Throws<ArgumentException>(() => new GatewayProxyConfigurationBuilder().Address(IPAddress.Any));
        }
    }
}
