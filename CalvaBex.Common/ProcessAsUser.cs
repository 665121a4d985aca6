using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CalvaBex.Common
{
    /// <summary>
    /// Starts a command line in a user's Windows session with that user's token (Windows only).
    /// The caller must be allowed to query session tokens, as a service running as LocalSystem is.
    /// </summary>
    public class ProcessAsUser
    {
        private const uint MAXIMUM_ALLOWED = 0x02000000;
        /// <summary>
        /// Value of TokenLinkedToken in the Win32 TOKEN_INFORMATION_CLASS enumeration.
        /// </summary>
        private const int TokenLinkedToken = 19;
        /// <summary>
        /// Gives a console program its own window instead of sharing the caller's console.
        /// </summary>
        private const uint CREATE_NEW_CONSOLE = 0x00000010;
        /// <summary>
        /// Required because CreateEnvironmentBlock builds a Unicode environment block.
        /// </summary>
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;
        private const uint STARTF_USESHOWWINDOW = 0x00000001;

        /// <summary>
        /// Field order and types must match the native STARTUPINFOW; cb tells the API which size it
        /// was given.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public uint dwX;
            public uint dwY;
            public uint dwXSize;
            public uint dwYSize;
            public uint dwXCountChars;
            public uint dwYCountChars;
            public uint dwFillAttribute;
            public uint dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr phToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out TOKEN_LINKED_TOKEN tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr hExistingToken, uint dwDesiredAccess, ref SECURITY_ATTRIBUTES lpTokenAttributes, SECURITY_IMPERSONATION_LEVEL impersonationLevel, TOKEN_TYPE tokenType, out IntPtr phNewToken);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);

        /// <summary>
        /// lpCommandLine is a StringBuilder because CreateProcessW may write into the command-line
        /// buffer.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, StringBuilder lpCommandLine, ref SECURITY_ATTRIBUTES lpProcessAttributes, ref SECURITY_ATTRIBUTES lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Starts cmdLine in the active console session. See LaunchInSession.
        /// </summary>
        public static bool Launch(string cmdLine, out int processId, int showWindow, bool elevated)
        {
            // With no session on the physical console the id is 0xFFFFFFFF, which becomes -1 here
            // and makes WTSQueryUserToken fail.
            return LaunchInSession(cmdLine, (int)WindowsSessionHelper.WTSGetActiveConsoleSessionId(), out processId, showWindow, elevated);
        }

        /// <summary>
        /// showWindow is the SW_ value for the new window (0 hides it, 5 shows it). With elevated,
        /// the user's linked (full administrator) token is used where the user has one.
        /// </summary>
        public static bool LaunchInSession(string cmdLine, int sessionId, out int processId, int showWindow, bool elevated)
        {
            processId = 0;
            IntPtr userToken = IntPtr.Zero;
            IntPtr linkedToken = IntPtr.Zero;
            IntPtr primaryToken = IntPtr.Zero;
            IntPtr environment = IntPtr.Zero;

            try
            {
                if (!WTSQueryUserToken((uint)sessionId, out userToken))
                {
                    LogWriter.Error("ProcessAsUser: WTSQueryUserToken failed for session " + sessionId + ": " + Marshal.GetLastWin32Error());
                    return false;
                }

                IntPtr sourceToken = userToken;
                if (elevated)
                {
                    TOKEN_LINKED_TOKEN linked;
                    int returnLength;
                    // This fails when the user has no linked token, as for a standard user; the
                    // plain user token is then used.
                    if (GetTokenInformation(userToken, TokenLinkedToken, out linked, Marshal.SizeOf(typeof(TOKEN_LINKED_TOKEN)), out returnLength))
                    {
                        linkedToken = linked.linkedToken;
                        sourceToken = linkedToken;
                    }
                    else
                    {
                        LogWriter.Warning("ProcessAsUser: no linked token, using the user token: " + Marshal.GetLastWin32Error());
                    }
                }

                SECURITY_ATTRIBUTES attributes = new SECURITY_ATTRIBUTES();
                attributes.nLength = (uint)Marshal.SizeOf(attributes);
                // CreateProcessAsUser needs a primary token, so the queried or linked token is
                // duplicated as one.
                if (!DuplicateTokenEx(sourceToken, MAXIMUM_ALLOWED, ref attributes, SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, TOKEN_TYPE.TokenPrimary, out primaryToken))
                {
                    LogWriter.Error("ProcessAsUser: DuplicateTokenEx failed: " + Marshal.GetLastWin32Error());
                    return false;
                }

                // Without a block the child gets the calling process's environment instead of the
                // user's.
                if (!CreateEnvironmentBlock(out environment, primaryToken, false))
                {
                    environment = IntPtr.Zero;
                }

                STARTUPINFO startupInfo = new STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(startupInfo);
                // The interactive desktop of the session, so windows are visible to the user.
                startupInfo.lpDesktop = "winsta0\\default";
                // wShowWindow is honoured only with this flag set.
                startupInfo.dwFlags = STARTF_USESHOWWINDOW;
                startupInfo.wShowWindow = (short)showWindow;

                PROCESS_INFORMATION processInfo;
                if (!CreateProcessAsUser(primaryToken, null, new StringBuilder(cmdLine), ref attributes, ref attributes, false, CREATE_UNICODE_ENVIRONMENT | CREATE_NEW_CONSOLE, environment, null, ref startupInfo, out processInfo))
                {
                    LogWriter.Error("ProcessAsUser: CreateProcessAsUser failed: " + Marshal.GetLastWin32Error());
                    return false;
                }

                // Only the id is returned; closing both handles does not end the process.
                processId = (int)processInfo.dwProcessId;
                CloseHandle(processInfo.hThread);
                CloseHandle(processInfo.hProcess);
                return true;
            }
            finally
            {
                // Runs on every return path; each handle is released only if it was obtained.
                if (environment != IntPtr.Zero)
                {
                    DestroyEnvironmentBlock(environment);
                }
                foreach (IntPtr token in new[] { primaryToken, linkedToken, userToken })
                {
                    if (token != IntPtr.Zero)
                    {
                        CloseHandle(token);
                    }
                }
            }
        }
    }
}
