namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a solution of table Solutions.
    /// </summary>
    public class Solution
    {
        public int SolutionID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int SolutionTypeID { get; set; }
        public int DeviceTypeID { get; set; }
        /// <summary>
        /// Rank is a plain int, so an unset Rank reads 0 like the ID fields.
        /// </summary>
        public int Rank { get; set; }
    }
}
