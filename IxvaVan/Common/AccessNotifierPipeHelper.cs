using CalvaBex.Common;
using IxvaVan.JalveraAccessNotifier;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.IO;

namespace IxvaVan.Common
{
    /// <summary>
    /// Named-pipe client that shows a toast popup when a Start message arrives. processId tracks
    /// what is open: 0 means nothing, -1 means the popup in this process, and any other value is a
    /// process id.
    /// </summary>
    public class AccessNotifierPipeHelper
    {
        #region private properties
        bool IsPipeThreadExit;
        NamedPipeClientStream pipeClientStream;
        bool isAccessPipeInitializing = false;
        int processId;
        const string AppName = "JalveraAccessNotifier";
        const string pipeName = "AcessNotificationPipe";
        ToastPopup toastPopup;
        #endregion

        public enum AccessViewStatus
        {
            Add = 1001,
            Remove = 1002,
            Close = 1003,
            WhiteboardClose = 1004,
            Start = 1005,
        }

        public void StartPipeClient()
        {
            // A background thread, so the endless reconnect loop doesn't keep the application
            // alive.
            Thread thread = new Thread(() => connectionPipe(pipeName));
            thread.IsBackground = true;
            thread.Start();
        }

        private void connectionPipe(string NotificationpipeName)
        {
            // Never exits. Every pass, including a clean server disconnect, goes through finally
            // and waits 5 s before reconnecting.
            while (true)
            {
                try
                {
                    using (var pipeClient = new NamedPipeClientStream(".", NotificationpipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
                    {
                        // Attempt to connect
                        LogWriter.Info($"Attempting to connect to pipe: { NotificationpipeName }");
                        // Throws TimeoutException if the server isn't available within 5000 ms.
                        pipeClient.Connect(5000); // 5-second timeout
                        LogWriter.Info($"Connected to pipe: { NotificationpipeName }");

                         
                        // Each message is one line
                        var reader = new StreamReader(pipeClient, Encoding.UTF8);

                        // Continuously read from the server as long as it's connected
                        while (pipeClient.IsConnected)
                        {
                            try
                            {
                                // Read data from the server
                                string receivedMessage = reader.ReadLine();

                                // ReadLine returns null once the server closes its end.
                                if (receivedMessage == null)
                                {
                                    LogWriter.Warning($"Server disconnected: { NotificationpipeName }");
                                    break;
                                }

                                // Process the received data
                                ReadAccessPipe(receivedMessage);
                                LogWriter.Info($"Received data: { receivedMessage }");
                            }
                            catch (IOException ioEx)
                            {
                                LogWriter.Warning($"Server disconnected or IO exception: { ioEx.Message }");
                                break; 
                            }
                        }
                    } 
                }
                catch (TimeoutException)
                {
                    LogWriter.Warning($"Connection to pipe timed out: { NotificationpipeName }");
                    // Retry connection after some delay
                }
                catch (Exception ex)
                {
                    LogWriter.Error($"Exception in pipe client connection: { ex.Message }");
                }
                finally
                {
                    LogWriter.Info($"Attempting to reconnect to pipe: { NotificationpipeName }");   
                    Thread.Sleep(5000); // Wait before retrying connection
                }
            }
        }

        private void ReadPipe()
        {
            using (var streamReader = new StreamReader(pipeClientStream))
            {
                while (!IsPipeThreadExit)
                {
                    string result = streamReader.ReadLine();
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        ReadAccessPipe(result);
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            }
        }

        /// <summary>
        /// Expects "code|version|os|webLauncher". Only Start is acted on, and only while no popup
        /// is tracked. A non-numeric code throws here, which the outer catch in connectionPipe
        /// handles by dropping the connection and reconnecting.
        /// </summary>
        public void ReadAccessPipe(string message)
        {

            var recvMessage = message.Split('|');
            if (Convert.ToInt32(recvMessage[0]) == (int)AccessViewStatus.Start && processId == 0)
            {
                if (!isAccessPipeInitializing)
                {
                    // Set before the popup exists, because processId only becomes -1 later on the
                    // dispatcher. A second Start in between is ignored.
                    isAccessPipeInitializing = true;
                    string version = recvMessage.Length > 1 ? recvMessage[1] : string.Empty;
                    string os = recvMessage.Length > 2 ? recvMessage[2] : string.Empty;
                    string isWebLauncher = recvMessage.Length > 3 ? recvMessage[3] : string.Empty;
                    // Convert.ToBoolean accepts "true" or "false" in any case. Any other non-empty
                    // text throws.
                    Pipe pipe = new Pipe()
                    {
                        RemoteVersion = version,
                        RemoteOS = os,
                        IsWebLauncher = !string.IsNullOrEmpty(isWebLauncher) && Convert.ToBoolean(isWebLauncher)
                    };

                    StartAndWritetoAccessPipe(pipe);
                }
            }
        }

        public void StartAndWritetoAccessPipe(Pipe pipe)
        {
            LogWriter.Debug("starting  JALVERAAccessNotifyApp");
            JALVERAAccessNotifyApp(pipe.RemoteVersion, pipe.RemoteOS, pipe.IsWebLauncher);
            LogWriter.Debug("StartAndWritetoAccessPipe end");
        }

        public void CloseAccessPipe()
        {
            try
            {
                IsPipeThreadExit = true;
                isAccessPipeInitializing = false;
                if (pipeClientStream != null)
                {
                    pipeClientStream.Close();
                    pipeClientStream = null;
                }
                // Closes the popup or process even if the pipe was never opened through this
                // field.
                CloseAllApps();
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in Close access view pipe: " + ex.Message);
            }
        }

        public void JALVERAAccessNotifyApp(string remoteVersion, string remoteOS, bool isWebLauncherFlow)
        {
            bool isShowWB;
            try
            {
                LogWriter.Info($"JALVERAAccessNotifyApp remoteVersion: {remoteVersion} remoteOS: {remoteOS}");

                ///for web-launcher remoteConnectBarVersion is not needed for Notification popup
                isShowWB = true;
                if (!isWebLauncherFlow)
                {
                    VersionInfo remoteConnectBarVersion = new VersionInfo(remoteVersion);
                    VersionInfo minVersion = new VersionInfo(1, 0, 193, 0);

                    isShowWB = ((remoteOS == "0" && remoteConnectBarVersion > minVersion) ||
                                   remoteOS == "1" ||
                                   remoteOS == "3");
                }

                // This runs on the pipe thread, so the window is created on the UI thread.
                // BeginInvoke returns before the popup exists.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    toastPopup = new ToastPopup(isShowWB);
                    toastPopup.Closed += Popup_Closed;
                    toastPopup.Show();
                    processId = -1;
                }));
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception while JALVERAAccessNotifyApp running: " + ex.Message);
            }
        }

        /// <summary>
        /// Resets state so that the next Start message can open a new popup.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            (sender as Window).Closed -= Popup_Closed;
            processId = 0;  
            isAccessPipeInitializing = false;   
        }

        public void CloseAllApps()
        {
            try
            {
                if (processId == -1)
                {
                    // -1 marks the toast popup opened in this process.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => toastPopup?.Close()));
                }
                else if (processId != 0)
                {
                    // Asks the process to close its main window. It is killed if there is no
                    // window to close. p.Close only releases the handle.
                    Process p = Process.GetProcessById(processId);
                    if (!p.CloseMainWindow())
                    {
                        p.Kill();
                    }
                    p.Close();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Debug("Exception in exiting the access notifier process: " + ex.Message);
            }
        }

        public void CloseIfAppRunning()
        {
            Thread thread = new Thread(CloseAppByName);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Closes every process with this name, not only one started here. A failure on one process
        /// doesn't stop the rest.
        /// </summary>
        private void CloseAppByName()
        {
            try
            {
                var appProcess = Process.GetProcessesByName(AppName);
                if (appProcess.Any())
                {
                    appProcess.ToList().ForEach((process) =>
                    {
                        try
                        {
                            if (!process.CloseMainWindow())
                                process.Kill();

                            process.Close();
                            LogWriter.Info("Closed running JalveraAccessNotifier app");
                        }
                        catch
                        {
                            // Ignore all the exceptions while closing the app
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LogWriter.Debug("Exception in closing app by name: " + ex.Message);
            }
        }
    }
}
