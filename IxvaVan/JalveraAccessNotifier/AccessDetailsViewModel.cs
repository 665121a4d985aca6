/*
 * Keeps a live list of remote machines accessing this computer and sends the user's session
 * commands back to a local pipe server. A background thread connects as a named-pipe client, reads
 * newline-terminated messages and hands each to ReadAccesspipe. ReadAccesspipe splits each message
 * on '|' and applies the list changes through the WPF dispatcher. UI commands (end one session,
 * end all, whiteboard, chat) write numeric command codes, sometimes followed by '|'-joined machine
 * ids, through WriteAccesspipe on the same shared stream. Removing the last machine, a
 * CloseAllSessions request, or any status code other than add, remove and whiteboard-close leads
 * to CloseAndExitApp, which unhooks events, stops the reader loop and closes the toast window set
 * by SetWindow.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using IxvaVan.Common;
using System.Diagnostics;
using System.Threading;
using System.IO;
using CalvaBex.Common;
using System.IO.Pipes;
using System.Collections.Specialized;

namespace IxvaVan.JalveraAccessNotifier
{
    #region AccessDetails

    /// <summary>
    /// One connected machine as listed in the view; its setters raise change notifications so bound
    /// views refresh the combined label.
    /// </summary>
    public class AccessDetails : INotifyPropertyChanged
    {
        private string machine_name;
        private string machine_id;
        private string email_id;
        public string MachineName
        {
            set
            {
                // Quotation marks are stripped, so "\"PC1\"" is stored as "PC1"; null or
                // whitespace values are stored unchanged.
                machine_name = !string.IsNullOrWhiteSpace(value) && value.Contains("\"") ? value.Replace("\"", "") : value;
                // Notifies the combined property, because MachineNameWithEmailId is derived from
                // this value.
                OnPropertyChanged("MachineNameWithEmailId");
            }
            get
            {
                return machine_name;
            }
        }
        public string MachineId
        {
            set
            {
                machine_id = value;
                OnPropertyChanged("MachineId");
            }
            get
            {
                return machine_id;
            }
        }
        public string EmailId
        {
            set
            {
                email_id = value;
                // Same reason as the MachineName setter: the combined label depends on the email.
                OnPropertyChanged("MachineNameWithEmailId");
            }
            get
            {
                return email_id;
            }
        }

        /// <summary>
        /// Gives "Name (email)" when EmailId is non-empty, e.g. "PC1 (a@b)", otherwise just
        /// MachineName, which may itself be null.
        /// </summary>
        public string MachineNameWithEmailId 
        {
            get 
            {
                if (!String.IsNullOrEmpty(EmailId))
                {
                    return MachineName + " (" + EmailId +")";
                }
                return MachineName; 
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    #endregion

    public class AccessDetailsViewModel : IDisposable,INotifyPropertyChanged
    {
        /// <summary>
        /// Loop flag for the reader thread: cleared when the thread starts and set by closePipe,
        /// after which connectionPipe stops once its current attempt and pause end.
        /// </summary>
        private bool IsPipeThreadExit;
        /// <summary>
        /// Shared between the reader thread, which replaces it on each connection attempt, and
        /// WriteAccesspipe and closePipe on the UI side.
        /// </summary>
        private NamedPipeClientStream pipeClientStream = null;
        private string totalSessionCount;
        private Visibility showWhiteboard;
        private Visibility showSessionCount;
        private bool isWhiteboardClicked;
        private Window toastWindow;
        private ObservableCollection<AccessDetails> _accessMachineList;
        public DelegateCommand EndSessionCommand { get; set; }
        public DelegateCommand EndallSessionsCommand { get; set; }
        public DelegateCommand WhiteBoardCommand { get; set; }
        public DelegateCommand ChatCommand { get; set; }
        private WhiteboardUtil whiteboardUtil = new WhiteboardUtil();
        private string imagepath = string.Empty;
        private string titletext = string.Empty;
        private string message = string.Empty;
        private string closemessage = string.Empty;
        private string closeToolTip = string.Empty;

        /// <summary>
        /// Outgoing codes; each is sent as the first '|' field of a message line.
        /// </summary>
        public enum AccessDetailsCommands : int
        {
            CloseSession = 1001,
            CloseAllSessions = 1002,
            ExitConnection = 1003,
            WhiteBoard = 1004,
            Chat = 1005
        }

        /// <summary>
        /// Incoming status codes, as ReadAccesspipe compares them.
        /// </summary>
        public enum AccessViewStatus : int
        {
            Add = 1001,
            Remove = 1002,
            /// <summary>
            /// ReadAccesspipe handles this code and any other unlisted integer the same way, by
            /// closing the app.
            /// </summary>
            Close = 1003,
            WhiteboardClose = 1004
        }

        /// <summary>
        /// Starts the pipe reader, creates the list, hooks commands and events, then loads the
        /// localized texts.
        /// </summary>
        public AccessDetailsViewModel()
        {
            StartAccessDetailPipeClient("AcessDetailsNotificationPipe");
            _accessMachineList = new ObservableCollection<AccessDetails>();            
            // Hooks CollectionChanged on _accessMachineList, so it must run after the collection is
            // created.
            RegisterEvents(true);
            // Reloads the localized strings whenever the resource loader reports new resources.
            ResourceLoader.Instance.ResourceLoadNotify += OnResourceLoadNotified;
            EventListener.StartWaitforScribblerLaunchThread();
            setvalues();
        }

        /// <summary>
        /// Maps the flag to Visible or Collapsed.
        /// </summary>
        public void SetWhiteboardStatus(bool showWhiteboard)
        {
            ShowWhiteboard = showWhiteboard ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// CloseAndExitApp closes this window; until it is set, the null-conditional calls there
        /// skip the close.
        /// </summary>
        public void SetWindow(Window childWindow)
        {
            toastWindow = childWindow;
        }

        /// <summary>
        /// BorderWidth depends on the first item, so every list change re-raises it.
        /// </summary>
        private void _accessMachineList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("BorderWidth");
        }

        private void OnResourceLoadNotified()
        {
            setvalues();
        }

        private void setvalues()
        {
            ImagePath = "/Icons/rpcicon.png";
            Titletext = "CalvaBex Performance";
            Message = ResourceLoader.Instance.LoadString("YourComputerIsRemotelyAccessedBy");
            CloseMessage = ResourceLoader.Instance.LoadString("CloseAllSessions");
            ShowSessionCount = Visibility.Visible;
            CloseToolTip = ResourceLoader.Instance.LoadString("EndAllSessions");
        }

        /// <summary>
        /// The setter only stores the reference and raises no notification; the CollectionChanged
        /// handler stays on the collection RegisterEvents(true) hooked.
        /// </summary>
        public ObservableCollection<AccessDetails> AccessMachineList
        {
            set
            {
                _accessMachineList = value;
            }
            get
            {
                return _accessMachineList;
            }
        }

        /// <summary>
        /// Set by setTotalCount after every processed pipe message.
        /// </summary>
        public string TotalSessionCount
        {
            set
            {
                totalSessionCount = value;
                OnPropertyChanged("TotalSessionCount");
            }
            get
            {
                return totalSessionCount;
            }
        }

        public Visibility ShowWhiteboard
        {
            set
            {
                showWhiteboard = value;
                OnPropertyChanged("ShowWhiteboard");
            }
            get
            {
                return showWhiteboard;
            }
        }
            

        public Visibility ShowSessionCount
        {
            set
            {
                showSessionCount = value;
                OnPropertyChanged("ShowSessionCount");
            }
            get
            {
                return showSessionCount;
            }
        }

        /// <summary>
        /// Gives 270 when the first listed machine has a non-empty EmailId, otherwise 0; an empty
        /// list also gives 0.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                // Hardcoding 270 to avoid date to trim
                return _accessMachineList.FirstOrDefault()?.EmailId != null &&
                       _accessMachineList.FirstOrDefault().EmailId != ""
                    ? 270
                    : 0;
            }
        }

        /// <summary>
        /// True creates the four commands and hooks the list and whiteboard events; false clears
        /// the commands and unhooks them, which is what Dispose uses.
        /// </summary>
        public void RegisterEvents(bool isRegister)
        {
            if (isRegister)
            {
                EndSessionCommand = new DelegateCommand(x => { OnEndSessionClicked(x); });
                EndallSessionsCommand = new DelegateCommand(x => { OnEndallSessionsClicked(x); });
                WhiteBoardCommand = new DelegateCommand(x => { OnWhiteBoardClicked(x); });
                ChatCommand = new DelegateCommand(x => { OnChatClicked(x); });

                // Requires _accessMachineList to exist already.
                _accessMachineList.CollectionChanged += _accessMachineList_CollectionChanged;
                whiteboardUtil.WhiteboardClosed += OnWhiteboardClosed;
            }
            else
            {
                EndSessionCommand = null;
                EndallSessionsCommand = null;
                WhiteBoardCommand = null;
                ChatCommand = null;
                
                if (_accessMachineList != null)
                {
                    _accessMachineList.CollectionChanged -= _accessMachineList_CollectionChanged;
                }

                if (whiteboardUtil != null)
                {
                    whiteboardUtil.WhiteboardClosed -= OnWhiteboardClosed;
                }
            }
        }

        /// <summary>
        /// Resets the toggle when WhiteboardUtil reports the whiteboard closed, so the next click
        /// starts it again.
        /// </summary>
        private void OnWhiteboardClosed()
        {
            IsWhiteboardClicked = false;
        }

        /// <summary>
        /// The parameter must be the owning Window. Without Chat.exe a modal popup is shown;
        /// otherwise code 1005 is sent to the pipe server. Any exception is swallowed.
        /// </summary>
        private void OnChatClicked(object x)
        {
            try
            {
                if (!IsChatExists())
                {
                    var messageBox = new ChatMessagePopUp { Owner = (Window)x, 
                        WindowStartupLocation =  WindowStartupLocation.CenterOwner};
                    messageBox.ShowDialog();
                }
                else
                {
                    int commandType = (int)AccessDetailsCommands.Chat;
                    string chatCmd = commandType.ToString();
                    WriteAccesspipe(chatCmd, commandType);
                }
            }
            catch (Exception)
            {
                    
            }
        }

        private void OnWhiteBoardClicked(object x)
        {
            // While the toggle is off and a ScribblerOverlay process is already running, the click
            // does nothing, so a whiteboard not started here is left alone.
            if (IsWhiteboardClicked == false && Process.GetProcessesByName("ScribblerOverlay").Length > 0)
            {
                return;
            }

            // The flag is flipped before the call, so it records the state the call is meant to
            // produce.
            IsWhiteboardClicked = !IsWhiteboardClicked;
            startstopWhiteboard();
        }

        private void startstopWhiteboard()
        {
            // The current process id is passed as a string.
            whiteboardUtil.StartStopWhiteboard(Process.GetCurrentProcess().Id.ToString());
        }
        
        /// <summary>
        /// Builds "1002|id1|id2..." from every listed machine, e.g. ids A and B give "1002|A|B". A
        /// running whiteboard is stopped first, and WriteAccesspipe exits the app for this code.
        /// </summary>
        private void OnYesClicked(object x)
        {
            string machineIds = "";
            int closeType = (int)AccessDetailsCommands.CloseAllSessions;
            foreach (AccessDetails detail in AccessMachineList)
            {
                machineIds = machineIds + "|" + detail.MachineId;
            }
            string closemachineId = closeType.ToString() + machineIds;
            if (IsWhiteboardClicked)
            {
                startstopWhiteboard();
                IsWhiteboardClicked = false;
            }
            WriteAccesspipe(closemachineId, closeType);
        }

        private void setTotalCount()
        {
            // A null list gives a null count string.
            TotalSessionCount = AccessMachineList?.Count.ToString();
        }

        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive on shutdown.
        /// </summary>
        private void StartAccessDetailPipeClient(string NotificationpipeName)
        {
            IsPipeThreadExit = false;

            var readthread = new Thread(() =>
            {
                connectionPipe(NotificationpipeName);
            })
            { IsBackground = true };
            readthread.Start();
        }

        
        /// <summary>
        /// Each pass connects to the pipe on the local machine (".") with a 5-second timeout and
        /// reads lines until null or an IOException. It then always waits 5 seconds before retrying
        /// while the exit flag is clear. Timeouts and other exceptions are only logged.
        /// </summary>
        private void connectionPipe(string NotificationpipeName)
        {
            while (!IsPipeThreadExit)
            {
                try
                {
                    // Assigning the shared field here lets WriteAccesspipe write to the current
                    // connection; the stream is disposed when this attempt ends.
                    using (pipeClientStream = new NamedPipeClientStream(
                        ".",
                        NotificationpipeName,
                        PipeDirection.InOut,
                        PipeOptions.Asynchronous))
                    {
                        LogWriter.Info("Attempting to connect to pipe: " + NotificationpipeName);
                        pipeClientStream.Connect(5000); // 5 seconds timeout
                        LogWriter.Info("Connected to pipe: " + NotificationpipeName);

                        // Messages are lines, as WriteAccesspipe writes them.
                        StreamReader reader = new StreamReader(pipeClientStream, Encoding.UTF8);

                        // Keep the pipe connection open
                        while (pipeClientStream.IsConnected)
                        {
                            try
                            {
                                // Read one message; null means the server disconnected.
                                string data = reader.ReadLine();

                                if (data == null)
                                {
                                    // Server disconnected
                                    LogWriter.Warning("Server disconnected: " + NotificationpipeName);
                                    break;
                                }

                                // Parsing and dispatching happen before the line is logged.
                                ReadAccesspipe(data);

                                LogWriter.Info("Received data: " + data);
                            }
                            catch (IOException ioEx)
                            {
                                // Server disconnected
                                LogWriter.Warning("Server disconnected or IO exception: " + ioEx.Message);
                                break;
                            }
                        }
                    }
                }
                catch (TimeoutException)
                {
                    LogWriter.Warning("Connection to pipe timed out: " + NotificationpipeName);
                }
                catch (Exception ex)
                {
                    LogWriter.Error("Exception in pipe client connection: " + ex.Message);
                }
                finally
                {
                    // Wait before attempting to reconnect
                    LogWriter.Info("Attempting to reconnect to pipe: " + NotificationpipeName);
                    // The pause follows every attempt, including a clean disconnect, so reconnects
                    // are at least 5 seconds apart.
                    Thread.Sleep(5000);
                }
            }
        }


        /// <summary>
        /// Reads lines from the current stream until the exit flag is set, passing non-blank lines
        /// to ReadAccesspipe and pausing 10 ms on null or blank ones.
        /// </summary>
        private void ReadPipe()
        {
            using (StreamReader reader = new StreamReader(pipeClientStream))
            {
                while (!IsPipeThreadExit)
                {
                    var message = reader.ReadLine();
                    if(!String.IsNullOrWhiteSpace(message))
                        ReadAccesspipe(message);
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            }
        }

        /// <summary>
        /// Expects "status|name|id|email", e.g. "1001|PC1|42|a@b" adds PC1 with id 42 and that
        /// email. A blank name becomes the localized "Unknown" and missing fields become empty.
        /// Fields are split on the calling thread; the list and counts change inside the dispatcher
        /// action on the UI thread.
        /// </summary>
        public void ReadAccesspipe(string message)
        {
            LogWriter.Info("message: " + message + " received in AccessDetailsViewModel");
            string[] msgarray = message.Split('|');
            string status = msgarray[0];
            string machinename = msgarray.Length > 1 ? String.IsNullOrWhiteSpace(msgarray[1]) ? ResourceLoader.Instance.LoadString("Unknown") : msgarray[1] : String.Empty;
            string machineId = msgarray.Length > 2 ? msgarray[2] : String.Empty;
            string emailId = msgarray.Length > 3 ? msgarray[3] : String.Empty;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Convert.ToInt32(status) == (int)AccessViewStatus.Add)
                {
                    // An id already in the list is ignored, so repeated add messages create no
                    // duplicates.
                    if (!AccessMachineList.Any(x => x.MachineId == machineId))
                        AccessMachineList.Add(new AccessDetails { MachineName = machinename, MachineId = machineId, EmailId = emailId });
                    
                }
                else if (Convert.ToInt32(status) == (int)AccessViewStatus.Remove)
                {
                    // Removing the last machine exits the app through RemoveDetail.
                    RemoveDetail(machineId);
                }
                else if (Convert.ToInt32(status) == (int)AccessViewStatus.WhiteboardClose)
                {
                    // Only clears the flag; the whiteboard is not toggled here.
                    IsWhiteboardClicked = false;
                }
                else
                {
                    // The app is closed first, then a running whiteboard is toggled off;
                    // setTotalCount still runs afterwards.
                    CloseAndExitApp();
                    if (IsWhiteboardClicked)
                    {
                        startstopWhiteboard();
                    }
                }
                setTotalCount();
            }));            
        }

        /// <summary>
        /// The parameter is the bound AccessDetails. Sends "1001|id", then removes the entry
        /// locally, which exits the app if it was the last one.
        /// </summary>
        private void OnEndSessionClicked(object x)
        {
            AccessDetails val = (AccessDetails)x;
            int closeType = (int)AccessDetailsCommands.CloseSession;
            String closemachineId = closeType.ToString() + "|" + val.MachineId;
            WriteAccesspipe(closemachineId, closeType);
            RemoveDetail(val.MachineId);
        }

        /// <summary>
        /// YesClick is hooked only while the modal confirmation is open; the parameter must be the
        /// owning Window.
        /// </summary>
        private void OnEndallSessionsClicked(object x)
        {
            MessageboxWindow messageBoxWindow = new MessageboxWindow();
            MessageboxViewModel messageBoxViewModel = new MessageboxViewModel();
            messageBoxViewModel.YesClick += OnYesClicked;
            messageBoxWindow.DataContext = messageBoxViewModel;
            messageBoxWindow.Owner = (Window)x; 
            messageBoxWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            messageBoxWindow.ShowDialog();
            messageBoxViewModel.YesClick -= OnYesClicked;
        }

        /// <summary>
        /// A CloseAllSessions request exits even when the pipe is down or the write fails. Write
        /// errors are swallowed.
        /// </summary>
        public void WriteAccesspipe(string message, int closeType)
        {
            try
            {
                // With no connected stream the message is dropped without error.
                if (pipeClientStream != null && pipeClientStream.IsConnected)
                {
                    var writer = new StreamWriter(pipeClientStream);
                    writer.WriteLine(message);
                    writer.Flush();
                }
            }
            catch
            {
            }
            // Exit follows a CloseAllSessions request even when the write did not happen.
            if (closeType == (int)AccessDetailsCommands.CloseAllSessions)
            {
                ExitApp();
            }
        }

        /// <summary>
        /// Stops a running whiteboard, sends 1003, then pauses 200 ms before the pipe is closed so
        /// the message has time to go out.
        /// </summary>
        public void ExitApp()
        {
            if (IsWhiteboardClicked)
            {
                startstopWhiteboard();
            }
            int closeType = (int)AccessDetailsCommands.ExitConnection;
            // This code is not CloseAllSessions, so WriteAccesspipe does not call back into
            // ExitApp.
            WriteAccesspipe(closeType.ToString(), closeType);
            Thread.Sleep(200);
            CloseAndExitApp();
        }

        /// <summary>
        /// Dispose unhooks events first, closePipe then ends the reader loop, and last the popup
        /// and toast window are closed.
        /// </summary>
        private void CloseAndExitApp()
        {
            Dispose();
            closePipe();
            
            ((ToastPopup)toastWindow)?.AccessPopup?.Close();
            
            toastWindow?.Close();
        }

        private void closePipe()
        {
            // The flag is set before the stream closes, so when the reader's read fails and its
            // pause ends, the loop exits instead of reconnecting.
            IsPipeThreadExit = true;
            if(pipeClientStream!=null)
            {
                pipeClientStream.Close();
                pipeClientStream = null;
            }
        }

        /// <summary>
        /// Removes the first entry with this id and exits the app once the list is empty; an
        /// unknown id is only logged.
        /// </summary>
        private void RemoveDetail(string machineId)
        {
            LogWriter.Info("inside RemoveDetail function in AccessDetailsViewModel");
            LogWriter.Info("AccessMachineList count is " + AccessMachineList.Count.ToString() + " in AccessDetailsViewModel");
            // Find runs on a copied list.
            AccessDetails item = AccessMachineList.ToList().Find(i => i.MachineId == machineId);
            if (item != null)
            {
                AccessMachineList.Remove(item);

                if(AccessMachineList.Count == 0)
                {
                    LogWriter.Info("calling ExitApp in AccessDetailsViewModel");
                    ExitApp();
                }
            }
            else
            {
                LogWriter.Info("could not find item in AccessMachineList against id: " + machineId + " in AccessDetailsViewModel");
            }
        }

        /// <summary>
        /// True only when JalveraApp\Tools\Chat.exe exists under the application's base directory.
        /// </summary>
        public bool IsChatExists()
        {
            string curPath = AppDomain.CurrentDomain.BaseDirectory;
            string exePath = Path.Combine(curPath, "JalveraApp", "Tools", "Chat.exe");
            if (File.Exists(exePath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether this view model believes the whiteboard is running; cleared by WhiteboardClosed
        /// and by the WhiteboardClose status.
        /// </summary>
        public bool IsWhiteboardClicked
        {
            get
            {
                return isWhiteboardClicked;
            }
            set
            {
                isWhiteboardClicked = value;
                OnPropertyChanged("IsWhiteboardClicked");
            }
        }

        public string ImagePath
        {
            get { return imagepath; }
            set
            {
                imagepath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        public string Titletext
        {
            get { return titletext; }
            set
            {
                titletext = value;
                OnPropertyChanged("Titletext");
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public string CloseMessage
        {
            get { return closemessage; }
            set
            {
                closemessage = value;
                OnPropertyChanged("CloseMessage");
            }
        }

        public string CloseToolTip
        {
            get { return closeToolTip; }
            set
            {
                closeToolTip = value;
                OnPropertyChanged("CloseToolTip");
            }
        }

        /// <summary>
        /// Only unhooks events; closing the pipe is done separately by closePipe, and
        /// CloseAndExitApp calls both.
        /// </summary>
        public void Dispose()
        {
            RegisterEvents(false);
            ResourceLoader.Instance.ResourceLoadNotify -= OnResourceLoadNotified;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
