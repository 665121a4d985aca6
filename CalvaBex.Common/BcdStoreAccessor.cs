using System;
using System.Management;

namespace CalvaBex.Common
{
    /// <summary>
    /// Sets safe boot with networking, so the host stays reachable, or clears it, on the current
    /// boot entry of the system BCD store through WMI (Windows only, administrator rights).
    /// Each call throws when WMI reports a failure.
    /// </summary>
    public class BcdStoreAccessor
    {
        private const string CurrentBootEntryPath = "root\\WMI:BcdObject.Id=\"{fa926493-6f1c-4193-a414-58f0b2456d1e}\",StoreFilePath=\"\"";
        private const uint BcdOSLoaderInteger_SafeBoot = 0x25000080;
        private const ulong SafeBootNetwork = 1;

        public void SetSafeboot()
        {
            Invoke("SetIntegerElement", parameters =>
            {
                parameters["Type"] = BcdOSLoaderInteger_SafeBoot;
                parameters["Integer"] = SafeBootNetwork;
            });
        }

        public void RemoveSafeboot()
        {
            Invoke("DeleteElement", parameters => parameters["Type"] = BcdOSLoaderInteger_SafeBoot);
        }

        private static void Invoke(string methodName, Action<ManagementBaseObject> setParameters)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            options.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope("root\\WMI", options);

            using (ManagementObject bootEntry = new ManagementObject(scope, new ManagementPath(CurrentBootEntryPath), null))
            {
                ManagementBaseObject parameters = bootEntry.GetMethodParameters(methodName);
                setParameters(parameters);
                ManagementBaseObject result = bootEntry.InvokeMethod(methodName, parameters, null);
                if (result == null || !(bool)result["ReturnValue"])
                {
                    throw new InvalidOperationException("BCD " + methodName + " failed on the current boot entry");
                }
            }
        }
    }
}
