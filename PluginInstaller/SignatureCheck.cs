using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace PluginInstaller
{
    /// <summary>
    /// Authenticode check of a downloaded setup file: WinVerifyTrust must accept its signature, and
    /// its signer must be the signer of this program. Any failure, including an unsigned file,
    /// counts as untrusted.
    /// </summary>
    public static class SignatureCheck
    {
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_NONE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_IGNORE = 0;

        /// <summary>
        /// Field order and types must match the native structure; cbStruct tells the API which size
        /// was passed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WINTRUST_DATA pWVTData);

        public static bool IsSignedBySamePublisher(string filePath)
        {
            IntPtr pFile = IntPtr.Zero;
            try
            {
                WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO { cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)), pcwszFilePath = filePath };
                pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                // false because the new block holds no earlier structure; the path string
                // marshalled here is freed by DestroyStructure in finally.
                Marshal.StructureToPtr(fileInfo, pFile, false);
                // With WTD_STATEACTION_IGNORE no state handle is kept, so no closing call is
                // needed afterwards.
                WINTRUST_DATA data = new WINTRUST_DATA
                {
                    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)),
                    dwUIChoice = WTD_UI_NONE,
                    fdwRevocationChecks = WTD_REVOKE_NONE,
                    dwUnionChoice = WTD_CHOICE_FILE,
                    pFile = pFile,
                    dwStateAction = WTD_STATEACTION_IGNORE
                };
                // Any nonzero result, such as an unsigned or altered file, means failure.
                if (WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data) != 0)
                {
                    LogWriter.Error("The setup file has no valid signature.");
                    return false;
                }
                // CreateFromSignedFile throws for an unsigned file, this program included; the
                // catch turns that into false.
                X509Certificate fileSigner = X509Certificate.CreateFromSignedFile(filePath);
                X509Certificate ownSigner = X509Certificate.CreateFromSignedFile(Assembly.GetExecutingAssembly().Location);
                // Signers are matched by Subject text alone, so a renewed certificate with the
                // same subject still matches.
                if (fileSigner.Subject != ownSigner.Subject)
                {
                    LogWriter.Error("The setup file is signed by " + fileSigner.Subject + ", not by " + ownSigner.Subject + ".");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in checking the setup file signature: " + ex.ToString());
                return false;
            }
            finally
            {
                if (pFile != IntPtr.Zero)
                {
                    // DestroyStructure must come before FreeHGlobal, since it reads the block to
                    // free the path string.
                    Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(pFile);
                }
            }
        }
    }
}
