using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IXVEVO.Vision.MgrInf.DBCom;
using IXVEVO.Vision.Utils.Logging;

namespace IXVEVO.Vision.MgrInf
{
    /// <summary>
    /// This class reads and writes the rows of entities in the database of the provider
    /// </summary>
    public class DataManager
    {
        private static ILogger logger = new LoggerEngine("IXVEVO.Vision.MgrInf.DataManager");
        private readonly IDataBaseProvider dbProvider;

        public DataManager(IDataBaseProvider provider)
        {
            dbProvider = provider;
        }

        /// <summary>
        /// This method gets the rows of the entity table that meet the conditions
        /// </summary>
        public List<DataRow> GetInformationData(Entity entity, Dictionary<string, object> conditions)
        {
            return DBUtility.GetDataRows(dbProvider, "Select * From " + entity.TableName, conditions, false);
        }

        /// <summary>
        /// This method inserts each row into the entity table; a key that the database generates is left to it
        /// </summary>
        /// <returns>True if all rows are inserted</returns>
        public bool AddInformationDataToDB(Entity entity, List<DataRow> dataRows)
        {
            return ExecuteForEachRow(entity, dataRows, (command, row) =>
            {
                List<string> names = new List<string>();
                List<string> values = new List<string>();

                foreach(DataColumn column in row.Table.Columns)
                {
                    if(column.AutoIncrement == false)
                    {
                        names.Add(column.ColumnName);
                        values.Add(DBUtility.AddParameter(command, row[column]));
                    }
                }

                return "Insert Into " + entity.TableName + " (" + string.Join(", ", names) + ") Values (" + string.Join(", ", values) + ")";
            });
        }

        /// <summary>
        /// This method updates the other columns of each row in the entity table where its key columns match
        /// </summary>
        /// <returns>True if all rows are updated</returns>
        public bool UpdateInformationDataToDB(Entity entity, List<DataRow> dataRows, List<string> keyNames)
        {
            return ExecuteForEachRow(entity, dataRows, (command, row) =>
            {
                List<string> settings = new List<string>();
                List<string> keys = new List<string>();

                foreach(DataColumn column in row.Table.Columns)
                {
                    string clause = column.ColumnName + " = " + DBUtility.AddParameter(command, row[column]);
                    (keyNames.Contains(column.ColumnName) ? keys : settings).Add(clause);
                }

                return "Update " + entity.TableName + " Set " + string.Join(", ", settings) + " Where " + string.Join(" And ", keys);
            });
        }

        /// <summary>
        /// This method executes the statement that is built for each row
        /// </summary>
        private bool ExecuteForEachRow(Entity entity, List<DataRow> dataRows, Func<DbCommand, DataRow, string> buildStatement)
        {
            try
            {
                using(DbConnection connection = dbProvider.OpenConnection())
                {
                    foreach(DataRow row in dataRows)
                    {
                        using(DbCommand command = connection.CreateCommand())
                        {
                            command.CommandText = buildStatement(command, row);
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error(900000, "Can't save " + entity.EntityName + " to database due to " + ex.Message, 0);
                return false;
            }

            return true;
        }
    }
}
