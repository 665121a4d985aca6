using CalvaBex.Common;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class TextsAndRulesTests
    {
        [Fact]
        public void FeatureAndAccessTextsListEverySetting()
        {
            // The text lists every flag in a fixed order. By default all are true except Hide
            // Wallpaper.
            Assert.Equal("UDP: true, Recording: true, File Transfer: true, BHS: true, Chat: true, BlockInput: true, Hide Wallpaper: false, Whiteboard: true, Take Screenshot: true, Clipboard: true, Restart: true", new JalveraAppFeatures().ToString());
            // Personal-key authentication is on and Windows authentication is off unless set.
            Assert.Equal("Personal Key Authentication: true, Windows Authentication: false, Personal Key: pk, Request Permission: true, Request Expiry Mode: 1", new HostAccessControlSettings { PersonalKey = "pk", RequestPermission = true, RequestExpiryMode = 1 }.ToString());
        }

        [Fact]
        public void ProxyServersSortFastestFirst()
        {
            List<ProxyServerModel> servers = new List<ProxyServerModel> { new ProxyServerModel { Name = "slow", ResponseTime = 90 }, new ProxyServerModel { Name = "fast", ResponseTime = 10 } };
            // List.Sort uses ProxyServerModel's own ordering, which puts the lowest ResponseTime
            // first.
            servers.Sort();
            Assert.Equal("fast", servers[0].Name);
            // Unset Domain and IP print as empty. The bool prints as "False", unlike the lowercase
            // flags in the feature text.
            Assert.Equal("Name: fast, Domain: , IP: , ResponseTime: 10, UseSSL: False", servers[0].ToString());
        }

        [Fact]
        public void ErrorMessageNeedsResultCodeAndDescription()
        {
            ErrorMessageModel error = new ErrorMessageModel { result = "error", error_code = "E1" };
            Assert.True(error.isError());
            // An error with a code but no description is not valid.
            Assert.False(error.isValid());
            error.desc = "bad";
            Assert.True(error.isValid());
            Assert.False(new ErrorMessageModel { result = "ok" }.isError());
        }

        [Fact]
        public void ProductNameFollowsTheHostFlag()
        {
            Assert.Equal("CalvaBex Performance Viewer", JalveraAppDef.GetProductName());
            // IsHost is static and shared by every test, so finally restores it. Otherwise later
            // tests would use the Host folder.
            JalveraAppDef.IsHost = true;
            try
            {
                Assert.Equal("CalvaBex Performance Host", JalveraAppDef.GetProductName());
            }
            finally
            {
                JalveraAppDef.IsHost = false;
            }
        }
    }
}
