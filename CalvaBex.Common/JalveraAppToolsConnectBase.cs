/*
 * Keeps a lock-guarded list of helper processes, each entered either by launching it from start
 * info or by adopting a running one by process ID, and tagged with the caller's reference ID. An
 * entry leaves the list in one of two ways: the Exited handler finds it by process ID, fills in
 * exit details, raises OnProcessExit and removes it, or CloseAllApps empties the list in one step
 * and then ends each process. IsAppRunning and IsActiveSession query the same list, and
 * GetJalveraAppToolsDir builds the Tools path from SystemUtils.GetJalveraAppDir.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CalvaBex.Common
{
    /// <summary>
    /// Tracks helper processes started or adopted by this host, keyed by a caller reference ID, and
    /// raises OnProcessExit when one ends. Exited handlers run on thread-pool threads, so every
    /// use of the list locks it.
    /// </summary>
    public class JalveraAppToolsConnectBase
    {
        /// <summary>
        /// Shared with thread-pool Exited handlers; the list object itself is the lock. Entries are
        /// matched by process Id on exit and by StartParam.ReferenceID in IsAppRunning.
        /// </summary>
        private List<ProcessItem> activeProcessList = new List<ProcessItem>();
        private const string JALVERAAppToolsFolderName = "Tools";
        public event Action<ProcessItem> OnProcessExit;

        /// <summary>
        /// Starts the process itself, so the Exited handler is attached before Start and an exit
        /// right after launch is still reported: the handler waits on the list lock until the
        /// entry is added.
        /// </summary>
        public void AddtoActiveProcessList(string referenceID, ProcessStartInfo procStartInfo)
        {
            Process proc = new Process();
            proc.StartInfo = procStartInfo;
            proc.EnableRaisingEvents = true;
            proc.Exited += new EventHandler(Process_Exited);
            lock (activeProcessList)
            {
                proc.Start();
                ProcessItem procItem = new ProcessItem();
                procItem.Instance = proc;
                procItem.Id = proc.Id;
                procItem.StartParam = new JalveraAppStartParam()
                {
                    ReferenceID = referenceID
                };
                activeProcessList.Add(procItem);
            }
        }

        /// <summary>
        /// Adopts an already running process. GetProcessById throws when no process has that ID,
        /// before anything is added. The Exited handler is attached inside the lock, so an exit
        /// reported meanwhile waits until the entry is in the list.
        /// </summary>
        public void AddtoActiveProcessList(string referenceID, int processId)
        {
            Process proc = Process.GetProcessById(processId);
            lock (activeProcessList)
            {
                proc.EnableRaisingEvents = true;
                proc.Exited += new EventHandler(Process_Exited);
                ProcessItem procItem = new ProcessItem();
                procItem.Instance = proc;
                procItem.Id = proc.Id;
                procItem.StartParam = new JalveraAppStartParam()
                {
                    ReferenceID = referenceID
                };
                activeProcessList.Add(procItem);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each tracked process. When no entry has the process ID,
        /// as after CloseAllApps has cleared the list, the handler only logs and returns without
        /// raising OnProcessExit.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            Process proc = (sender as Process);
            LogWriter.Debug("JalveraChatApp process exited: Id : " + proc.Id + ", Exit Code : " + proc.ExitCode);
            int index = -1;
            ProcessItem procItem = null;
            lock (activeProcessList)
            {
                for (int cnt = 0; cnt < activeProcessList.Count; cnt++)
                {
                    try
                    {
                        if (activeProcessList[cnt].Id == proc.Id)
                        {
                            index = cnt;
                            try
                            {
                                LogWriter.Debug("Jalvera Chat App - " + proc.Id + " exited with code:" +
                                    proc.ExitCode);
                            }
                            catch (Exception e1) 
                            {
                                LogWriter.Error("JalveraChatApp exception while process: " + e1.Message);
                            }
                            break;
                        }
                    }
                    catch (Exception exp)
                    {
                        LogWriter.Error("Exception while Exiting Chat app:" + exp.Message);
                    }
                }
                if (index >= 0)
                {
                    procItem = activeProcessList[index];
                }
            }
            if (procItem != null)
            {
                procItem.ExitCode = proc.ExitCode;
                procItem.EndTime = DateTime.Now;
                // Only exit code 7 counts as normal; code 0 or any other value sets IsNormalExit
                // to false.
                procItem.IsNormalExit = procItem.ExitCode == 7;
                LogWriter.Debug("JalveraChatApp is Normal Exit:" + procItem.IsNormalExit);
                // Subscribers are called outside the lock and before the entry is removed, so
                // IsAppRunning and IsActiveSession still see it during the callback.
                if (OnProcessExit != null)
                {
                    OnProcessExit(procItem);
                }
                lock (activeProcessList)
                {
                    // Removal is by reference; if CloseAllApps cleared the list during the
                    // callback, this removes nothing.
                    activeProcessList.Remove(procItem);
                    LogWriter.Debug("JalveraChatFTUApp process removed from list. Current list count is :" + activeProcessList.Count);
                }
                proc.Close();
            }
        }

        public string GetJalveraAppToolsDir()
        {
            return (Path.Combine(SystemUtils.GetJalveraAppDir(), JALVERAAppToolsFolderName));
        }

        /// <summary>
        /// Copies and clears the list under the lock, then ends the copied processes outside it, so
        /// their Exited handlers find no entry and raise no OnProcessExit. Entries already exited
        /// or without an instance are skipped, and a failure on one process is logged while the
        /// rest continue. It then ends every process named by ServerName and always returns true.
        /// </summary>
        public bool CloseAllApps()
        {
            LogWriter.Debug("Closing All JalveraApp instances - start");
            List<ProcessItem> processList;
            lock (activeProcessList)
            {
                processList = new List<ProcessItem>(activeProcessList);
                activeProcessList.Clear();
            }
            foreach (ProcessItem item in processList)
            {
                try
                {
                    if (item == null || item.Instance == null || item.Instance.HasExited)
                    {
                        continue;
                    }
                    TerminateProcess(item.Instance);
                }
                catch (Exception exp)
                {
                    LogWriter.Error("Exception while closing process: " + exp.Message);
                }
            }
         
            // ServerName is empty in this class; a derived class can override it to name one more
            // process to end.
            TerminateProcessByName(ServerName);
            LogWriter.Debug("Closing All JalveraApp instances - end");
            return true;
        }

        /// <summary>
        /// Asks the process to close its main window first; CloseMainWindow returns false when
        /// there is no main window, and then the process is killed. Nothing waits for the exit, and
        /// errors are logged, not thrown.
        /// </summary>
        private void TerminateProcess(Process process)
        {
            try
            {
                LogWriter.Debug("TerminateProcess: " + process.Id + " " + process.ProcessName);
                if (!process.CloseMainWindow())
                {
                    process.Kill();
                }
                process.Close();
            }
            catch (Exception exp)
            {
                LogWriter.Error("Exception while terminating process: " + exp.Message);
            }
        }

        public bool IsAppRunning(string machineId)
        {
            LogWriter.Debug("FTU Proces exists checking with machineId : " + machineId);
            lock (activeProcessList)
            {
                return activeProcessList.Exists(x => x.StartParam.ReferenceID == machineId);
            }
        }
        
        /// <summary>
        /// Applies the same close-then-kill steps to every process with that name. The try wraps
        /// the whole loop, so an exception on one process leaves the later ones running.
        /// </summary>
        public void TerminateProcessByName(string processName)
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    LogWriter.Debug("TerminateProcess: " + process.Id + " " + process.ProcessName);
                    if (!process.CloseMainWindow())
                        {
                            process.Kill();
                       }
                    process.Close();
                 }
             }
            catch (Exception exp)
            {
                LogWriter.Error("Exception while terminating process: " + exp.Message);
            }
        }

        public virtual string ServerName { get { return string.Empty; } }

        /// <summary>
        /// True while any tracked entry remains, including during an OnProcessExit callback.
        /// </summary>
        public bool IsActiveSession()
        {
            lock (activeProcessList)
            {
                return activeProcessList.Any();
            }
        }
    }

}
