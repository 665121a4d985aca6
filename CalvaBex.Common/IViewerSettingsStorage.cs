/*
 * Declares the viewer-side settings store: registration data and its validity flag, remember-me,
 * per-user computer and type settings, recording path, size limit and inactivity timeout,
 * per-machine session settings, saved accounts and expandable groups. Several getters pass their
 * value through an out parameter.
 */
using System.Collections.Generic;

namespace CalvaBex.Common
{
    public interface IViewerSettingsStorage
    {
        bool Register(RegistrationData data);
        /// <summary>
        /// SystemUtils.GetViewerRegisteredMachineID reads MachineID from the out data only when
        /// this returns true.
        /// </summary>
        bool GetRegistrationData(out RegistrationData data);
        bool IsRegistrationValid();
        bool SetRegistrationValid(bool valid = true);
        bool IsRememberMe();
        bool SetRememberMe(bool valid = false);
        bool SetUserComputerSetting(UserComputerSetting data);
        bool GetUserComputerSetting(out UserComputerSetting data);

        bool SetUserTypeInfoSetting(UserTypeInfo data);
        bool GetUserTypeInfoSetting(out UserTypeInfo data);
        string RecordingFilePath();
        bool EnableRecording();
        /// <summary>
        /// Size limit of the recording folder in MB; 0 means no limit.
        /// </summary>
        int RecordingSizeLimit();
        int InactivityTimeout();

        bool SetRecordingFilePath(string filePath);
        bool SetInactivityTimeout(int timeout);

        bool SetSessionSetting(string machineId, SessionSetting setting);
        bool GetSessionSetting(string machineId, out SessionSetting data);
        bool ClearSessionSetting();
        void LoadSettings();

        bool AddAccount(string emailAddress);
        List<string> GetAccounts();

        bool AddGroup(string id, bool isExapnded);
        List<Group> GetGroups();
        bool ClearGroups();
    }
}
