/*
 * Starts the chat tool from the tools directory in host or viewer role and records it with the
 * base class under the param's ReferenceID. ServerName supplies this class's name, 'Chat', to the
 * base class.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace CalvaBex.Common
{
    public class JalveraAppChatConnect : JalveraAppToolsConnectBase
    {
        const string JALVERAChatAppName = "Chat.exe";        

        public void startChatAppServer(JalveraAppChatFTUStartParam param)
        {
            try
            {
                string appCommand = param.GetAppChatCommandSever();
                string jalveraAppFullPath = Path.Combine(this.GetJalveraAppToolsDir(), JALVERAChatAppName) + " " + appCommand;
                int processId = 0;
                // The quoted query string from GetAppChatCommandSever follows the path as one
                // argument, and processId is registered as Launch leaves it.
                ProcessAsUser.Launch(jalveraAppFullPath, out processId, 5, false);
                this.AddtoActiveProcessList(param.ReferenceID, processId);
                LogWriter.Debug("Chat Server started with  ReferenceID : " + param.ReferenceID);
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while starting chat server: " + e.Message);
            }

        }

        public void startChatAppClient(JalveraAppChatFTUStartParam param)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.FileName = Path.Combine(this.GetJalveraAppToolsDir(), JALVERAChatAppName);
                startInfo.Arguments = param.GetAppChatCommandClient();
                // No process is started here; the start info itself is handed to
                // AddtoActiveProcessList.
                this.AddtoActiveProcessList(param.ReferenceID, startInfo);
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while starting chat client: " + e.Message);
            }
            
        }

        public override string ServerName
        {
            get
            {
                return "Chat";
            }
        }        

    }  
}
