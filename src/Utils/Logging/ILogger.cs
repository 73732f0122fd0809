namespace IXVEVO.Vision.Utils.Logging
{
    /// <summary>
    /// This interface represents a logger that logs the result of an action.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// This method logs an error and returns what was logged
        /// </summary>
        /// <param name="code">Error code</param>
        /// <param name="message">Error message</param>
        /// <param name="duration">Time the action took, in milliseconds</param>
        LogItem Error(int code, string message, double duration);
    }
}
