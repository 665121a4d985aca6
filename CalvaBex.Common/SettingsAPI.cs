/*
 * Declares the host-side settings store: host registration and its validity, host enablement,
 * relay and nearest proxy servers, UDP switching, wallpaper removal, personal key, Windows
 * authentication, features, access control and per-machine connection settings.
 * StorageFactory.DefaultStorage supplies the shared instance, which SettingsFileMonitor reads.
 */
namespace CalvaBex.Common
{
    public enum AccessPermissionExpiryMode
    {
        DeclineConnectionAfterExpiry_DeclineAtLogin,
        DeclineConnectionAfterExpiry_AcceptAtLogin,
        AcceptConnectionAfterExpiry
    }

    public interface ISettingsStorage
    {
        bool RegisterHost(RegistrationData data);

        bool GetRegistrationDataHost(out RegistrationData data);

        bool IsRegistrationValidHost();

        bool SetRegistrationValidHost(bool valid = true);

        bool IsRegisteredAsHost();

        bool RegisterAsHost(bool register = true);

        bool EnableHost(bool enable = true);

        bool IsHostEnabled();

        string PrefferedRelayServer();

        ProxyServers NearestServers();
        bool SetNearestServers(ProxyServers nearestServers);

        bool SetUDPEnabled(bool enabled = true);

        int GetUDPSwitchingDelay();

        bool SetUDPSwitchingDelay(int delay);

        bool SetRemoveWallpaperEnabled(bool enabled = false);

        bool SetPersonalKey(string personalKey);
        bool EnableWindowsAuthentication(bool enabled = true);

        JalveraAppFeatures GetFeatures();

        HostAccessControlSettings GetAccessControlSettings();

        bool GetConnectionSettings(string machineId, out ConnectionInfo data);

        bool SetConnectionSettings(string machineId, ConnectionInfo connectionInfo);

        /// <summary>
        /// SettingsFileMonitor calls this before each registration check, then calls
        /// IsRegistrationValidHost, IsRegisteredAsHost and GetRegistrationDataHost in that order,
        /// stopping at the first false.
        /// </summary>
        void LoadSettings();
    }
}
