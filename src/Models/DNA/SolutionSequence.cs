namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a sequence of a solution, table SolutionSequences.
    /// </summary>
    public class SolutionSequence
    {
        public int SolutionSequenceID { get; set; }
        public int SolutionID { get; set; }
        /// <summary>
        /// SequenceID is distinct from SolutionSequenceID, and each int reads 0 when unset.
        /// </summary>
        public int SequenceID { get; set; }
        public int ProcessID { get; set; }
    }
}
