using CalvaBex.Common;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CalvaBexCommonExample
{
    /// <summary>
    /// Takes a received message such as "connect?machineId=PC1&amp;userName=a@b.c", starts the
    /// viewer codec engine for it and reports how the engine exited.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: CalvaBexCommonExample.exe \"connect?machineId=PC1&userName=a@b.c\"");
                return 1;
            }

            ReceiveMessageModel message = new ReceiveMessageModel { msg = args[0], from_machine_id = SystemUtils.GetDeviceName(), from_username = "example" };
            Dictionary<string, string> msgParams = message.getParams();
            Console.WriteLine("Command: " + message.getCommand() + ", parameters: " + msgParams.Count);

            // The machine id fills both ReferenceID and MachineId.
            string machineId = ReceiveMessageModel.GetStringParam(msgParams, CalvaBexCommandParams.MACHINE_ID);
            JalveraAppStartParam startParam = new JalveraAppStartParam
            {
                ReferenceID = machineId,
                MachineId = machineId,
                UserName = ReceiveMessageModel.GetStringParam(msgParams, CalvaBexCommandParams.USER_NAME),
                Url = ReceiveMessageModel.GetStringParam(msgParams, CalvaBexCommandParams.SERVER_URL),
                UseSSL = ReceiveMessageModel.GetBoolParam(msgParams, CalvaBexCommandParams.USE_SSL),
                SessionKey = ReceiveMessageModel.GetStringParam(msgParams, CalvaBexCommandParams.SESSION_KEY),
                AppFeatures = new JalveraAppFeatures()
            };

            JalveraAppConnect appConnect = new JalveraAppConnect();
            ManualResetEvent exited = new ManualResetEvent(false);
            ProcessItem exitedItem = null;
            // Subscribed before startViewerApp so an engine that exits at once is not missed.
            appConnect.OnProcessExit += item =>
            {
                exitedItem = item;
                // Set after exitedItem, so the main thread reads the item only once it is stored.
                exited.Set();
            };

            int processId = appConnect.startViewerApp(startParam);
            // A process id of 0 is taken as a failed start.
            if (processId == 0)
            {
                Console.WriteLine("The codec engine did not start (looked in " + SystemUtils.GetJalveraAppDir() + ")");
                return 1;
            }
            Console.WriteLine("Codec engine started, process " + processId);

            // Waits at most 30000 ms, 30 seconds; an engine still running then is left running and
            // the program returns 1.
            if (!exited.WaitOne(30000))
            {
                Console.WriteLine("The codec engine is still running");
                return 1;
            }
            Console.WriteLine("Exit code: " + exitedItem.ExitCode + ", normal exit: " + exitedItem.IsNormalExit);
            return 0;
        }
    }
}
