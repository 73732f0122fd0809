namespace IXVEVO.Vision.MgrInf.DBCom
{
    /// <summary>
    /// This class represents an entity of table Entities and the table or view that holds its data.
    /// </summary>
    public class Entity
    {
        public int EntityID { get; set; }
        public string EntityName { get; set; }
        public string TableName { get; set; }
    }
}
