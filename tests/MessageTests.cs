using CalvaBex.Common;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    public class MessageTests
    {
        [Fact]
        public void ReceivedMessageGivesCommandParamsAndReplyTarget()
        {
            // A message is a command, then a query string of parameters.
            ReceiveMessageModel message = new ReceiveMessageModel { msg = "connect?machineId=PC1&useSSL=TRUE&waitTime=30", from_machine_id = "M", from_username = "topic1" };
            Dictionary<string, string> msgParams = message.getParams();

            Assert.True(message.isValid());
            Assert.Equal("connect", message.getCommand());
            Assert.Equal("PC1", ReceiveMessageModel.GetStringParam(msgParams, CalvaBexCommandParams.MACHINE_ID));
            // The bool reader accepts TRUE in capitals.
            Assert.True(ReceiveMessageModel.GetBoolParam(msgParams, CalvaBexCommandParams.USE_SSL));
            Assert.Equal(30, ReceiveMessageModel.GetIntParam(msgParams, CalvaBexCommandParams.WAIT_TIME));
            // With no viewer topic the reply goes to the sender's user name.
            Assert.Equal("topic1", message.getReplyToUserName());

            message.viewer_topicid = "viewer1";
            message.AddParam("sessionKey", "k");
            // Once a viewer topic is set, it takes precedence as the reply target.
            Assert.Equal("viewer1", message.getReplyToUserName());
            Assert.True(message.IsKeyExists("sessionKey"));
        }

        [Fact]
        public void MessageValidityNeedsBothSenderFields()
        {
            // An empty msg is valid. A null msg, an empty from_machine_id or a missing
            // from_username is not.
            Assert.True(new ReceiveMessageModel { msg = "", from_machine_id = "M", from_username = "u" }.isValid());
            Assert.False(new ReceiveMessageModel { msg = null, from_machine_id = "M", from_username = "u" }.isValid());
            Assert.False(new ReceiveMessageModel { msg = "x", from_machine_id = "", from_username = "u" }.isValid());
            Assert.False(new ReceiveMessageModel { msg = "x", from_machine_id = "M" }.isValid());
        }

        [Fact]
        public void ParamDefaultsApplyOnlyToMissingKeys()
        {
            Dictionary<string, string> msgParams = new Dictionary<string, string> { { "flag", "yes" }, { "count", "x1" } };

            Assert.True(ReceiveMessageModel.GetBoolParam(msgParams, "missing", true));
            // A key that is present but not a bool reads false, not the default.
            Assert.False(ReceiveMessageModel.GetBoolParam(msgParams, "flag", true));
            Assert.Equal(5, ReceiveMessageModel.GetIntParam(msgParams, "missing", 5));
            // A value that is present but not a number reads 0. Defaults apply only to a missing
            // key or a null dictionary.
            Assert.Equal(0, ReceiveMessageModel.GetIntParam(msgParams, "count", 5));
            Assert.Equal("d", ReceiveMessageModel.GetStringParam(null, "flag", "d"));
        }

        [Fact]
        public void ParserSplitsOnTheFirstMarksAndStopsAtARepeatedKey()
        {
            Assert.Equal("ping", MessageParser.getCommand("ping"));
            Assert.Empty(MessageParser.getParams("ping"));
            Assert.Equal(string.Empty, MessageParser.getCommand(null));
            // Only the first '=' splits key from value, so a value may itself contain '='.
            Assert.Equal("a=b", MessageParser.getParams("cmd?token=a=b")["token"]);
            // A pair without '=' is skipped, and parsing stops at the first repeated key, so b=3
            // after it is lost.
            Assert.Equal(new Dictionary<string, string> { { "a", "1" } }, MessageParser.getParams("cmd?a=1&flag&a=2&b=3"));
        }

        [Fact]
        public void MachineNameComesFromTheStartParamFile()
        {
            string folder = TestFiles.NewTempFolder();
            // A folder that does not exist gives an empty name, not an exception.
            Assert.Equal("", ReceiveMessageModel.GetMachineNamefromStartParams(Path.Combine(folder, "missing")));
            File.WriteAllText(Path.Combine(folder, "DESK-7.txt"), "");
            // The machine name is the name of the .txt file in the folder, without its extension.
            Assert.Equal("DESK-7", ReceiveMessageModel.GetMachineNamefromStartParams(folder));
        }

        [Fact]
        public void SentMessageBuildsAQueryAndLeavesOutEmptyViewerFields()
        {
            MessageDetails details = new MessageDetails();
            details.Set("status", new Dictionary<string, string> { { "isAuthenticated", "true" }, { "waitTime", "0" } });
            SendMessageModel message = new SendMessageModel { message_type = "cmd", message_details = details, to_machine_id = "PC1", to_username = "u" };

            // Set builds msg as the command followed by the pairs in the dictionary's order.
            Assert.Equal("status?isAuthenticated=true&waitTime=0", details.msg);
            Assert.Equal("status", details.getCommand());
            Assert.Equal("0", details.getParams()["waitTime"]);
            // Unset viewer fields are left out of the JSON, so the details hold only msg.
            Assert.Equal("{\"message_type\":\"cmd\",\"message_details\":{\"msg\":\"status?isAuthenticated=true&waitTime=0\"},\"to_machine_id\":\"PC1\",\"to_username\":\"u\"}", JsonConvert.SerializeObject(message));

            details.viewer_topicid = "t1";
            Assert.Contains("\"viewer_topicid\":\"t1\"", JsonConvert.SerializeObject(details));
            // Setting one viewer field does not bring the other into the JSON.
            Assert.DoesNotContain("viewer_username", JsonConvert.SerializeObject(details));
        }

        [Fact]
        public void CredentialsRoundTripThroughEncryptionAndEncoding()
        {
            string encrypted = CredentialManager.Instance.encrypt("secret");
            Assert.NotEqual("secret", encrypted);
            Assert.Equal("secret", CredentialManager.Instance.decrypt(encrypted));
            Assert.Equal("secret", CredentialManager.Instance.decode(CredentialManager.Instance.encode("secret")));
            // encode reverses with decode. Its output for "k" is the session key form the viewer
            // command carries.
            Assert.Equal("awA=", CredentialManager.Instance.encode("k"));
        }

        [Fact]
        public void ConnectionInfoTravelsAsABase64ConnectionSetting()
        {
            ConnectionInfo info = new ConnectionInfo { Authenticated = true, UserName = "u", Password = "p", FailCount = 3 };
            // The info travels base64-encoded inside a setting that is tagged with the machine id.
            ConnectionSetting setting = info.GetConnectionSetting("PC1");

            Assert.Equal("PC1", setting.MachineId);
            ConnectionInfo back = setting.GetConnectionInfo();
            Assert.True(back.Authenticated);
            Assert.Equal("p", back.Password);
            Assert.Equal(3, back.FailCount);

            // Resetting clears the login state and the user name.
            back.ResetAuthParams();
            Assert.False(back.Authenticated);
            Assert.Equal(string.Empty, back.UserName);
        }
    }
}
