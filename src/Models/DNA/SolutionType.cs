namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a solution type of table SolutionTypes.
    /// </summary>
    public class SolutionType
    {
        public int SolutionTypeID { get; set; }
        public string TypeName { get; set; }
    }
}
