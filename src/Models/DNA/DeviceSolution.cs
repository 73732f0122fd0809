using System.Collections.Generic;

namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents the solutions of a device.
    /// </summary>
    public class DeviceSolution
    {
        public string deviceID { get; set; }
        /// <summary>
        /// The list is not created here and stays null until assigned.
        /// </summary>
        public List<Solution> solutions { get; set; }
    }
}
