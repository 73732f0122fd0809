namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a device type of table DeviceTypes.
    /// </summary>
    public class DeviceType
    {
        public int DeviceTypeID { get; set; }
        /// <summary>
        /// TypeName is null until set, and DeviceTypeID reads 0 when unassigned.
        /// </summary>
        public string TypeName { get; set; }
    }
}
