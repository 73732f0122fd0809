using System.Data.Common;

namespace IXVEVO.Vision.MgrInf
{
    /// <summary>
    /// This interface represents the database that the data managers work on.
    /// </summary>
    public interface IDataBaseProvider
    {
        /// <summary>
        /// This method opens a new connection to the database
        /// </summary>
        DbConnection OpenConnection();
    }
}
