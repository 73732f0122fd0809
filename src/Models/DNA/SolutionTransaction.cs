/*
 * A plain data holder for one transaction of a solution on a device instance, with its status, the
 * commands run, the logged results, and start and end times.
 */
using System;

namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a transaction of a solution, table SolutionTransactions.
    /// </summary>
    public class SolutionTransaction
    {
        public int TransactionID { get; set; }
        public int SolutionID { get; set; }
        public string DeviceID { get; set; }
        public string DeviceInstanceID { get; set; }
        public int Status { get; set; }
        public string OperatedCommands { get; set; }
        public string PersonExecute { get; set; }
        public string ResultLogs { get; set; }
        public DateTime TimeStart { get; set; }
        public DateTime TimeEnd { get; set; }
    }
}
