namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents an attribute type of table AttributeTypes.
    /// </summary>
    public class AttributeType
    {
        public int AttributeTypeID { get; set; }
        /// <summary>
        /// TypeName stays null until set, and the int key defaults to 0.
        /// </summary>
        public string TypeName { get; set; }
    }
}
