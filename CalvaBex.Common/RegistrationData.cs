using Newtonsoft.Json;

namespace CalvaBex.Common
{
    /// <summary>
    /// The registration kept under "registration" in settings.json. The settings monitors compare
    /// the data they last accepted with a fresh read, so equality is by value.
    /// </summary>
    public class RegistrationData
    {
        [JsonProperty("machineId")]
        public string MachineID { get; set; }

        /// <summary>
        /// A registration is usable once it holds a machine id.
        /// </summary>
        public bool isValid()
        {
            return !string.IsNullOrWhiteSpace(this.MachineID);
        }

        public override bool Equals(object obj)
        {
            RegistrationData other = obj as RegistrationData;
            return other != null && this.MachineID == other.MachineID;
        }

        public override int GetHashCode()
        {
            return (this.MachineID ?? string.Empty).GetHashCode();
        }
    }
}
