/*
 * Launches the codec engine as host or viewer, builds its command line from a parameter object and
 * tracks each launched process during and after its run. startHostApp and startViewerApp build the
 * command through GetAppCommand, start the process, wrap it in a ProcessItem and subscribe
 * Process_Exited. On exit the handler settles the final exit code, preferring one from the
 * engine's exit file, raises OnProcessExit and drops the item from the active list. Other methods
 * query, terminate or relaunch tracked processes by ReferenceID or session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace CalvaBex.Common
{
    /// <summary>
    /// Holds everything one engine launch needs. ReferenceID is the key that IsAppRunning, CloseApp
    /// and RemoveProcessItem match on. The same object stays in ProcessItem.StartParam, so a host
    /// can be relaunched with it.
    /// </summary>
    public class JalveraAppStartParam
    {
        public string ReferenceID { get; set; }
        public string Url { get; set; }
        public string MachineId { get; set; }
        public string MachineDescription { get; set; }
        public string UserName { get; set; }
        public string TokenOwner { get; set; }
        public string Token { get; set; }
        public bool UseSSL { get; set; }
        public int UdpSwitchingDelay { get; set; }
        public string SessionRecordingPath { get; set; }
        public int InactivityTimeout { get; set; }
        public string EventExitCheckName { get; set; }
        public string SessionKey { get; set; }       
        public string EncryptKeySelectMode { get; set; }
        public JalveraAppFeatures AppFeatures { get; set; }
        public HostAccessControlSettings AccessControlSettings { get; set; }

        public System.Threading.EventWaitHandle EventExitCheck { get; set; }        

        /// <summary>
        /// Builds a space-separated list of --name=value switches: a common part, then a viewer
        /// block or a host block chosen by an exact match on appMode. Any other mode gets only the
        /// common part. Feature switches are written as 1 or 0 and are all 0 when AppFeatures is
        /// null. For example, UseSSL true with default features gives --useSSL=1 ... --enableUDP=1
        /// --enableClipboard=1, and a viewer then adds --enableFileTransfer=1 and the rest.
        /// </summary>
        public string GetAppCommand(string appMode)
        {
            StringBuilder commands = new StringBuilder();
            commands.Append("--enableConsole=1 --appMode=" + appMode
                                + " --url=" + QuoteArg(Url)
                                + " --useSSL=" + (UseSSL ? "1" : "0")
                                + " --userName=" + QuoteArg(UserName)
                                + " --machineId=" + QuoteArg(MachineId)
                                + " --machineDesc=" + QuoteArg(MachineDescription)
                                + " --token=" + QuoteArg(Token)
                                + " --enableUDP=" + ((AppFeatures != null && AppFeatures.EnableUDP) ? "1" : "0")
                                + " --enableClipboard=" + ((AppFeatures != null && AppFeatures.EnableClipboard) ? "1" : "0")
                                + " --udpSwitchingDelay=3");

            // TokenOwner and SessionKey are left out entirely when null, empty or whitespace,
            // rather than passed as empty values.
            if (!string.IsNullOrWhiteSpace(TokenOwner))
            {
                commands.Append(" --tokenOwner=" + QuoteArg(TokenOwner));
            }

            if (!string.IsNullOrWhiteSpace(SessionKey))
            {
                // The key goes through CredentialManager.Instance.encode before quoting, so the
                // engine receives the encoded form, not SessionKey itself.
                commands.Append(" --sessionKey=" + QuoteArg(CredentialManager.Instance.encode(SessionKey)));
            }

            if (appMode == "viewer")
            {
                commands.Append(" --enableFileTransfer=" + ((AppFeatures != null && AppFeatures.EnableFileTransfer) ? "1" : "0")
                                + " --enableChat=" + ((AppFeatures != null && AppFeatures.EnableChat) ? "1" : "0")
                                + " --enableWhiteboard=" + ((AppFeatures != null && AppFeatures.EnableWhiteboard) ? "1" : "0")
                                + " --enableRecording=" + ((AppFeatures != null && AppFeatures.EnableRecording) ? "1" : "0")
                                + " --enableBHS=" + ((AppFeatures != null && AppFeatures.EnableBHS) ? "1" : "0")
                                + " --enableTakeScreenshot=" + ((AppFeatures != null && AppFeatures.EnableTakeScreenshot) ? "1" : "0")
                                + " --enableBlockRemoteInput=" + ((AppFeatures != null && AppFeatures.EnableBlockInput) ? "1" : "0")
                                + " --enableRestart=" + ((AppFeatures != null && AppFeatures.EnableRestart) ? "1" : "0")
                                + " --inactivityTimeout=" + InactivityTimeout.ToString()
                                );
                // This call may create the recording directory and trims SessionRecordingPath in
                // place, so GetAppCommand has side effects on disk and on this object.
                SetRecordingPath(commands);
            }

            if (appMode == "host")
            {
                commands.Append(" --hideWallpaper=0");
                // A null AccessControlSettings gives needPermission=0 and no expiry switch.
                commands.Append(" --needPermission=" + ((AccessControlSettings != null && AccessControlSettings.RequestPermission) ? "1" : "0"));

                if (AccessControlSettings != null && AccessControlSettings.RequestPermission)
                {
                    commands.Append(" --requestExpiryMode=" + AccessControlSettings.RequestExpiryMode.ToString());
                }

                // Only null is checked, so an empty mode is still passed, as a pair of quotes.
                if (EncryptKeySelectMode != null)
                {
                    commands.Append(" --encryptKeySelectMode=" + QuoteArg(EncryptKeySelectMode));
                }

            }

            return commands.ToString();
        }

        /// <summary>
        /// Removes double quotes, then doubles any trailing backslashes so they do not escape the
        /// closing quote under the usual Windows argument parsing. For example, C:\data\ has one
        /// trailing backslash and becomes "C:\data\\", which parses back to C:\data\. Null gives an
        /// empty pair of quotes.
        /// </summary>
        private static string QuoteArg(string value)
        {
            string v = (value ?? string.Empty).Replace("\"", string.Empty);
            int trailing = v.Length - v.TrimEnd('\\').Length;
            return "\"" + v + new string('\\', trailing) + "\"";
        }

        /// <summary>
        /// Appends --recordingPath only when the path is non-blank and exists after an attempt to
        /// create it. Failures in creating the directory or granting access are swallowed, and the
        /// second Exists check decides the outcome. A directory made before the grant failed is
        /// still used.
        /// </summary>
        private void SetRecordingPath(StringBuilder command)
        {
            if (string.IsNullOrWhiteSpace(this.SessionRecordingPath))
            {
                return;
            }

            if (!Directory.Exists(this.SessionRecordingPath))
            {
                try
                {
                    Directory.CreateDirectory(this.SessionRecordingPath);                                        
                    ViewerFileStorage.GrantFileAccessToAllUsers(this.SessionRecordingPath);
                }
                catch
                {
                    //do nothing
                }
            }

            if (Directory.Exists(this.SessionRecordingPath))
            {
                // Drops one final backslash so it cannot escape the closing quote; D:\rec\ becomes
                // D:\rec. The trimmed value is written back to SessionRecordingPath.
                int last = this.SessionRecordingPath.LastIndexOf("\\");
                this.SessionRecordingPath = (last > -1 && last == this.SessionRecordingPath.Length - 1) ? this.SessionRecordingPath.Substring(0, last) : this.SessionRecordingPath;                
                command.Append(" --recordingPath=\"" + this.SessionRecordingPath + "\"");
            }
        }
    }

    /// <summary>
    /// Represents one launched engine process, the parameters it was started with and what is
    /// learned at exit. ExitCode stays null until Process_Exited fills it, which is how
    /// GetLastExitedHosts tells exited items apart. SessionStarted is set only for hosts.
    /// </summary>
    public class ProcessItem
    {
        public Process Instance { get; set; }
        public int Id { get; set; }
        public JalveraAppStartParam StartParam { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int? ExitCode { get; set; }
        public bool IsNormalExit { get; set; }
        public bool IsHost { get; set; }
        public int SessionStarted { get; set; }

        public ProcessItem()
        {
            this.ExitCode = null;
            this.Instance = null;
            this.Id = 0;
        }

        /// <summary>
        /// Builds &lt;log folder&gt;\DD-MM-YYYY\&lt;MachineId&gt; from the date part of StartTime;
        /// day 7 of month 11 gives a folder named 07-11- followed by the four-digit year. A process
        /// that runs past midnight is still looked up under its start day. The method throws if
        /// StartParam is null.
        /// </summary>
        public string GetJalveraCodecLogFolderPath()
        {
            DateTime startDate = this.StartTime.Date;
            string accessFolder = startDate.Day.ToString("D2") + "-" + startDate.Month.ToString("D2") + "-" + startDate.Year.ToString("D4");
            return Path.Combine(LogWriter.GetLogFolderPath(), accessFolder, this.StartParam.MachineId);            
        }

        /// <summary>
        /// Reads exit_&lt;Id&gt;.log from that folder and returns true only when its text parses as
        /// an integer, with leading and trailing white space allowed. The file is deleted whenever
        /// it existed, even if parsing failed. A missing file, a parse failure or any exception
        /// gives false with exitCodeFromFile 0.
        /// </summary>
        public bool GetExitCodeFromJalveraCodecAndDeleteExitFile(out int exitCodeFromFile)
        {
            bool success = false;
            exitCodeFromFile = 0;
            try
            {
                string exitFilePath = Path.Combine(this.GetJalveraCodecLogFolderPath(), "exit_" + this.Id.ToString() + ".log");
                if (File.Exists(exitFilePath))
                {
                    success = int.TryParse(File.ReadAllText(exitFilePath), out exitCodeFromFile);
                    File.Delete(exitFilePath);
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("Error occured in GetExitCodeFromJalveraCodec:" + e.Message);                
            }

            return success;
        }
    }

    /// <summary>
    /// Starts and tracks codec engine processes. activeProcessList holds processes until their exit
    /// is handled; allProcessList keeps them afterwards for GetLastExitedHosts. Exited handlers run
    /// on thread-pool threads, so both lists are used under the lock on activeProcessList.
    /// </summary>
    public class JalveraAppConnect
    {
        const string JALVERAAppName = "JALVERACodecEngine.exe"; //JALVERA codec engine
        List<ProcessItem> activeProcessList = new List<ProcessItem>(); //all active process list
        /// <summary>
        /// Entries leave allProcessList only in CloseJalveraAppsIfNotActiveSession; elsewhere they
        /// stay after their process exits.
        /// </summary>
        List<ProcessItem> allProcessList = new List<ProcessItem>(); //all active and session process list

        /// <summary>
        /// Raised from Process_Exited after ExitCode, EndTime and IsNormalExit are set. It is not
        /// raised for processes dropped from the active list before they exit.
        /// </summary>
        public event Action<ProcessItem> OnProcessExit;

        /// <summary>
        /// Launches the host through ProcessAsUser, in the given session when sessionToUse has a
        /// value, then wraps the running process in a tracked ProcessItem. It returns the launch
        /// result, and true with a processId of 0 leaves nothing tracked. Any exception gives
        /// false, including GetProcessById throwing because the process has already exited.
        /// </summary>
        public bool startHostApp(JalveraAppStartParam param, int? sessionToUse = null)
        {
            bool launched = false;

            try
            {
                string appCommand = param.GetAppCommand("host");
                string jalveraCodecFullPath = Path.Combine(SystemUtils.GetJalveraAppDir(), JALVERAAppName) + " " + appCommand;

                LogWriter.Info("Starting Jalvera App: " + Path.Combine(SystemUtils.GetJalveraAppDir(), JALVERAAppName) + ", session use:" + (!sessionToUse.HasValue ? "null" : sessionToUse.Value.ToString()));
                int processId = 0;

                // lock(this) serializes these launches with the one in restartHost and with the
                // exit-file read in Process_Exited.
                lock (this)
                {
                    if (!sessionToUse.HasValue)
                    {
                        launched = ProcessAsUser.Launch(jalveraCodecFullPath, out processId, 5, false);
                    }
                    else
                    {
                        launched = ProcessAsUser.LaunchInSession(jalveraCodecFullPath, sessionToUse.Value, out processId, 5, false);
                    }
                }
                
                if (launched && processId != 0)
                {
                    int sessionId = Process.GetProcessById(processId).SessionId;
                    
                    LogWriter.Info("Jalvera App started successfully: " + processId.ToString() + ", session:" + sessionId.ToString());
                    Process process = Process.GetProcessById(processId);
                    if (process != null)
                    {
                        LogWriter.Info("Process registered for exit event");       

                        ProcessItem processItem = new ProcessItem();
                        processItem.Instance = process;
                        processItem.Id = process.Id;
                        processItem.StartParam = param;
                        processItem.StartTime = DateTime.Now;
                        processItem.IsHost = true;
                        processItem.SessionStarted = sessionId;

                        lock (this.activeProcessList)
                        {
                            this.activeProcessList.Add(processItem);
                            this.allProcessList.Add(processItem);

                            // Subscribing after the item is in the lists lets Process_Exited find it,
                            // and before EnableRaisingEvents lets an early exit still reach it.
                            process.Exited += Process_Exited;
                            process.EnableRaisingEvents = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while starting host app:" + e.Message);
                launched = false;
            }

            return launched;
        }

        /// <summary>
        /// Starts the viewer with Process.Start, not through ProcessAsUser, so it runs in the
        /// caller's own session. Returns the new process id, or 0 when Process.Start returns null
        /// or throws. SessionStarted is left at 0.
        /// </summary>
        public int startViewerApp(JalveraAppStartParam param)
        {
            int processId = 0;
            try
            {
                string jalveraCodecFullPath = Path.Combine(SystemUtils.GetJalveraAppDir(), JALVERAAppName);
                string appCommand = param.GetAppCommand("viewer");

                LogWriter.Info("Starting Jalvera App: " + jalveraCodecFullPath);

                Process process = Process.Start(jalveraCodecFullPath, appCommand);
                if (process != null)
                {
                    processId = process.Id;
                    
                    LogWriter.Info("Jalvera App started successfully!!");
                    ProcessItem processItem = new ProcessItem();
                    processItem.Instance = process;
                    processItem.Id = process.Id;
                    processItem.StartParam = param;
                    processItem.StartTime = DateTime.Now;
                    processItem.IsHost = false;

                    lock (this.activeProcessList)
                    {
                        this.activeProcessList.Add(processItem);
                        this.allProcessList.Add(processItem);

                        process.Exited += Process_Exited;
                        process.EnableRaisingEvents = true;
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while starting viewer app:" + e.Message);
            }

            return processId;
        }

        /// <summary>
        /// Calls SetSafeboot or RemoveSafeboot on a new BcdStoreAccessor, then launches the utility
        /// app with a fixed first argument and the mode in quotes. Mode "1" calls SetSafeboot, and
        /// a failure there ends the method with false. Every other value calls RemoveSafeboot, with
        /// errors ignored. A null restartMode throws inside the try and also gives false.
        /// </summary>
        public bool restartHost(string restartMode)
        {
            try
            {
                // Quotes are stripped and trailing backslashes trimmed, so the mode can neither
                // leave nor escape its surrounding quotes.
                string argument = "8BC40BCA-F03F-4608-A6C2-D054C84E958B \"" + restartMode.Replace("\"", string.Empty).TrimEnd('\\') + "\"";
                string appCommand = SystemUtils.GetJalveraUtilityAppPath() + " " + argument;

                if (restartMode == "1")
                {
                    new BcdStoreAccessor().SetSafeboot();
                }
                else
                {
                    try
                    {
                        new BcdStoreAccessor().RemoveSafeboot();
                    }
                    catch { }
                    
                }

                LogWriter.Debug("Restarting Host machine in " + (restartMode == "0" ? "Normal" : "Safe mode"));
                int processId = 0;
                bool launched = false;

                lock (this)
                {
                    launched = ProcessAsUser.Launch(appCommand, out processId, 5, true);
                }
                
                return launched;
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception in restartHost: " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Finds the item by process id under the list lock and does nothing for an unknown id, for
        /// example after CloseAllApps or RemoveProcessItem has dropped it. Otherwise it records the
        /// process's own exit code first and replaces it with the exit-file code when that file
        /// parses. IsNormalExit is true only when the final code is 7, so process code 1 with a
        /// file reading 7 counts as a normal exit.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            try
            {
                Process process = sender as Process;
                LogWriter.Info("JalveraApp process exited: Id : " + process.Id.ToString() + ", Exit Code : " + process.ExitCode.ToString());
                ProcessItem processItem;
                lock (this.activeProcessList)
                {
                    processItem = this.activeProcessList.Find(x => x.Id == process.Id);
                }
                if (processItem != null)
                {
                    try
                    {
                        LogWriter.Info("Jalvera App - " + process.Id.ToString() + " exited with code:" + process.ExitCode.ToString());

                        processItem.ExitCode = process.ExitCode;
                        processItem.EndTime = DateTime.Now;
                        lock (this)
                        {
                            int exitCodeFromFile = 0;
                            if (processItem.GetExitCodeFromJalveraCodecAndDeleteExitFile(out exitCodeFromFile))
                            {
                                processItem.ExitCode = exitCodeFromFile;
                            }
                        }
                        
                        processItem.IsNormalExit = processItem.ExitCode == 7;
                        LogWriter.Info("JalveraApp is Normal Exit:" + processItem.IsNormalExit.ToString());

                        if (this.OnProcessExit != null)
                        {
                            OnProcessExit(processItem);
                        }

                        // Removal comes after the handlers, which run outside the lock, so they
                        // still see this item in the active list.
                        lock (this.activeProcessList)
                        {
                            this.activeProcessList.Remove(processItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Error("Exception while remove the process item from list :" + ex.Message);
                    }                    
                }                
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in Process_Exited: " + ex.Message);
            }
        }

        /// <summary>
        /// Matches on ReferenceID in the active list, so it reports true from launch until the exit
        /// handler or another method removes the item, even shortly after the process itself has
        /// ended.
        /// </summary>
        public bool IsAppRunning(string referenceId)
        {
            try
            {
                lock (this.activeProcessList)
                {
                    foreach (ProcessItem p in this.activeProcessList)
                    {
                        if (p != null && p.StartParam.ReferenceID == referenceId)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Debug("Exception in IsAppRunning: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Asks the process to close its main window first and kills it only when that request
        /// returns false, for example when it has no main window. When the request succeeds, the
        /// process is left to exit on its own. Close then releases the Process object's handle.
        /// </summary>
        private void TerminateProcess(Process process)
        {
            try
            {
                LogWriter.Debug("TerminateProcess: " + process.Id.ToString() + " " + process.ProcessName);
                if (!process.CloseMainWindow())
                {
                    process.Kill();
                }
                process.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception while terminating process: " + ex.Message);
            }
        }

        /// <summary>
        /// Terminates every active item with this ReferenceID while holding the list lock, but
        /// leaves the items in the list. Process_Exited removes each one when it exits and raises
        /// OnProcessExit for it.
        /// </summary>
        public void CloseApp(string referenceId)
        {
            LogWriter.Info("Close App - " + referenceId);
            try
            {
                lock (this.activeProcessList)
                {
                    foreach (ProcessItem p in this.activeProcessList)
                    {
                        if (p != null && p.StartParam.ReferenceID == referenceId)
                        {
                            TerminateProcess (p.Instance);                        
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception while closing process: " + e.Message);
            }
        }

        /// <summary>
        /// Takes a snapshot and empties the active list under the lock, then terminates outside the
        /// lock, skipping items that have already exited. Because the list is emptied first,
        /// Process_Exited finds none of these items, so OnProcessExit is not raised and their
        /// ExitCode stays null. Always returns true.
        /// </summary>
        public bool CloseAllApps()
        {
            LogWriter.Debug("Closing All JalveraApp instances - start");
            List<ProcessItem> taskList;
            lock (this.activeProcessList)
            {
                taskList = new List<ProcessItem>(this.activeProcessList);

                this.activeProcessList.Clear();
            }
            
            foreach (ProcessItem p in taskList)
            {
                try
                {
                    if (p == null || p.Instance == null || p.Instance.HasExited)
                    {
                        continue;
                    }
                    TerminateProcess(p.Instance);
                }
                catch (Exception e)
                {
                    LogWriter.Debug("Exception while closing process: " + e.Message);
                }
                
            }
            LogWriter.Error("Closing All JalveraApp instances - end");

            return true;

        }


        /// <summary>
        /// close running hosts if new active session id is not equal to session id linked to active hosts
        /// </summary>
        /// <param name="activeSesion"></param>
        public void CloseJalveraAppsIfNotActiveSession(int activeSesion)
        {
           
            // Works in two phases. First, under the list lock, it picks from allProcessList each
            // host still running in a session other than activeSesion. Then it removes, terminates
            // and relaunches each one in activeSesion with its original StartParam. For example,
            // with hosts in sessions 1 and 2 and activeSesion 2, only the session 1 host is
            // replaced. Because the item is removed before it is terminated, Process_Exited
            // ignores the old process.
            List<ProcessItem> processToRemove = new List<ProcessItem>();
            LogWriter.Debug("CloseJalveraAppsIfNotActiveSession:" + activeSesion.ToString());
            lock (this.activeProcessList)
            {
                this.allProcessList.ForEach((processItem) =>
                {
                    try
                    {
                        if (!processItem.Instance.HasExited)
                        {
                            LogWriter.Debug("--process item, IsHost-" + processItem.IsHost.ToString());
                            LogWriter.Debug("--process item, SessionId-" + processItem.Instance.SessionId.ToString());
                            if (processItem.IsHost && processItem.Instance.SessionId != activeSesion && !processItem.Instance.HasExited)
                            {
                                processToRemove.Add(processItem);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogWriter.Error("error adding terminating process-" + e.Message);
                    }
                });
            }

            // terminate process
            processToRemove.ForEach((processItem) =>
            {
                try
                {
                    lock (this.activeProcessList)
                    {
                        this.allProcessList.Remove(processItem);
                        this.activeProcessList.Remove(processItem);
                    }
                    LogWriter.Debug("Terminating process:" + processItem.Instance.Id.ToString() + "," + processItem.Instance.SessionId.ToString());
                    this.TerminateProcess(processItem.Instance);
                    LogWriter.Debug("starting again");
                    this.startHostApp(processItem.StartParam, activeSesion);
                }
                catch (Exception e)
                {
                    LogWriter.Error("error terminating process-" + e.Message);
                }
            });
            LogWriter.Debug("CloseJalveraAppsIfNotActiveSession exts.");
        }

        /// <summary>
        /// Returns hosts from allProcessList whose exit was handled less than timePeriodFromNow
        /// milliseconds ago. With 5000, a host whose EndTime is 3 s old is included and one 6 s old
        /// is not. Hosts dropped from the active list before their exit is handled keep a null
        /// ExitCode and are never returned.
        /// </summary>
        public List<ProcessItem> GetLastExitedHosts(int timePeriodFromNow)
        {
            List<ProcessItem> result = new List<ProcessItem>();
            try
            {
                lock (this.activeProcessList)
                {
                    this.allProcessList.ForEach((processItem) =>
                    {
                        if (processItem.IsHost)
                        {
                            if (processItem.ExitCode != null)
                            {
                                if ((DateTime.Now - processItem.EndTime).TotalMilliseconds < timePeriodFromNow)
                                {
                                    result.Add(processItem);
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception in GetLastExitedHosts: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Removes only the first active item with this ReferenceID and leaves allProcessList
        /// alone. The process keeps running, and when it exits Process_Exited no longer finds it.
        /// </summary>
        public void RemoveProcessItem(string referenceId)
        {
            try
            {
                lock (this.activeProcessList)
                {
                    ProcessItem item = this.activeProcessList.Find(p => p.StartParam.ReferenceID == referenceId);
                    if (item != null)
                    {
                        this.activeProcessList.Remove(item);
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("Exception in RemoveProcessItem: " + e.Message);
            }
        }

        /// <summary>
        /// True while the active list has any item, which includes processes that have ended but
        /// whose exit is not yet handled.
        /// </summary>
        public bool IsActiveSession()
        {
            lock (this.activeProcessList)
            {
                return this.activeProcessList.Any();
            }
        }
    }
}
