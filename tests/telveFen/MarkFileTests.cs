using System;
using System.Globalization;
using System.IO;
using daldaTiaStayExecCommon;
using Xunit;

namespace Tests.telveFen
{
    public class MarkFileTests
    {
        private static DateTime ReadMarkTime()
        {
            string contents = File.ReadAllText(MarkAccess.MarkFileFullPath);
            Assert.StartsWith(MarkStructure.MARK_TIME_KEY + "=", contents);
            return DateTime.Parse(contents.Substring(MarkStructure.MARK_TIME_KEY.Length + 1), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        [Fact]
        public void MainWritesTheMarkOfNowAndASecondRunReplacesIt()
        {
            DateTime before = DateTime.UtcNow;
            global::telveFen.Program.Main(new string[0]);
            DateTime first = ReadMarkTime();
            Assert.Equal(DateTimeKind.Utc, first.Kind);
            Assert.InRange(first, before, DateTime.UtcNow);

            System.Threading.Thread.Sleep(20);
            global::telveFen.Program.Main(new string[0]);
            Assert.True(ReadMarkTime() > first);
            Assert.True(MarkAccess.EraseMarkFile());
            Assert.False(File.Exists(MarkAccess.MarkFileFullPath));
        }
    }
}
