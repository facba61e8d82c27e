using DalteRix.Models;
using Xunit;

namespace DalteRix.Tests
{
    public class IPAddressExtensionsTests
    {
        [Fact]
        public void CheckIpAcceptsOnlyHostAddressesOfTheSubnet()
        {
            Assert.True("192.168.0.10".CheckIp("255.255.255.0"));
            Assert.False("192.168.0.255".CheckIp("255.255.255.0"));
            Assert.False("192.168.0.0".CheckIp("255.255.255.0"));
            Assert.False("192.168.0.256".CheckIp("255.255.255.0"));
            Assert.False("192.168.0".CheckIp("255.255.255.0"));
        }

        [Fact]
        public void IpZeroSuppressDropsLeadingZeros()
        {
            Assert.Equal("192.168.1.5", "192.168.001.005".IpZeroSuppress());
        }
    }
}
