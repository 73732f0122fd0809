namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a device of table Devices with the name of its device type.
    /// </summary>
    public class DBDevice
    {
        /// <summary>
        /// The device key is a string, unlike the int type key. DeviceType carries the type's name
        /// and is null until set.
        /// </summary>
        public string DeviceID { get; set; }
        public int DeviceTypeID { get; set; }
        public string DeviceType { get; set; }
        public string Name { get; set; }
        public string ClassGuid { get; set; }
        public string PNPClass { get; set; }
        public string PNPDeviceID { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string Vendor { get; set; }
    }
}
