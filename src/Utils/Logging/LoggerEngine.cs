using System;

namespace IXVEVO.Vision.Utils.Logging
{
    /// <summary>
    /// This class logs to the standard error stream under the name of its owner.
    /// </summary>
    public class LoggerEngine : ILogger
    {
        private readonly string loggerName;

        public LoggerEngine(string name)
        {
            loggerName = name;
        }

        /// <summary>
        /// This method logs an error and returns what was logged
        /// </summary>
        public LogItem Error(int code, string message, double duration)
        {
            LogItem item = new LogItem()
            {
                TimeStamp = DateTime.Now,
                LoggerName = loggerName,
                Code = code,
                Message = message,
                Duration = duration
            };

            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} ERROR {1} [{2}] {3}", item.TimeStamp, item.LoggerName, item.Code, item.Message);

            return item;
        }
    }
}
