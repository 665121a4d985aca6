/*
 * Static helpers for machine identity and environment facts: device name, viewer machine IDs, MAC,
 * local and public IP addresses, an internet reachability probe, the app and utility paths, a
 * Windows credential check and the OS version. GetPublicIPAddress, GetNetConnectionStatus and
 * GetOSVersion catch failures and return an empty string or false, and GetMacAddress falls back to
 * a second lookup when its WMI query fails.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace CalvaBex.Common
{
    public class SystemUtils
    {
        public static string GetDeviceName()
        {
            return Environment.MachineName;
        }
        /// <summary>
        /// Both viewer IDs add the prefix PV_: this one to the current MAC, so 001122334455 gives
        /// PV_001122334455; the registered one below to the stored MachineID, returning an empty
        /// string when no registration data is read.
        /// </summary>
        public static string GetViewerLoginMachineID()
        {
            return "PV_" + GetMacAddress();
        }
        public static string GetViewerRegisteredMachineID()
        {
            RegistrationData data;
            if (ViewerStorageFactory.DefaultStorage.GetRegistrationData(out data))
            {
                return "PV_" + data.MachineID;
            }
            return string.Empty;
        }

        /// <summary>
        /// Asks WMI for adapters with both a MAC and a PNP device ID and takes the first whose
        /// device ID contains PCI\, stripping colons, so 00:11:22:33:44:55 becomes 001122334455. If
        /// that yields nothing or fails, it takes the first network interface with a non-empty
        /// physical address, which has no separators. The result is empty when neither finds one.
        /// </summary>
        public static string GetMacAddress()
        {
            string sMacAddress = "";
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select MACAddress,PNPDeviceID FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL"))
                using (ManagementObjectCollection results = searcher.Get())
                {
                    foreach (ManagementObject queryObj in results)
                    {
                        if (queryObj["PNPDeviceID"].ToString().Contains("PCI\\"))
                        {
                            sMacAddress = queryObj["MACAddress"].ToString();
                            sMacAddress = sMacAddress.Replace(":", string.Empty);
                            break;
                        }
                    }
                }
            }
            catch
            {
                LogWriter.Error("Exception Fetching MACID with PNPDI");
            }

            if (String.IsNullOrWhiteSpace(sMacAddress))
            {
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in nics)
                {
                    // The check is at the top, so adapters whose physical address is empty are
                    // passed over and the first non-empty one wins.
                    if (!String.IsNullOrWhiteSpace(sMacAddress))
                    {
                        break;
                    }
                    adapter.GetIPProperties();
                    sMacAddress = adapter.GetPhysicalAddress().ToString();
                }
            }

            if (string.IsNullOrEmpty(sMacAddress))
            {
                LogWriter.Debug("Could not get MAC address.");
            }

            return sMacAddress;
        }

        /// <summary>
        /// Returns the first IPv4 address among the host's DNS addresses, or an empty string if
        /// there is none; DNS failures are not caught.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            string localIP = string.Empty;
            foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                    break;
                }
            }
            return localIP;
        }
        /// <summary>
        /// Cuts the text between "Address: " (9 characters long) and "&lt;/body&gt;" from the page.
        /// A missing "Address: " marker gives a partial result; any other failure, including a
        /// missing "&lt;/body&gt;", gives an empty string.
        /// </summary>
        public static string GetPublicIPAddress()
        {
            string externalIP = string.Empty;
            try
            {
                //Fetch Public IP from external website Start
                using (WebResponse response = WebRequest.Create("http://checkip.dyndns.org/").GetResponse())
                {
                    using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                    {
                        externalIP = stream.ReadToEnd();
                    }
                }

                int first = externalIP.IndexOf("Address: ") + 9;
                int last = externalIP.LastIndexOf("</body>");
                externalIP = externalIP.Substring(first, last - first);
                //Fetch Public IP from external website End
            }
            catch
            {
                externalIP = string.Empty;
            }

            return externalIP;
        }

        /// <summary>
        /// Tries up to maxStep times to open the page, stopping at the first success before any
        /// sleep; each failed attempt, including the last, sleeps delay milliseconds. With maxStep
        /// 3, delay 1000 and no network it returns false after about three seconds of sleeping;
        /// maxStep 0 or less returns false at once.
        /// </summary>
        public static bool GetNetConnectionStatus(int maxStep, int delay)
        {
            bool bNetStatus = false;
            LogWriter.Debug("GetNetConnectionStatus - starts");
            for (int i = 0; i < maxStep; i++)
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        using (client.OpenRead("http://www.google.com/"))
                        {
                            bNetStatus = true;
                            LogWriter.Debug("Net connnection sucess.");
                            break;
                        }
                    }
                }
                catch
                {

                }
                Thread.Sleep(delay);
            }
            LogWriter.Debug("GetNetConnectionStatus - completed");
            return bNetStatus;
        }

        /// <summary>
        /// Uses the JalveraApp folder next to the executable, else one under the registry install path.
        /// If neither exists it returns an empty string.
        /// </summary>
        public static string GetJalveraAppDir()
        {            
            string JalveraAppFolderName = "JalveraApp";
            string asmDir = AppDomain.CurrentDomain.BaseDirectory + JalveraAppFolderName;

            if (!Directory.Exists(asmDir))
            {
                asmDir = readInstallPath();
                if (!String.IsNullOrWhiteSpace(asmDir))
                {
                    // When readInstallPath returns empty, asmDir stays empty rather than becoming
                    // a bare folder name.
                    asmDir = asmDir + "\\" + JalveraAppFolderName;
                }
            }

            return asmDir;
        }

        /// <summary>
        /// On a 64-bit OS the utility is taken from the Tools subfolder, otherwise straight from
        /// the app folder. An empty app folder gives the relative path Tools\JalveraUtility.exe or
        /// JalveraUtility.exe.
        /// </summary>
        public static string GetJalveraUtilityAppPath()
        {
            if (Environment.Is64BitOperatingSystem)
            {
                return Path.Combine(GetJalveraAppDir(),"Tools", "JalveraUtility.exe");
            }
            else
            {
                return Path.Combine(GetJalveraAppDir(), "JalveraUtility.exe");
            }
        }

        [DllImport("advapi32.dll", EntryPoint = "LogonUser", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool LogonUser(String username, string domain, String password, int logonType, int logonProvider,ref IntPtr token);

        /// <summary>
        /// LogonUser logon type and provider arguments: network logon with the default provider.
        /// </summary>
        const int LOGON32_LOGON_NETWORK = 3;
        const int LOGON32_PROVIDER_DEFAULT = 0;

        /// <summary>
        /// Network logon checks the credentials only, with an empty domain. The returned token
        /// handle is closed at once.
        /// </summary>
        public static bool AuthenticateWindowsCredentials(string userName,string password)
        {
            IntPtr tokenHandle = IntPtr.Zero;
            bool returnValue = LogonUser(userName,String.Empty,password, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, ref tokenHandle);
            if (returnValue)
            {
                ProcessAsUser.CloseHandle(tokenHandle);
            }

            return returnValue;            
        }
        /// <summary>
        /// Reads the default value of the CalvaBexCodec App Paths key under HKLM and returns its
        /// directory part, so a full executable path yields its folder. A missing key or value
        /// gives an empty string.
        /// </summary>
        private static string readInstallPath()
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CalvaBexCodec"))
            {
                if (rk != null)
                {
                    object path = rk.GetValue("");
                    if (path != null)
                        return Path.GetDirectoryName(path.ToString());
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the Version property of the first Win32_OperatingSystem instance; any failure is
        /// logged and gives an empty string.
        /// </summary>
        public static string GetOSVersion()
        {
            string osVersion = string.Empty;
            try
            {
                using (var searcher = new ManagementObjectSearcher(new SelectQuery("Select * from Win32_OperatingSystem")))
                    foreach (ManagementObject os in searcher.Get())
                    {
                        os.Get();
                        osVersion = os["Version"].ToString(); 
                        break; 
                    }
            }
            catch (Exception exp)
            {
                LogWriter.Error("Exception on getting OS Version: " + exp.ToString());
            }

            return osVersion;
        }
    }
}
