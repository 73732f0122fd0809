using System.Collections.Generic;

namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents the result of solution executions.
    /// </summary>
    public class ExecutionResult
    {
        /// <summary>
        /// Neither list is created here, so both stay null until assigned.
        /// </summary>
        public List<ExecutionDetail> SuccessExecutions { get; set; }
        public List<ExecutionDetail> FailedExecutions { get; set; }
    }
}
