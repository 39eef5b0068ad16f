using System.Net;
using daldaTia.Utilities;
using Microsoft.Win32;
using Xunit;

namespace Tests.P015
{
    [Collection("P015 log")]
    public class RegistryTests
    {
        private const string VALUE = "SecurityProtocols";

        private static void SetProtocols(object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(iKey.KEY_CLIENT))
            {
                if (value == null)
                    key.DeleteValue(VALUE, false);
                else
                    key.SetValue(VALUE, value);
            }
        }

        [Fact]
        public void SecurityProtocolOptionIsReadFromTheClientKey()
        {
            try
            {
                SetProtocols("10"); // 8 + 2
                Assert.Equal(SecurityProtocolType.SystemDefault | SecurityProtocolType.Tls | SecurityProtocolType.Tls12,
                    ReadRegCustom.GetSecurityProtocolType());
                Assert.Equal("10", RegistryHandler.GetStringValue(iKey.KEY_CLIENT, VALUE, "0"));
            }
            finally
            {
                SetProtocols(null);
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("0")]
        [InlineData("-3")]
        [InlineData("tls")]
        public void SecurityProtocolKeepsTls12WhenTheOptionIsMissingOrNotPositive(string value)
        {
            try
            {
                SetProtocols(value);
                Assert.Equal(SecurityProtocolType.Tls12, ReadRegCustom.GetSecurityProtocolType());
            }
            finally
            {
                SetProtocols(null);
            }
        }
    }
}
