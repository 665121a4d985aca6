using CalvaBex.Common;
using Newtonsoft.Json;
using ObriTo.Model;
using System.Web;
using Xunit;

namespace Tests
{
    public class ObriToModelTests
    {
        /// <summary>
        /// Checks that the body ends with the version fields every request carries and returns the
        /// request's own part before them.
        /// </summary>
        private static string OwnFields(BaseInput input)
        {
            // Every request body ends with the URL-encoded product and OS versions. Stripping them
            // keeps the expectations independent of the machine.
            string versions = "&p_version=" + HttpUtility.UrlEncode(ApplicationUtils.GetProductVersion()) + "&p_os_version=" + HttpUtility.UrlEncode(SystemUtils.GetOSVersion());
            string body = input.ToString();
            Assert.EndsWith(versions, body);
            return body.Substring(0, body.Length - versions.Length);
        }

        [Fact]
        public void LoginRequestsWriteTheirFormBodies()
        {
            // Values are URL-encoded, so a space becomes + and & becomes %26. A plain login writes
            // os=0 and verify_2fa=0.
            Assert.Equal("username=a+b&password=p%26&device_name=PC&os=0&id=1&verify_2fa=0&host_description=h&version=2",
                OwnFields(new LoginInput { UserName = "a b", Password = "p&", DeviceName = "PC", ID = "1", HostDescription = "h", Version = "2" }));
            // verify_2fa is 1 for a passcode check and 2 for a resend. Unset fields are written
            // empty, not left out.
            Assert.Equal("username=u&password=p&device_name=&os=0&id=&verify_2fa=1&host_description=&version=&2falogintype=email&passcode=123",
                OwnFields(new Verify2FAPasscodeInput { UserName = "u", Password = "p", TwoFALoginType = "email", Passcode = "123" }));
            Assert.Equal("username=u&password=p&device_name=&os=0&id=&verify_2fa=2&host_description=&version=&resendType=sms",
                OwnFields(new Resend2FAPasscodeInput { UserName = "u", Password = "p", ResendType = "sms" }));
        }

        [Fact]
        public void SsoRequestsWriteTheirFormBodies()
        {
            Assert.Equal("ssoToken=t&username=u&device_name=PC&os=0&id=1", OwnFields(new SsoLoginInput { UserName = "u", DeviceName = "PC", ID = "1", SsoToken = "t" }));
            // The @ in the email is written as %40.
            Assert.Equal("email=a%40b.c&device_name=&os=0&id=", OwnFields(new SsoTokenInput { Email = "a@b.c" }));
            Assert.Equal("username=u&app_password=ap&device_name=&os=0&id=&verify_2fa=1&host_description=&version=&2falogintype=&passcode=9",
                OwnFields(new SsoVerify2FAPasscodeInput { UserName = "u", AppPassword = "ap", Passcode = "9" }));
            // The SSO resend writes resendType before host_description, while the plain resend
            // writes it last.
            Assert.Equal("username=u&app_password=ap&device_name=&os=0&id=&verify_2fa=2&resendType=email&host_description=&version=",
                OwnFields(new SsoResend2FAPasscodeInput { UserName = "u", AppPassword = "ap", ResendType = "email" }));
        }

        [Fact]
        public void AccountAndSessionRequestsWriteTheirFormBodies()
        {
            Assert.Equal("token=t&proxy_topic=p", OwnFields(new GetUserInput { Token = "t", ProxyTopic = "p" }));
            Assert.Equal("token=t&proxy_topic=", OwnFields(new GetGroupInput { Token = "t" }));
            Assert.Equal("connection_type=c&is_performance_session=1&username=u&host_name=h&host_ip=i&viewer_ip=&machine_id=m&viewer_type=1&proxy_server=&latency=&start_time=&last_session_time=",
                OwnFields(new LogStartTimeInput { ConnectionType = "c", IsPerformanceSession = 1, UserName = "u", HostName = "h", HostIP = "i", MachineID = "m" }));
            Assert.Equal("log_sesion_id=7&end_time=&filetransferSize=&latency=", OwnFields(new LogEndTimeInput { LogSesionID = "7" }));
        }

        [Fact]
        public void HostDetailsWriteOptionalFieldsOnlyWhenSet()
        {
            HostDetails details = new HostDetails { BrokerServer = "b", Username = "u", MachineId = "m", Token = "t" };
            // The broker server is never written to the body, and optional fields stay out while
            // unset.
            Assert.Equal("username=u&machine_id=m&token=t", OwnFields(details));

            details.ViewerIp = "10.0.0.1";
            details.RemoteDataStatus = "1";
            // A last session time of only whitespace counts as unset and is left out.
            details.ViewerLastSessionTime = " ";
            Assert.Equal("username=u&machine_id=m&token=t&viewer_ip=10.0.0.1&remotedata_status=1", OwnFields(details));
        }

        [Fact]
        public void RequestsAreValidOnlyWithTheirRequiredFields()
        {
            // Required fields must not be blank, so a password of one space fails.
            Assert.True(new LoginInput { UserName = "u", Password = "p" }.IsValid());
            Assert.False(new LoginInput { UserName = "u", Password = " " }.IsValid());
            Assert.False(new Verify2FAPasscodeInput { Password = "p" }.IsValid());
            Assert.False(new Resend2FAPasscodeInput { UserName = "u" }.IsValid());
            // An SSO login needs only the user name, and a token alone is not enough.
            Assert.True(new SsoLoginInput { UserName = "u" }.IsValid());
            Assert.False(new SsoLoginInput { SsoToken = "t" }.IsValid());
            Assert.False(new SsoTokenInput { DeviceName = "PC" }.IsValid());
            Assert.True(new SsoVerify2FAPasscodeInput { UserName = "u", AppPassword = "a" }.IsValid());
            Assert.False(new SsoResend2FAPasscodeInput { UserName = "u" }.IsValid());
            Assert.False(new GetUserInput { Token = "t" }.IsValid());
            Assert.False(new GetGroupInput { ProxyTopic = "p" }.IsValid());
            Assert.True(new GetGroupInput { Token = "t", ProxyTopic = "p" }.IsValid());
            // Host details also need a broker server besides user, machine and token.
            Assert.False(new HostDetails { Username = "u", MachineId = "m", Token = "t" }.IsValid());
            Assert.True(new LogStartTimeInput { UserName = "u", HostName = "h", MachineID = "m", HostIP = "i" }.IsValid());
            Assert.False(new LogStartTimeInput { UserName = "u", HostName = "h", MachineID = "m" }.IsValid());
            Assert.False(new LogEndTimeInput().IsValid());
            // The base input has no required fields.
            Assert.True(new BaseInput().IsValid());
        }

        [Fact]
        public void SuccessResponseTypeIsFoundInAFixedOrder()
        {
            // The message is checked against each type in a fixed order, and the first match wins.
            ResponseType TypeOf(string message) => new SuccessResponse { Message = message }.GetResponseType();

            // An empty message is EMPTY_DATA before any parsing.
            Assert.Equal(ResponseType.EMPTY_DATA, TypeOf(""));
            // The desc value decides the type first, even when the email and ssoToken of an SSO
            // reply are also present.
            Assert.Equal(ResponseType.LOGIN_2FA_EMAIL, TypeOf("{\"desc\":\"2FA Email Enabled\",\"email\":\"x\",\"ssoToken\":\"y\"}"));
            Assert.Equal(ResponseType.LOGIN_2FA_MOBILE, TypeOf("{\"desc\":\"2FA SMS Enabled\"}"));
            Assert.Equal(ResponseType.LOGIN_2FA_GOOGLE, TypeOf("{\"desc\":\"2FA Google Authenticator\"}"));
            Assert.Equal(ResponseType.LOGIN_DISPLAY_TRUSTED_DEVICE, TypeOf("{\"desc\":\"DISPLAY_TRUSTED_DEVICE_INFO\"}"));
            // Only desc decides here: the trusted-device text in note does not make this a
            // trusted-device reply.
            Assert.Equal(ResponseType.LOGIN_DIRECT, TypeOf("{\"desc\":\"success\",\"note\":\"display_trusted_device_info\"}"));
            Assert.Equal(ResponseType.SSO_DISPLAY_TRUSTED_DEVICE, TypeOf("{\"info\":\"DISPLAY_TRUSTED_DEVICE_INFO\"}"));
            Assert.Equal(ResponseType.SSO_2FA_ENABLED, TypeOf("{\"desc\":\"2FA Pref Enabled\"}"));
            // A token key in capitals still counts. Without any token key, an email alone cannot
            // be parsed.
            Assert.Equal(ResponseType.SSO_DIRECT, TypeOf("{\"email\":\"a@b.c\",\"SSOTOKEN\":\"t\"}"));
            Assert.Equal(ResponseType.CANNOT_PARSE_DATA, TypeOf("{\"email\":\"a@b.c\"}"));
        }

        [Fact]
        public void ResponsesParseTheirMessageOrFallBackToEmpty()
        {
            // The message is JSON held inside a string and is parsed only when asked for.
            SuccessResponse response = JsonConvert.DeserializeObject<SuccessResponse>("{\"status\":\"OK\",\"code\":200,\"message\":\"{\\\"username\\\":\\\"u\\\",\\\"broker_server\\\":\\\"b\\\"}\"}");
            Assert.True(response.IsSuccess());
            Assert.Equal("b", response.GetResponse<LoginDirectResponse>().BrokerServer);
            // An object message read as a list gives an empty list, not an exception.
            Assert.Empty(response.GetResponseList<GroupResponse>());

            response.Message = "[{\"team_id\":\"1\",\"team_user\":3},{\"team_id\":\"2\"}]";
            Assert.Equal(3, response.GetResponseList<GroupResponse>()[0].TeamUser);
            // An array message read as one object gives an empty object, not null.
            Assert.Null(response.GetResponse<LoginDirectResponse>().UserName);

            // Success needs status OK, so a missing status is a failure.
            Assert.False(new BaseResponse { Status = "error" }.IsSuccess());
            Assert.False(new BaseResponse().IsSuccess());
            // With no message at all, the single read gives a new object and the list read gives
            // an empty list.
            Assert.NotNull(new BaseResponse().GetResponse<LoginDirectResponse>());
            Assert.Empty(new BaseResponse().GetResponseList<GroupResponse>());
        }

        [Fact]
        public void ErrorResponseGivesTheFirstDescription()
        {
            ErrorResponse error = JsonConvert.DeserializeObject<ErrorResponse>("{\"status\":\"error\",\"errorsCount\":2,\"errors\":[{\"description\":\"first\"},{\"description\":\"second\"}]}");
            Assert.Equal("first", error.GetErrorDescription());
            // With no errors the description is empty.
            Assert.Equal("", new ErrorResponse().GetErrorDescription());
        }
    }
}
