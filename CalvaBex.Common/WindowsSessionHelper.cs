using System;
using System.Runtime.InteropServices;

namespace CalvaBex.Common
{
    /// <summary>
    /// Reads the user of the active console session through the WTS API (Windows only).
    /// </summary>
    public class WindowsSessionHelper
    {
        private enum WTS_INFO_CLASS
        {
            /// <summary>
            /// These values must match the native WTS_INFO_CLASS numbering.
            /// </summary>
            WTSUserName = 5,
            WTSDomainName = 7
        }

        /// <summary>
        /// WTSGetActiveConsoleSessionId returns 0xFFFFFFFF when no session is attached to the
        /// console.
        /// </summary>
        private const uint NoActiveSession = 0xFFFFFFFF;

        [DllImport("kernel32.dll")]
        internal static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, uint sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// Returns DOMAIN\user for the active console session, or an empty string when no user is
        /// logged on there.
        /// </summary>
        public static string GetLogonCurrentUserName()
        {
            uint sessionId = WTSGetActiveConsoleSessionId();
            if (sessionId == NoActiveSession)
            {
                return string.Empty;
            }

            string userName = QuerySessionString(sessionId, WTS_INFO_CLASS.WTSUserName);
            if (string.IsNullOrEmpty(userName))
            {
                return string.Empty;
            }

            // When no domain is returned, the bare user name is used.
            string domainName = QuerySessionString(sessionId, WTS_INFO_CLASS.WTSDomainName);
            return string.IsNullOrEmpty(domainName) ? userName : domainName + "\\" + userName;
        }

        private static string QuerySessionString(uint sessionId, WTS_INFO_CLASS infoClass)
        {
            IntPtr buffer;
            uint bytesReturned;
            // The buffer is freed only after a successful query.
            if (!WTSQuerySessionInformation(IntPtr.Zero, sessionId, infoClass, out buffer, out bytesReturned))
            {
                return string.Empty;
            }

            try
            {
                // CharSet.Unicode binds the W entry point, so the buffer holds UTF-16 text.
                return Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                WTSFreeMemory(buffer);
            }
        }
    }
}
