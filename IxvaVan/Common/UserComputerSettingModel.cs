namespace IxvaVan.Common
{
    /// <summary>
    /// Settings stay as strings, unparsed, so any value passes through unchecked.
    /// </summary>
    public class UserComputerSettingModel
    {
        public string hide_tray { get; set; }
        public string blank_host_screen { get; set; }
        public string sys_auth { get; set; }
        public string block_remote_input { get; set; }
        public string remote_reboot { get; set; }
        public string file_transfer { get; set; }
        public string type { get; set; }
        public bool isValid()
        {
            // The null check is redundant with string ==, which is false for null; valid only on
            // an exact, case-sensitive match.
            return type != null && type == "UPDATE_USER_COMPUTER_SETTINGS";
        }
    }
}
