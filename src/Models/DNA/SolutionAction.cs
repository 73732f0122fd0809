namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a solution with its ordered actions.
    /// </summary>
    public class SolutionAction
    {
        public int SolutionID { get; set; }
        public string SolutionName { get; set; }
        public int SolutionTypeID { get; set; }
        public int DeviceTypeID { get; set; }
        public string DeviceTypeName { get; set; }
        public int Rank { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The actions are held as an array of ActionList. It is null until assigned and has a
        /// fixed length once set.
        /// </summary>
        public ActionList[] actions { get; set; }
    }
}
