/*
 * Starts the transfer tool's server or client from the tools directory, using the
 * JalveraAppChatFTUStartParam strings with socketCount=2. It records the tool with the base class
 * under the ReferenceID, and ServerName gives 'TransferServer' to the base class.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace CalvaBex.Common
{
    public class JalveraAppFTUConnect : JalveraAppToolsConnectBase
    {
        const string RPCFTUClientAppName = "TransferClient.exe";
        const string RPCFTUServerAppName = "TransferServer.exe";
        
        public void startFTUAppServer(JalveraAppChatFTUStartParam param)
        {
            try
            {
                string appCommand = param.GetAppFTUCommandSever();
                string jalveraAppFullPath = Path.Combine(this.GetJalveraAppToolsDir(), RPCFTUServerAppName) + " " + appCommand;
                int processId = 0;
                // Launch gets 0 here where the chat server passes 5. The quoted argument string
                // follows the path as one argument.
                ProcessAsUser.Launch(jalveraAppFullPath, out processId, 0, false);
                this.AddtoActiveProcessList(param.ReferenceID, processId);
                LogWriter.Debug("FTU Server started with ReferenceID : " + param.ReferenceID);
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while starting FTU server: " + e.Message);
            }

        }

        public void startFTUAppClient(JalveraAppChatFTUStartParam param)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.FileName = Path.Combine(this.GetJalveraAppToolsDir(), RPCFTUClientAppName);
                startInfo.Arguments = param.GetAppFTUCommandClient();
                // As with the chat client, no process is started here; the start info is passed to
                // AddtoActiveProcessList.
                this.AddtoActiveProcessList(param.ReferenceID, startInfo);
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while starting FTU client: " + e.Message);
            }

        }

        public override string ServerName
        {
            get
            {
                return "TransferServer";
            }
        }
    }
}
