using CalvaBex.Common;
using IxvaVan.Common;
using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Works()
        {
            Assert.Equal("x", MessageParser.getCommand("x?a=1"));
            Assert.Equal("abc", EncryptDecryptHelper.Decrypt(EncryptDecryptHelper.Encrypt("abc")));
        }
    }
}
