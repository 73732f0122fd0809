namespace IXVEVO.Vision.Models.DNA
{
    /// <summary>
    /// This class represents an attribute name of table AttributeNames.
    /// </summary>
    public class AttributeName
    {
        public int AttributeNameID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// This int has the same name as AttributeType.AttributeTypeID and reads 0 when unset.
        /// </summary>
        public int AttributeTypeID { get; set; }
    }
}
