using System;

namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a troubleshooting log of a failed action, table TroubleshootingLogs.
    /// </summary>
    public class TroubleshootingLog
    {
        public int TroubleshootingID { get; set; }
        /// <summary>
        /// Joins to SolutionTransactions.TransactionID.
        /// </summary>
        public int TransactionID { get; set; }
        /// <summary>
        /// A failed action is stored with Status -1 and its message in Logs.
        /// </summary>
        public int Status { get; set; }
        public int DeviceConfigID { get; set; }
        public int SolutionSequenceID { get; set; }
        public int ActionID { get; set; }
        public DateTime TimeStart { get; set; }
        public DateTime TimeEnd { get; set; }
        public string ActionPerson { get; set; }
        public string Logs { get; set; }
    }
}
