/*
 * Checks that an endpoint address parsed into its parts and printed with ToString comes back
 * unchanged, both with and without a path segment after the .svc file.
 */
using System;
using NortaVio.DSS.Common.Utils.Configuration;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class EndpointAddressParserTests
    {
        [Fact]
        public void AddressIsRebuiltAsGiven()
        {
            Assert.Equal("http://localhost/DSS/SignServer/Sign.svc/ws", new EndpointAddressParser(new Uri("http://localhost/DSS/SignServer/Sign.svc/ws")).ToString());
            Assert.Equal("http://localhost/DSS/Sign.svc", new EndpointAddressParser(new Uri("http://localhost/DSS/Sign.svc")).ToString());
        }
    }
}
