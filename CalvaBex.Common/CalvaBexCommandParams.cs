/*
 * Defines string constants used as fixed key names for connection settings, feature switches,
 * credentials and session state. The class has no methods and no instance state. Blank lines split
 * the constants into feature, credential and session groups, and a key's text can differ from its
 * constant name.
 */
namespace CalvaBex.Common
{
    public class CalvaBexCommandParams
    {
        public const string USE_SSL = "useSSL";
        public const string SERVER_URL = "serverUrl";
        public const string SERVER_LATENCY = "serverLatency";
        public const string MACHINE_ID = "machineId";
        public const string ENABLE_UDP = "enableUDP";
        /// <summary>
        /// The key is the short 'enableFT', not a spelled-out form, so match on this constant
        /// rather than retyping the text.
        /// </summary>
        public const string ENABLE_FILE_TRANSFER = "enableFT";
        public const string ENABLE_BHS = "enableBHS";
        public const string ENABLE_CHAT = "enableChat";
        public const string ENABLE_CLIPBOARD = "enableClipboard";
        public const string ENABLE_BLOCK_INPUT = "enableBlockInput";
        public const string ENABLE_TAKE_SCREENSHOT = "enableTakeScreenshot";
        public const string ENABLE_WHITEBOARD = "enableWhiteboard";
        public const string ENABLE_RECORDING = "enableRecording";
        public const string ENABLE_RESTART = "enableRestart";
        public const string UDP_SWITCHING_DELAY = "udpSwitchingDelay";
        /// <summary>
        /// JalveraAppFeatures serializes its wallpaper switch as 'enableHideWallPaper', so this key
        /// and that JSON name are not interchangeable.
        /// </summary>
        public const string ENABLE_REMOVE_WALLPAPER = "enableRemoveWallpaper";
        public const string RESTART_MODE = "restartMode";

        public const string USER_NAME = "userName";
        public const string ENABLE_AUTH = "enableAuth";        
        public const string ENABLE_PERSONALKEY_AUTH = "enablePersonalKeyAuth";
        public const string ENABLE_WINDOWS_AUTH = "enableWindowsAuth";
        public const string PERSONAL_KEY = "personalKey";
        public const string PASSWORD = "password";

        public const string IS_AUTHENTICATED = "isAuthenticated";
        public const string NEED_ACCESS_PERMISSION = "needAccessPermission";
        public const string IS_LOCKED = "isLocked";
        public const string WAIT_TIME = "waitTime";
        public const string SESSION_KEY = "sessionKey";
        public const string USER_NAME_WIN = "userNameWin";
        public const string FILE_TRANSFER_AUTH = "fileTransferAuth";
        public const string AUTHENTICATED_TYPE = "authenticatedType";
        public const string VIEWER_IP = "viewerIp";
        public const string VIEWER_LAST_SESSION_TIME = "viewerLastSessionTime";

        public const string ENCRYPT_KEY_SELECT_MODE = "encryptKeySelectMode";       
    }
}
