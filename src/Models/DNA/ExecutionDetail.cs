/*
 * A plain data holder for one run of a solution and of one of its actions, with no logic. Any time
 * property left unset keeps default(DateTime), which is DateTime.MinValue.
 */
using System;

namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents the execution of a solution and of its action.
    /// </summary>
    public class ExecutionDetail
    {
        public int SolutionID { get; set; }
        public string DeviceID { get; set; }
        public string DeviceInstanceID { get; set; }
        public string Commands { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime SolutionStartTime { get; set; }
        public DateTime SolutionEndTime { get; set; }
        public int SolutionSequenceID { get; set; }
        public int DeviceConfigID { get; set; }
        public int ActionID { get; set; }
        public DateTime ActionStartTime { get; set; }
        public DateTime ActionEndTime { get; set; }
    }
}
