namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents an attribute of a device, table DeviceAttributes with its attribute name.
    /// </summary>
    public class DeviceAttribute
    {
        public int DeviceAttributeID { get; set; }
        public int AttributeNameID { get; set; }
        /// <summary>
        /// AttributeName holds the name beside AttributeNameID, and DeviceID is a string like
        /// DBDevice.DeviceID.
        /// </summary>
        public string AttributeName { get; set; }
        public string DeviceID { get; set; }
        public string DefaultValue { get; set; }
    }
}
