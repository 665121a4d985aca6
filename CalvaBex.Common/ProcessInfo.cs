/*
 * Declares interop enums and structs that mirror the Windows impersonation level, token type,
 * security attributes, linked token and process information layouts used by native token and
 * process calls.
 */
using Microsoft.Win32.SafeHandles;
using System;

namespace CalvaBex.Common
{
    internal enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityAnonymous,
        SecurityIdentification,
        SecurityImpersonation,
        SecurityDelegation
    }

    internal enum TOKEN_TYPE
    {
        /// <summary>
        /// Windows numbers token types from 1, while impersonation levels start at 0.
        /// </summary>
        TokenPrimary = 1,
        TokenImpersonation
    }

    internal struct SECURITY_ATTRIBUTES
    {
        public uint nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    internal struct TOKEN_LINKED_TOKEN
    {
        public IntPtr linkedToken;
    }

    internal struct PROCESS_INFORMATION
    {
        public IntPtr hProcess;
        public IntPtr hThread;
        public uint dwProcessId;
        public uint dwThreadId;
    }
}
