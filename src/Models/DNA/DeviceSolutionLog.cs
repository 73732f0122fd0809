namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a solution log of a device.
    /// </summary>
    public class DeviceSolutionLog
    {
        /// <summary>
        /// All keys are ints except DeviceID, which is a string. Unset ints read 0.
        /// </summary>
        public int SolutionSquenceID { get; set; }
        public string DeviceID { get; set; }
        public int DeviceTypeID { get; set; }
    }
}
