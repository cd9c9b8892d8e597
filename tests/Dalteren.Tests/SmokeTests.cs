using Xunit;

namespace Dalteren.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void TheProgramAssemblyLoads()
        {
            Assert.Equal("Dalteren", typeof(Dalteren.Common.ServiceFactory).Assembly.GetName().Name);
        }
    }
}
