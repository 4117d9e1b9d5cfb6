using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class DssRegistryManagerTests
    {
        [Fact]
        public void NestedApplicationKeepsItsWholeName()
        {
            var manager = new PlainRegistryManager();
            // No application type is set, so Init stops after the id is taken apart, before the registry is read.
            Assert.Throws<RegistryManagerInvalidDataException>(() => manager.Init("1", "/site/nested", true));
            Assert.Equal("/site/nested", manager.ApplicationName);
            Assert.Equal("1//site/nested", manager.InstanceUniqueId);
        }
    }
}
