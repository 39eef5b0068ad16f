using daldaTia.Common.Properties;
using Xunit;

namespace Tests.P008
{
    public class LocalizableResourcesTests
    {
        // The UI's strings come from the embedded resources: a caption and a format string that
        // keeps the placeholders its callers fill.
        [Fact]
        public void StringsComeFromTheEmbeddedResources()
        {
            Assert.Equal("OK", LocalizableResources.IDS_OK);
            Assert.Equal("2 of 2", string.Format(LocalizableResources.IDS_ITEM_POSITION, 2, 2));
        }
    }
}
