using Xunit;

namespace Spoids.Tests
{
    public class BuildTests
    {
        [Fact]
        public void PlaceholderUntilStartTestLands()
        {
            Assert.True(true);
        }
    }
}
