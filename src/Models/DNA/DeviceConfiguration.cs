namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a configuration of a device with its connection.
    /// </summary>
    public class DeviceConfiguration
    {
        public int DeviceConfigID { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// DependentDeviceID has the same string form as DeviceID and is null when nothing is
        /// assigned.
        /// </summary>
        public string DependentDeviceID { get; set; }
        public int ConnectionType { get; set; }
        public string Address { get; set; }
        public int OrderID { get; set; }
    }
}
