using Newtonsoft.Json;
using ObriTo.Model;
using System;
using System.IO;

namespace ObriToModelExample
{
    /// <summary>
    /// Builds the login request body for a user and password and, given a response file, tells
    /// which kind of login reply it holds.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // User and password are required and the response file is optional, so fewer than two
            // arguments is a usage error.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: ObriToModelExample.exe <user> <password> [response.json]");
                return 1;
            }

            LoginInput login = new LoginInput { UserName = args[0], Password = args[1], DeviceName = Environment.MachineName };
            Console.WriteLine("IsValid: " + login.IsValid());
            // Printing the input writes its form-encoded request body through ToString.
            Console.WriteLine("Form body: " + login);

            if (args.Length > 2)
            {
                // The whole file is read as one SuccessResponse, and a missing or malformed file
                // throws here instead of returning an exit code.
                SuccessResponse response = JsonConvert.DeserializeObject<SuccessResponse>(File.ReadAllText(args[2]));
                ResponseType responseType = response.GetResponseType();
                Console.WriteLine("IsSuccess: " + response.IsSuccess() + ", response type: " + responseType);
                if (responseType == ResponseType.LOGIN_DIRECT)
                {
                    // Only a direct login reply is decoded further. Other reply types are just
                    // named.
                    LoginDirectResponse direct = response.GetResponse<LoginDirectResponse>();
                    Console.WriteLine("User name: " + direct.UserName + ", broker server: " + direct.BrokerServer);
                }
            }
            return 0;
        }
    }
}
