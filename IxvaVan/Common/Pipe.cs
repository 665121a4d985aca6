namespace IxvaVan.Common
{
    /// <summary>
    /// What the access notifier pipe sends with its start message.
    /// </summary>
    public class Pipe
    {
        public string RemoteVersion { get; set; }
        public string RemoteOS { get; set; }
        public bool IsWebLauncher { get; set; }
    }
}
