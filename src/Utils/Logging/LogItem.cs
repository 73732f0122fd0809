using System;

namespace IXVEVO.Vision.Utils.Logging
{
    /// <summary>
    /// This class represents an item that a logger has logged.
    /// </summary>
    public class LogItem
    {
        public DateTime TimeStamp { get; set; }
        public string LoggerName { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public double Duration { get; set; }
    }
}
