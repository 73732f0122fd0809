namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents a default parameter of an action, table ActionParameters.
    /// </summary>
    public class ActionParameter
    {
        public int ActionID { get; set; }
        public string ParameterName { get; set; }
        /// <summary>
        /// The value is kept as a string whatever it means, and is null until assigned.
        /// </summary>
        public string ParameterValue { get; set; }
    }
}
