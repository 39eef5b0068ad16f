using System.Linq;
using Xunit;
using static seldeRel.EmailPropertiesUtils;

namespace Tests.P056
{
    /// <summary>
    /// 027's record of where a message was filed (the message's FilingLocations mark, read back by
    /// the mark-as-filed/queued handlers); the message is the MAPIEx stand-in's.
    /// </summary>
    public class FilingLocationsTests
    {
        [Fact]
        public void SetFilingLocations_MergesBothSchemes_KeepsEachMonikerOnce_AndStaysUnder255Characters()
        {
            var msg = new MAPIEx.Message { FilingLocation = "ACTIVE!7;ACTIVE!8", FilingLocations = "ACTIVE!8,OTHER!9" };

            FilingLocationBuilder.SetFilingLocations(msg, new[] { "ACTIVE!10", "not a moniker", "ACTIVE!7 " });

            Assert.Equal("ACTIVE!7,ACTIVE!8,OTHER!9,ACTIVE!10", msg.FilingLocations);
            Assert.Equal(string.Empty, msg.FilingLocation);
            Assert.Equal(new[] { "ACTIVE!7", "ACTIVE!8" }, FilingLocationBuilder.GetFilingLocations(msg, 2));

            var many = Enumerable.Range(1, 40).Select(i => "LIBRARY" + i + "!" + (100000 + i)).ToArray();
            FilingLocationBuilder.SetFilingLocations(msg, many);
            Assert.True(msg.FilingLocations.Length < 255);
            Assert.StartsWith("ACTIVE!7,ACTIVE!8,OTHER!9,ACTIVE!10,LIBRARY1!100001", msg.FilingLocations);
        }
    }
}
