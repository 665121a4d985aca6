/*
 * Stores three groups of settings as JSON files in a product folder under the machine-wide
 * application data directory: general settings, proxy settings and per-machine connection
 * settings. The constructor reads the general and proxy files, while connection settings are read
 * only when they are first asked for. General settings stay in memory after loading, and each
 * setter writes the whole object back. Proxy and connection methods re-read their file before
 * every read or write, so they pick up anything written to it since the last read. Load failures
 * are logged and leave fresh defaults; save failures are logged and returned as false.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaBex.Common
{
    /// <summary>
    /// The storage is based on file based.
    /// </summary>
    public class FileStorage : ISettingsStorage
    {
        #region Private Variables
        /// <summary>
        /// All three paths are built once, when the type is first used, and point at the same
        /// folder: the common application data directory plus the product name.
        /// </summary>
        private static string settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), JalveraAppDef.GetProductName(), "settings.json");
        private static string proxySettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), JalveraAppDef.GetProductName(), "proxySettings.json");
        private static string connectionSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), JalveraAppDef.GetProductName(), "connectionSettings.json");
        /// <summary>
        /// These start as default objects, so the getters return defaults even when no file has
        /// been read yet or a read failed.
        /// </summary>
        private Settings settings = new Settings();
        private ProxySettings proxySettings = new ProxySettings();
        private ConnectionSettings connectionSettings = new ConnectionSettings();
        #endregion

        /// <summary>
        /// Only the general and proxy files are read here; the connection file waits until
        /// GetConnectionSettings or SetConnectionSettings is called.
        /// </summary>
        public FileStorage()
        {
            LoadSettings();
            LoadProxySettings();
        }

        #region Private Methods

        /// <summary>
        /// This is public, so callers can re-read the file at any time. The field is reset before
        /// the file is opened, so a missing file, a read error or bad JSON leaves defaults rather
        /// than the values from an earlier load.
        /// </summary>
        public void LoadSettings()
        {
            try
            {
                settings = new Settings();
                // FileShare.ReadWrite lets the open succeed even while another handle has the file
                // open for writing.
                using (FileStream fs = new FileStream(settingsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // An empty file deserializes to null and keeps the defaults.
                    settings = (Settings)serializer.Deserialize(sr, typeof(Settings)) ?? new Settings();
                }
            }
            catch (Exception ex)
            {
                // On a first run with no settings.json, this logs the file-not-found exception and
                // keeps the defaults.
                LogWriter.Error("Error loading settings.json: " + ex.Message);
            }
        }

        /// <summary>
        /// StreamWriter creates or truncates settings.json and writes the whole settings object. If
        /// the product folder does not exist, the constructor throws, and the method logs and
        /// returns false.
        /// </summary>
        private bool SaveSettings()
        {
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                using (StreamWriter sw = new StreamWriter(settingsPath))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writer, settings);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error("Error saving settings.json: " + ex.Message);
            }
            return false;
        }


        /// <summary>
        /// File.OpenText allows other readers only, so the open fails if another handle holds the
        /// file for writing; the defaults set just before then remain.
        /// </summary>
        private void LoadProxySettings()
        {
            try
            {
                proxySettings = new ProxySettings();
                using (StreamReader r = File.OpenText(proxySettingsPath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    proxySettings = (ProxySettings)serializer.Deserialize(r, typeof(ProxySettings)) ?? new ProxySettings();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Error loading proxySettings.json: " + ex.Message);
            }
        }

        /// <summary>
        /// This works like LoadProxySettings but for the per-machine list; a null deserialization
        /// result becomes an empty ConnectionSettings.
        /// </summary>
        private void LoadConnectionSettings()
        {
            try
            {
                connectionSettings = new ConnectionSettings();
                using (StreamReader r = File.OpenText(connectionSettingsPath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    connectionSettings = (ConnectionSettings)serializer.Deserialize(r, typeof(ConnectionSettings)) ?? new ConnectionSettings();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Error loading connectionSettings.json: " + ex.Message);
            }
        }

        /// <summary>
        /// This overwrites proxySettings.json with the in-memory object, so callers reload first to
        /// avoid discarding fields they did not change.
        /// </summary>
        private bool SaveProxySettings()
        {
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                using (StreamWriter sw = new StreamWriter(proxySettingsPath))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writer, proxySettings);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error("Error saving proxySettings.json: " + ex.Message);
            }
            return false;
        }


        /// <summary>
        /// This rewrites connectionSettings.json with the entire machine list, not only the entry
        /// that changed.
        /// </summary>
        private bool SaveConnectionSettings()
        {
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                using (StreamWriter sw = new StreamWriter(connectionSettingsPath))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writer, connectionSettings);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error("Error saving connectionSettings.json: " + ex.Message);
            }
            return false;
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// The out value is the in-memory Registration object itself, and the result is true only
        /// when it is non-null.
        /// </summary>
        public bool GetRegistrationDataHost(out RegistrationData data)
        {
            data = settings.Registration;
            return (data != null);
        }

        public int GetUDPSwitchingDelay()
        {
            return settings.UDPSwitchDelay;
        }

        public bool IsRegisteredAsHost()
        {
            return settings.ConfiguredAsHost;
        }
        public bool IsHostEnabled()
        {
            return settings.EnableHost;
        }
        public JalveraAppFeatures GetFeatures()
        {
            return settings.Features;
        }

        public bool IsRegistrationValidHost()
        {
            return settings.IsRegistrationValid;
        }

        /// <summary>
        /// Each call re-reads proxySettings.json, so the value can differ from the one read in the
        /// constructor.
        /// </summary>
        public ProxyServers NearestServers()
        {
            LoadProxySettings();
            return proxySettings.NearestServers;
        }

        public string PrefferedRelayServer()
        {
            LoadProxySettings();
            return proxySettings.PreferedRelayServer;
        }
        /// <summary>
        /// Like every general setter below, this changes the in-memory value first and then saves.
        /// If the save fails, the change stays in memory while the file keeps the old value.
        /// </summary>
        public bool RegisterHost(RegistrationData data)
        {
            settings.Registration = data;
            return SaveSettings();
        }

        public bool RegisterAsHost(bool register)
        {
            settings.ConfiguredAsHost = register;
            return SaveSettings();
        }

        public bool EnableHost(bool enable)
        {
            settings.EnableHost = enable;
            return SaveSettings();
        }

        /// <summary>
        /// The reload before assigning keeps the other proxy fields, such as the preferred relay
        /// server, as they are on disk when the file is rewritten.
        /// </summary>
        public bool SetNearestServers(ProxyServers nearestServers)
        {
            LoadProxySettings();
            proxySettings.NearestServers = nearestServers;
            return SaveProxySettings();
        }

        /// <summary>
        /// This dereferences settings.Features, so it needs the Features object from the loaded or
        /// default Settings to be non-null.
        /// </summary>
        public bool SetUDPEnabled(bool enabled)
        {
            settings.Features.EnableUDP = enabled;
            return SaveSettings();
        }

        public bool SetUDPSwitchingDelay(int delay)
        {
            settings.UDPSwitchDelay = delay;
            return SaveSettings();
        }

        public bool SetRegistrationValidHost(bool valid)
        {
            settings.IsRegistrationValid = valid;
            return SaveSettings();
        }

        public bool SetRemoveWallpaperEnabled(bool enabled = true)
        {
            settings.Features.EnableHideWallpaper = enabled;
            return SaveSettings();
        }


        public HostAccessControlSettings GetAccessControlSettings()
        {
            return settings.AccessControlSettings;
        }

        /// <summary>
        /// This writes through AccessControlSettings, the same object that GetAccessControlSettings
        /// returns, so callers holding that object see the new key.
        /// </summary>
        public bool SetPersonalKey(string personalKey)
        {
            settings.AccessControlSettings.PersonalKey = personalKey;
            return SaveSettings();
        }

        public bool EnableWindowsAuthentication(bool enabled)
        {
            settings.AccessControlSettings.EnableWindowsAuthentication = enabled;
            return SaveSettings();
        }


        /// <summary>
        /// The method reloads the file, then takes the first entry whose MachineId equals machineId
        /// by ordinal string comparison. It returns true only when an entry is found and its
        /// GetConnectionInfo result is non-null.
        /// </summary>
        public bool GetConnectionSettings(string machineId, out ConnectionInfo data)
        {
            data = null;
            LoadConnectionSettings();
            if (connectionSettings != null && connectionSettings.ConnectionSetting != null)
            {
                ConnectionSetting connectionSetting = connectionSettings.ConnectionSetting.Find(x =>
                {
                    return x.MachineId == machineId;
                });

                if (connectionSetting != null)
                {
                    data = connectionSetting.GetConnectionInfo();
                }
            }
            return (data != null);
        }

        /// <summary>
        /// This adds or replaces one machine's entry. Reloading first keeps the entries for other
        /// machines as they are on disk. A null connectionInfo throws here, outside any catch.
        /// </summary>
        public bool SetConnectionSettings(string machineId, ConnectionInfo connectionInfo)
        {
            LoadConnectionSettings();
            
            ConnectionSetting connectionSetting = connectionInfo.GetConnectionSetting(machineId);

            if (connectionSettings.ConnectionSetting == null)
            {
                connectionSettings.ConnectionSetting = new List<ConnectionSetting>();
            }
            // FindIndex returns the first match only, so if the file holds duplicate machine IDs,
            // only the earliest one is replaced.
            int i = connectionSettings.ConnectionSetting.FindIndex(x =>
            {
                return x.MachineId == machineId;
            });
                
            // For example, with a list [A, B], setting B replaces index 1, while setting C finds
            // -1 and appends, giving [A, B, C].
            if (i >= 0)
            {
                connectionSettings.ConnectionSetting[i] = connectionSetting;
            } else
            {
                connectionSettings.ConnectionSetting.Add(connectionSetting);
            }

            return SaveConnectionSettings();
        }

        #endregion
    }
}
