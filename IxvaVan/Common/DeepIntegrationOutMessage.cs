/*
 * Defines two integer-coded enums with no logic of their own: status messages numbered 1000 to
 * 1048, and commands numbered 1017 to 1025.
 */
using System.Windows;
namespace IxvaVan.Common
{
    /// <summary>
    /// Values run without gaps from 1000 to 1048, so a new member should take 1049 to keep each
    /// code unique within this enum.
    /// </summary>
    public enum DeepIntegrationOutMessage
    {
        Connecting = 1000,
        Authenticating = 1001,
        AuthenticationCancelled = 1002,
        AuthenticationSuccess = 1003,
        ConnectionSuccess = 1004,
        WaitingforthePermission = 1005,
        PermissionDenied = 1006,
        PermissionGranted = 1007,
        SetStartTime = 1008,
        ConnectionType = 1009,
        ChatStarted = 1010,
        ChatClosed = 1011,
        FTUStarted = 1012,
        FTUClosed = 1013,
        CodecClosed = 1014,
        ConnectionFlowUpdate = 1015,
        InvalidToken = 1016,
        HostNotReady = 1017,
        BrokerNotReady = 1018,
        FTUErrorCheckRemoteUserLogOff = 1019,
        HostDetailNotAvailable = 1020,
        HostConnectionInProgress = 1021,
        HostConnected = 1022,
        HostOffline = 1023,
        HostIsThisComputer = 1024,
        FTUConnectionInProgress = 1025,
        FTUConnected = 1026,
        ChatConnectionInProgress = 1027,
        ConnectRequestTimedOut = 1028,
        ConnectionNotReady = 1029,
        HostInvalidToken = 1030,
        SendErrorReportStartedProcessing = 1031,
        SendErrorReportInProgress = 1032,
        SendErrorReportNoLog = 1033,
        SendErrorReportFailed = 1034,
        SendErrorReportProgress = 1035,
        SendErrorReportSuccess = 1036,
        /// <summary>
        /// From here on, earlier statuses repeat with FTU or Chat suffixes under their own codes,
        /// so each variant stays distinguishable by number.
        /// </summary>
        HostNotReadyFTU = 1037,
        HostDetailNotAvailableFTU = 1038,
        AuthenticationCancelledFTU = 1039,
        HostOfflineFTU = 1040,
        HostIsThisComputerFTU = 1041,
        ConnectRequestTimedOutFTU = 1042,
        ConnectionNotReadyFTU = 1043,
        BrokerNotReadyFTU = 1044,
        HostInvalidTokenFTU = 1045,
        FTUErrorCheckPolicyPackage = 1046,
        HostNotReadyChat = 1047,
        ConnectionNotReadyChat = 1048
    }
    /// <summary>
    /// Its values 1017 to 1025 equal codes in DeepIntegrationOutMessage, such as HostNotReady at
    /// 1017, so a bare integer does not show which enum it belongs to.
    /// </summary>
    public enum CalvaBexPerformanceCommand
    {
        ConnectToHost = 1017,
        ExitApp = 1018,
        ConnectToChat = 1019,
        ConnectToFTU = 1020,
        Restart = 1021,
        RestartSafeMode = 1022,
        CloseConnection = 1023,
        SendErrorReport = 1024,
        CloseFTUConnection = 1025
    }
}
