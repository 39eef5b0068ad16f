using System.Collections;
using dalveMex;
using Xunit;

namespace Tests.P056
{
    /// <summary>025's luggage tag: read from a subject, and written for a filing location (default config: firm IMAN, FID-only tags).</summary>
    public class LuggageTagTests
    {
        private static TagItems Location(string moniker, string database, bool withClientMatter = false)
        {
            var ht = new Hashtable { { "Moniker", moniker }, { "Database", database }, { "FolderName", "Email" } };
            if (withClientMatter)
            {
                ht["Client"] = "C100";
                ht["Matter"] = "M.7";
            }
            return new TagItems(new HashTableParser(ht));
        }

        [Fact]
        public void Parse_TakesTheLastValidTagOfTheSubject()
        {
            Assert.True(LuggageTag.TryParse("RE: [X] budget [IMAN-ACTIVE.FID1234] [IWOV-OLD.FIDX9]", out LuggageTag tag));
            Assert.Equal("IWOV", tag.FirmId);
            Assert.Equal("OLD", tag.DatabaseName);
            Assert.Equal("9", tag.FolderId);
            Assert.Equal(1, tag.FileAsPrivate);

            Assert.True(LuggageTag.TryParse("Minutes [IMAN-ACTIVE.C100.M.7.FID55]", out tag));
            Assert.Equal(("C100", "M.7", "55", LuggageTagFormat.ClientMatterWithFID), (tag.Client, tag.Matter, tag.FolderId, tag.TagFormat));

            Assert.False(LuggageTag.TryParse("no tag [OTHER-ACTIVE.FID1] [IMAN-ACTIVE]", out tag));
            Assert.Null(tag);
        }

        [Fact]
        public void Get_WritesATagThatParsesBackToTheSameFolder()
        {
            LuggageTag tag = LuggageTag.Get(Location("ACTIVE!1234", "Active"), false);
            Assert.Equal("[IMAN-ACTIVE.FID1234]", tag.ToString());
            Assert.True(LuggageTag.TryParse("Fwd: plans " + tag, out LuggageTag back));
            Assert.Equal(("ACTIVE", "1234", 0), (back.DatabaseName, back.FolderId, back.FileAsPrivate));

            Assert.Equal("[IMAN-ACTIVE.FIDX77]", LuggageTag.Get(Location("ACTIVE!77", "Active", true), true).ToString());
        }
    }
}
