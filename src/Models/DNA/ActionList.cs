/*
 * A plain data holder for one action of a solution, with no logic. Its parameterless constructor
 * and public settable properties let DBUtility.GetInstanceDataFromDataRow fill it from a row,
 * matching column names to properties while ignoring case.
 */
namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents an action of a solution.
    /// </summary>
    public class ActionList
    {
        public int ActionID { get; set; }
        public string ActionName { get; set; }
        public int ProcessID { get; set; }
        public string ProcessName { get; set; }
        public int ActionTypeID { get; set; }
        public string CommandName { get; set; }
        public string CommandParameters { get; set; }
        public bool InProcess { get; set; }
        public int ProcessActionSequenceID { get; set; }
        public int SequenceID { get; set; }
        public int SolutionSequenceID { get; set; }
        public string MessageCode { get; set; }
        public string OperationType { get; set; }
    }
}
