using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IXVEVO.Vision.MgrInf.DBCom
{
    /// <summary>
    /// This class reads entities, columns and rows from the database of the provider
    /// </summary>
    public static class DBUtility
    {
        private static IDataBaseProvider dbProvider = null;

        /// <summary>
        /// A condition value such as ">=0" is a comparison with its operator
        /// </summary>
        private static readonly Regex comparison = new Regex(@"^\s*(<>|!=|>=|<=|=|>|<)\s*(.*)$");

        /// <summary>
        /// This method sets the database provider to read from
        /// </summary>
        public static void SetDBProvider(IDataBaseProvider provider)
        {
            dbProvider = provider;
        }

        /// <summary>
        /// This method gets the entity by its name from table Entities
        /// </summary>
        /// <returns>A new entity, or null if the database does not hold the name</returns>
        public static Entity GetEntityFromName(string entityName)
        {
            return GetEntity("EntityName", entityName);
        }

        /// <summary>
        /// This method gets new data columns named and typed after the columns of the entity table.
        /// A key that the database generates is marked AutoIncrement.
        /// </summary>
        /// <param name="entityID">Entity ID</param>
        public static List<DataColumn> GetEntityColumns(int entityID)
        {
            List<DataColumn> columns = new List<DataColumn>();
            Entity entity = GetEntity("EntityID", entityID);

            if(entity == null)
            {
                return columns;
            }

            using(DbConnection connection = dbProvider.OpenConnection())
            using(DbCommand command = connection.CreateCommand())
            {
                command.CommandText = "Select * From " + entity.TableName;

                using(DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
                {
                    foreach(DataRow schemaRow in reader.GetSchemaTable().Rows)
                    {
                        DataColumn column = new DataColumn(schemaRow["ColumnName"].ToString(), (Type)schemaRow["DataType"]);
                        column.AutoIncrement = true.Equals(schemaRow["IsAutoIncrement"]);
                        columns.Add(column);
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// This method gets the rows that the SQL statement selects where all conditions are met
        /// </summary>
        /// <param name="sqlStatement">The SQL statement without its where clause</param>
        /// <param name="conditions">Column names with the values they equal, or with comparisons such as ">=0"</param>
        /// <param name="isStoredProcedure">True if the statement names a stored procedure</param>
        public static List<DataRow> GetDataRowsFromDB(string sqlStatement, Dictionary<string, object> conditions, bool isStoredProcedure)
        {
            return GetDataRows(dbProvider, sqlStatement, conditions, isStoredProcedure);
        }

        /// <summary>
        /// This method creates an instance of T for each row and sets each property named after a column
        /// </summary>
        public static List<T> GetInstanceDataFromDataRow<T>(List<DataRow> dataRows) where T : new()
        {
            List<T> items = new List<T>();

            if(dataRows == null)
            {
                return items;
            }

            foreach(DataRow row in dataRows)
            {
                T item = new T();

                foreach(DataColumn column in row.Table.Columns)
                {
                    PropertyInfo property = typeof(T).GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                    if(property != null && property.CanWrite && row.IsNull(column) == false)
                    {
                        property.SetValue(item, Convert.ChangeType(row[column], property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// This method gets a new entity from table Entities by the value of one of its columns
        /// </summary>
        private static Entity GetEntity(string columnName, object value)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add(columnName, value);

            return GetInstanceDataFromDataRow<Entity>(GetDataRowsFromDB("Select * From Entities", conditions, false)).FirstOrDefault();
        }

        /// <summary>
        /// This method gets the selected rows from the database of the provider.
        /// The rows are filled by hand, not by DataTable.Load, so that no key or read-only setting of the reader's schema keeps callers from writing to them.
        /// </summary>
        internal static List<DataRow> GetDataRows(IDataBaseProvider provider, string sqlStatement, Dictionary<string, object> conditions, bool isStoredProcedure)
        {
            DataTable dataTable = new DataTable();

            using(DbConnection connection = provider.OpenConnection())
            using(DbCommand command = connection.CreateCommand())
            {
                List<string> clauses = new List<string>();

                foreach(KeyValuePair<string, object> item in conditions ?? new Dictionary<string, object>())
                {
                    string comparisonOperator = "=";
                    object value = item.Value;
                    Match match = comparison.Match(item.Value as string ?? "");

                    if(match.Success)
                    {
                        comparisonOperator = match.Groups[1].Value;
                        value = long.TryParse(match.Groups[2].Value, out long number) ? number : match.Groups[2].Value;
                    }

                    clauses.Add(item.Key + " " + comparisonOperator + " " + AddParameter(command, value));
                }

                command.CommandText = (clauses.Count == 0) ? sqlStatement : sqlStatement + " Where " + string.Join(" And ", clauses);
                command.CommandType = isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text;

                using(DbDataReader reader = command.ExecuteReader())
                {
                    object[] values = new object[reader.FieldCount];

                    for(int i = 0; i < reader.FieldCount; i++)
                    {
                        dataTable.Columns.Add(reader.GetName(i), typeof(object));
                    }

                    while(reader.Read())
                    {
                        reader.GetValues(values);
                        dataTable.Rows.Add(values);
                    }
                }
            }

            return dataTable.Rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// This method adds the value as a new parameter of the command
        /// </summary>
        /// <returns>The name of the parameter</returns>
        internal static string AddParameter(DbCommand command, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@p" + command.Parameters.Count;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter.ParameterName;
        }
    }
}
