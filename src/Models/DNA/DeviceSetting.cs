using System;

namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents an instance setting of a device.
    /// </summary>
    public class DeviceSetting
    {
        public string DeviceID { get; set; }
        public string DeviceInstanceID { get; set; }
        /// <summary>
        /// TimeStamp is a DateTime struct, so an unset value reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
    }
}
