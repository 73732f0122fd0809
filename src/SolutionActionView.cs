/*
 * Holds one row of solution, sequence, process and action data as plain settable properties, with
 * no logic or validation of its own.
 */
namespace IXVEVO.Vision.Dirctr.DNA.DBHndl
{
    /// <summary>
    /// This class represents table  SolutionActionView.
    /// </summary>
    internal class SolutionActionView
    {
        /// <summary>
        /// Integer identifiers default to 0 until assigned, so a stored 0 cannot be told apart from
        /// an unset value.
        /// </summary>
        public int SolutionID { get; set; }
        public int SolutionSequenceID { get; set; }
        public int SequenceID { get; set; }
        public int ProcessID { get; set; }
        public int ActionID { get; set; }
        /// <summary>
        /// String properties default to null, not empty, when never assigned.
        /// </summary>
        public string SolutionName { get; set; }
        public int SolutionTypeID { get; set; }
        public int DeviceTypeID { get; set; }
        public int ActionTypeID { get; set; }
        public string DeviceTypeName {get; set;}
        public string Description { get; set; }
        public string ActionName { get; set; }
        public string ProcessName { get; set; }
        public string OperationType { get; set; }
        public int Rank { get; set; }
        public int ProcessActionSequenceID { get; set; }
		 public bool InProcess { get; set; }
        public string MessageCode { get; set; }
        public string ActionCommand { get; set; }
        public string CommandParameters { get; set; }

    }
}
