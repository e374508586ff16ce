/*
 * Runs SQL text against one of six providers and returns the result as a disconnected DataSet,
 * DataTable or single DataRow. The six providers are SQL Server, MySQL, Oracle, SQLite, OLE DB and
 * ODBC, and the one used is fixed when the object is constructed. The constructor passes the
 * connection string to the matching property of the inherited DataConnection and records the
 * provider in myDbType. Each public method switches on that value and calls a provider-specific
 * private method. That method takes its connection from the inherited ...Cnn property, runs the
 * query, copies the results, and closes the connection. Exceptions inside the private methods are
 * caught there and turned into null, or into an empty or partly built table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SQLite;
using Oracle.DataAccess.Client;

namespace DataAccessEngine
{
    /// <summary>
    /// Reads the connection-string properties and the SqlCnn, MySqlCnn, OracleCnn, SQLiteCnn,
    /// OleDbCnn and OdbcCnn connection properties from DataConnection; an instance talks to one
    /// provider for its whole lifetime.
    /// </summary>
    public class DataQuery : DataConnection
    {
        /// <summary>
        /// Set once in the constructor and read by every public method to pick the
        /// provider-specific private method; nothing else changes it.
        /// </summary>
        private DatabaseType myDbType;

        #region Constructor
        /// <summary>
        /// Only the connection-string property of the chosen provider is set; the other five are
        /// left as DataConnection has them. A DatabaseType value outside the six cases sets no
        /// connection string but is still stored in myDbType. Each public method then falls to its
        /// default branch and returns null without touching a database.
        /// </summary>
        public DataQuery(string ConnectionString, DatabaseType DbType)
        {
            switch (DbType)
            {
                case DatabaseType.Sql:
                    SqlConnctionString = ConnectionString;
                    break;
                case DatabaseType.MySql:
                    MySqlConnctionString = ConnectionString;
                    break;
                case DatabaseType.Oracle:
                    OracleConnctionString = ConnectionString;
                    break;
                case DatabaseType.SQLite:
                    SQLiteConnctionString = ConnectionString;
                    break;
                case DatabaseType.OleDb:
                    OleDbConnctionString = ConnectionString;
                    break;
                case DatabaseType.Odbc:
                    OdbcConnctionString = ConnectionString;
                    break;
            }

            this.myDbType = DbType;
        }
        #endregion


        //[Function Call]
        /*-------------------GetDataSet()---------------------*/

        #region GetDataSet

        private DataSet SqlGetDataSet(string query)
        {
            // Fill runs the command and adds one DataTable per result set, so a batch of two
            // SELECT statements gives Tables[0] and Tables[1]. Unlike ExecuteReader, Fill opens
            // the connection itself when it is closed and leaves it in the state it found it, so
            // this path also works with a closed SqlCnn.
            SqlCommand dataSetCommand = new SqlCommand();
            try
            {
                dataSetCommand.CommandType = CommandType.Text;
                dataSetCommand.CommandText = query;
                dataSetCommand.Connection = this.SqlCnn;
                SqlDataAdapter adapter = new SqlDataAdapter(dataSetCommand);
                DataSet dataSetInput = new DataSet();
                adapter.Fill(dataSetInput);

                // Closes Connection after Executing 
                dataSetCommand.Connection.Close();

                // Return is reached only after Fill succeeded, so a non-null DataSet always holds
                // the complete result.
                return dataSetInput;
            }
            catch (Exception)
            {
                // The ?. covers a failure before Connection was assigned, for instance if reading
                // SqlCnn threw. Any error ends in null, unlike the GetDataTable methods, which
                // return a table even on failure.
                dataSetCommand.Connection?.Close();
                return null;
            }

        }


        private DataSet MySqlGetDataSet(string query)
        {
            // Same steps as SqlGetDataSet with the MySQL command and adapter: Fill runs the query
            // on MySqlCnn and returns null on any exception after closing the connection.
            MySqlCommand dataSetCommand = new MySqlCommand();
            try
            {
                dataSetCommand.CommandType = CommandType.Text;
                dataSetCommand.CommandText = query;
                dataSetCommand.Connection = this.MySqlCnn;
                MySqlDataAdapter adapter = new MySqlDataAdapter(dataSetCommand);
                DataSet dataSetInput = new DataSet();
                adapter.Fill(dataSetInput);

                // Closes Connection after Executing 
                dataSetCommand.Connection.Close();

                // A null return from this method means an exception; a query with no rows still
                // comes back as a DataSet.
                return dataSetInput;
            }
            catch (Exception)
            {
                dataSetCommand.Connection?.Close();
                return null;
            }

        }

        private DataSet OleDbGetDataSet(string query)
        {
            // Same steps as SqlGetDataSet using the OLE DB command and adapter on OleDbCnn; every
            // exception is swallowed and turned into null.
            OleDbCommand dataSetCommand = new OleDbCommand();
            try
            {
                dataSetCommand.CommandType = CommandType.Text;
                dataSetCommand.CommandText = query;
                dataSetCommand.Connection = this.OleDbCnn;
                OleDbDataAdapter adapter = new OleDbDataAdapter(dataSetCommand);
                DataSet dataSetInput = new DataSet();
                adapter.Fill(dataSetInput);

                // Closes Connection after Executing 
                dataSetCommand.Connection.Close();

                return dataSetInput;
            }
            catch (Exception)
            {
                // Closing goes through the command's Connection, which is the OleDbCnn value
                // assigned above, or null if the failure came before that assignment.
                dataSetCommand.Connection?.Close();
                return null;
            }
        }

        private DataSet SQLiteGetDataSet(string query)
        {
            // Same steps as SqlGetDataSet using the SQLite command and adapter on SQLiteCnn; the
            // result or null is returned the same way.
            SQLiteCommand dataSetCommand = new SQLiteCommand();
            try
            {
                dataSetCommand.CommandType = CommandType.Text;
                dataSetCommand.CommandText = query;
                dataSetCommand.Connection = this.SQLiteCnn;
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(dataSetCommand);
                DataSet dataSetInput = new DataSet();
                adapter.Fill(dataSetInput);

                // Closes Connection after Executing 
                dataSetCommand.Connection.Close();

                return dataSetInput;
            }
            catch (Exception)
            {
                dataSetCommand.Connection?.Close();
                return null;
            }
        }

        private DataSet OdbcGetDataSet(string query)
        {
            // Same steps as SqlGetDataSet using the ODBC command and adapter on OdbcCnn; any
            // exception closes the connection and yields null.
            OdbcCommand dataSetCommand = new OdbcCommand();
            try
            {
                dataSetCommand.CommandType = CommandType.Text;
                dataSetCommand.CommandText = query;
                dataSetCommand.Connection = this.OdbcCnn;
                OdbcDataAdapter adapter = new OdbcDataAdapter(dataSetCommand);
                DataSet dataSetInput = new DataSet();
                adapter.Fill(dataSetInput);

                // Closes Connection after Executing 
                dataSetCommand.Connection.Close();

                return dataSetInput;
            }
            catch (Exception)
            {
                dataSetCommand.Connection?.Close();
                return null;
            }

        }

        private DataSet OracleGetDataSet(string query)
        {
            // Same steps as SqlGetDataSet using the Oracle command and adapter on OracleCnn; any
            // exception closes the connection and yields null.
            OracleCommand dataSetCommand = new OracleCommand();
            try
            {
                dataSetCommand.CommandType = CommandType.Text;
                dataSetCommand.CommandText = query;
                dataSetCommand.Connection = this.OracleCnn;
                OracleDataAdapter adapter = new OracleDataAdapter(dataSetCommand);
                DataSet dataSetInput = new DataSet();
                adapter.Fill(dataSetInput);

                // Closes Connection after Executing 
                dataSetCommand.Connection.Close();

                return dataSetInput;
            }
            catch (Exception)
            {
                dataSetCommand.Connection?.Close();
                return null;
            }
            
        }

        #endregion


        //[Function Call]
        /*-------------------GetDataTable()---------------------*/

        #region GetDataTable

        private DataTable SqlGetDataTable(string query)
        {

            // Reads the result through a data reader rather than an adapter. ExecuteReader needs
            // the connection from SqlCnn to be open already, and a closed one makes it throw. The
            // table is created before the try so the catch can still return it.
            DataTable main_dt = new DataTable();
            SqlCommand getTableCommand = new SqlCommand();
            try
            {
                getTableCommand.CommandText = query;
                getTableCommand.CommandType = System.Data.CommandType.Text;
                getTableCommand.Connection = this.SqlCnn;

                // Only the first result set is copied; NextResult is never called, so later
                // SELECTs in a batch are ignored.
                SqlDataReader dr = getTableCommand.ExecuteReader();

                // When the query matches nothing, no columns are added either, so the caller gets
                // a DataTable with zero columns and zero rows rather than an empty table with the
                // query's schema.
                if (dr.HasRows)
                {
                    // The buffer is reused for every row. Rows.Add builds a new DataRow from the
                    // values, so overwriting the buffer on the next Read leaves earlier rows
                    // unchanged.
                    object[] values = new object[dr.FieldCount];

                    // Column names and CLR types come from the reader's schema. Two result columns
                    // with the same name, such as id from both sides of a join, make Columns.Add
                    // throw. The catch then returns a table with only the columns added so far and
                    // no rows.
                    for (int i = 0; i < dr.FieldCount; i++)
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));

                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            values[i] = dr.GetValue(i);

                        main_dt.Rows.Add(values);
                    }
                }

                //Connection To Database Closed
                getTableCommand.Connection.Close();

                // Rows are all in memory at this point, so the caller can use the table after the
                // connection is closed.
                return main_dt;

            }
            catch (Exception)
            {
                // The table is returned even on error, holding whatever was copied before the
                // exception. A failed query and a query with no rows therefore both reach the
                // caller as a non-null table.
                getTableCommand.Connection?.Close();
                return main_dt;
            }

        }


        private DataTable MySqlGetDataTable(string query)
        {

            // Same reader-based copy as SqlGetDataTable, using MySqlCnn, which must be open for
            // ExecuteReader; on error the partly filled table is returned.
            DataTable main_dt = new DataTable();
            MySqlCommand getTableCommand = new MySqlCommand();
            try
            {
                getTableCommand.CommandText = query;
                getTableCommand.CommandType = System.Data.CommandType.Text;
                getTableCommand.Connection = this.MySqlCnn;

                MySqlDataReader dr = getTableCommand.ExecuteReader();

                // No rows gives a table with no columns, exactly as in SqlGetDataTable.
                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));

                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            values[i] = dr.GetValue(i);

                        main_dt.Rows.Add(values);
                    }
                }

                //Connection To Database Closed
                getTableCommand.Connection.Close();

                return main_dt;

            }
            catch (Exception)
            {
                getTableCommand.Connection?.Close();
                return main_dt;
            }

        }

        private DataTable OleDbGetDataTable(string query)
        {

            // Same reader-based copy as SqlGetDataTable, using OleDbCnn; column types are whatever
            // the OLE DB reader reports through GetFieldType.
            DataTable main_dt = new DataTable();
            OleDbCommand getTableCommand = new OleDbCommand();
            try
            {
                getTableCommand.CommandText = query;
                getTableCommand.CommandType = System.Data.CommandType.Text;
                getTableCommand.Connection = this.OleDbCnn;

                OleDbDataReader dr = getTableCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));

                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            values[i] = dr.GetValue(i);

                        main_dt.Rows.Add(values);
                    }
                }

                //Connection To Database Closed
                getTableCommand.Connection.Close();

                return main_dt;

            }
            catch (Exception)
            {
                // Returns the table built so far, never null, after an exception.
                getTableCommand.Connection?.Close();
                return main_dt;
            }

        }

        private DataTable SQLiteGetDataTable(string query)
        {

            // Same reader-based copy as SqlGetDataTable, using SQLiteCnn. Column types come from
            // GetFieldType on the SQLite reader, and every row is added under those types.
            DataTable main_dt = new DataTable();
            SQLiteCommand getTableCommand = new SQLiteCommand();
            try
            {
                getTableCommand.CommandText = query;
                getTableCommand.CommandType = System.Data.CommandType.Text;
                getTableCommand.Connection = this.SQLiteCnn;

                SQLiteDataReader dr = getTableCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));

                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            values[i] = dr.GetValue(i);

                        main_dt.Rows.Add(values);
                    }
                }

                //Connection To Database Closed
                getTableCommand.Connection.Close();

                return main_dt;

            }
            catch (Exception)
            {
                getTableCommand.Connection?.Close();
                return main_dt;
            }

        }

        private DataTable OdbcGetDataTable(string query)
        {

            // Same reader-based copy as SqlGetDataTable, using OdbcCnn; a failure at any step
            // returns the table as far as it got.
            DataTable main_dt = new DataTable();
            OdbcCommand getTableCommand = new OdbcCommand();
            try
            {
                getTableCommand.CommandText = query;
                getTableCommand.CommandType = System.Data.CommandType.Text;
                getTableCommand.Connection = this.OdbcCnn;

                OdbcDataReader dr = getTableCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));

                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            values[i] = dr.GetValue(i);

                        main_dt.Rows.Add(values);
                    }
                }

                //Connection To Database Closed
                getTableCommand.Connection.Close();

                return main_dt;

            }
            catch (Exception)
            {
                getTableCommand.Connection?.Close();
                return main_dt;
            }

        }

        private DataTable OracleGetDataTable(string query)
        {

            // Same reader-based copy as SqlGetDataTable, using OracleCnn; only the first result
            // set is read, and no rows yields a column-less table.
            DataTable main_dt = new DataTable();
            OracleCommand getTableCommand = new OracleCommand();
            try
            {
                getTableCommand.CommandText = query;
                getTableCommand.CommandType = System.Data.CommandType.Text;
                getTableCommand.Connection = this.OracleCnn;

                OracleDataReader dr = getTableCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));

                    while (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                            values[i] = dr.GetValue(i);

                        main_dt.Rows.Add(values);
                    }
                }

                //Connection To Database Closed
                getTableCommand.Connection.Close();

                return main_dt;

            }
            catch (Exception)
            {
                getTableCommand.Connection?.Close();
                return main_dt;
            }

        }

        #endregion


        //[Function Call]
        /*-------------------GetDataRow()---------------------*/

        #region GetDataRow

        private DataRow SqlGetDataRow(string query, SqlParameter[] parameters)
        {
            // Returns the first row of the result, or null when there is no row or anything
            // throws. The row's Table property points at a fresh single-row DataTable, so it can
            // still be read by column name, as in row["Name"]. The caller's parameters are
            // attached to this command. A SqlParameter can belong to only one collection, so
            // giving the same SqlParameter objects to another command afterwards throws
            // ArgumentException.
            DataTable main_dt = new DataTable();
            SqlCommand myCommand = new SqlCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.SqlCnn;
                myCommand.CommandType = System.Data.CommandType.Text;
                //Passing Parameter to Query
                myCommand.Parameters.AddRange(parameters);

                //Execution starts
                SqlDataReader dr = myCommand.ExecuteReader();
                // The bool from Read is ignored and HasRows decides the case. With three matching
                // rows, only the first is copied and the other two are never read.
                dr.Read();

                if (dr.HasRows)
                {
                    // Schema and values are taken in one pass because only this one row is kept.
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    // Rows[0] is the only row main_dt holds, since exactly one Rows.Add ran.
                    return main_dt.Rows[0];

                }
                else
                {
                    // No rows returns null, the same value as an error, so null alone does not
                    // tell the two apart.
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                // Every exception ends here as null, including a null parameter array that
                // AddRange rejects and a duplicate column name from the query.
                myCommand.Connection?.Close();
                return null;
            }
        }

        /// <summary>
        /// Same as the parameterized overload but runs the query text exactly as given, with
        /// nothing bound; any values must already be in the string.
        /// </summary>
        private DataRow SqlGetDataRow(string query)
        {
            DataTable main_dt = new DataTable();
            SqlCommand myCommand = new SqlCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.SqlCnn;
                myCommand.CommandType = System.Data.CommandType.Text;


                //Execution starts
                SqlDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow MySqlGetDataRow(string query, MySqlParameter[] parameters)
        {
            // Same single-row copy as SqlGetDataRow with parameters, using MySqlCnn and the
            // caller's MySqlParameter array; null means no row or an error.
            DataTable main_dt = new DataTable();
            MySqlCommand myCommand = new MySqlCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.MySqlCnn;
                myCommand.CommandType = System.Data.CommandType.Text;
                //Passing Parameter to Query
                myCommand.Parameters.AddRange(parameters);

                //Execution starts
                MySqlDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    // Returns only the first row; the rest of the result is left unread.
                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow MySqlGetDataRow(string query)
        {
            // Parameterless MySQL variant: runs the text as given and returns its first row or
            // null.
            DataTable main_dt = new DataTable();
            MySqlCommand myCommand = new MySqlCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.MySqlCnn;
                myCommand.CommandType = System.Data.CommandType.Text;


                //Execution starts
                MySqlDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow OracleGetDataRow(string query, OracleParameter[] parameters)
        {
            // Same single-row copy as SqlGetDataRow with parameters, using OracleCnn. The Oracle
            // provider binds by position unless the command sets BindByName, and this method does
            // not set it, so the array order must follow the placeholders in the query.
            DataTable main_dt = new DataTable();
            OracleCommand myCommand = new OracleCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.OracleCnn;
                myCommand.CommandType = System.Data.CommandType.Text;
                //Passing Parameter to Query
                myCommand.Parameters.AddRange(parameters);

                //Execution starts
                OracleDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                // Null for any exception; the ?. covers a failure before the connection was
                // assigned.
                return null;
            }
        }

        private DataRow OracleGetDataRow(string query)
        {
            // Parameterless Oracle variant: same first-row copy, no binding.
            DataTable main_dt = new DataTable();
            OracleCommand myCommand = new OracleCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.OracleCnn;
                myCommand.CommandType = System.Data.CommandType.Text;


                //Execution starts
                OracleDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow OleDbGetDataRow(string query, OleDbParameter[] parameters)
        {
            // Same single-row copy as SqlGetDataRow with parameters, using OleDbCnn. OLE DB
            // matches parameters to ? placeholders by their order in the array, not by name, so
            // the order must follow the query.
            DataTable main_dt = new DataTable();
            OleDbCommand myCommand = new OleDbCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.OleDbCnn;
                myCommand.CommandType = System.Data.CommandType.Text;
                //Passing Parameter to Query
                myCommand.Parameters.AddRange(parameters);

                //Execution starts
                OleDbDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                // An empty result and an exception both end in null here.
                return null;
            }
        }

        private DataRow OleDbGetDataRow(string query)
        {
            // Parameterless OLE DB variant: same first-row copy, nothing bound.
            DataTable main_dt = new DataTable();
            OleDbCommand myCommand = new OleDbCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.OleDbCnn;
                myCommand.CommandType = System.Data.CommandType.Text;


                //Execution starts
                OleDbDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow SQLiteGetDataRow(string query, SQLiteParameter[] parameters)
        {
            // Same single-row copy as SqlGetDataRow with parameters, using SQLiteCnn. After the
            // row is copied, the reader is closed before the connection. On the no-row branch,
            // only the connection is closed.
            DataTable main_dt = new DataTable();
            SQLiteCommand myCommand = new SQLiteCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.SQLiteCnn;
                myCommand.CommandType = System.Data.CommandType.Text;
                //Passing Parameter to Query
                myCommand.Parameters.AddRange(parameters);

                //Execution starts
                SQLiteDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);
                    dr.Close();

                    //Closing The Connection
                    myCommand.Connection.Close();

                    // Returned after both the reader and the connection were closed; the DataRow
                    // holds copies of the values.
                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow SQLiteGetDataRow(string query)
        {
            // Parameterless SQLite variant, with the same reader-then-connection close order on
            // the row-found branch.
            DataTable main_dt = new DataTable();
            SQLiteCommand myCommand = new SQLiteCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.SQLiteCnn;
                myCommand.CommandType = System.Data.CommandType.Text;


                //Execution starts
                SQLiteDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);
                    dr.Close();

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow OdbcGetDataRow(string query, OdbcParameter[] parameters)
        {
            // Same single-row copy as SqlGetDataRow with parameters, using OdbcCnn. ODBC binds
            // parameters to ? placeholders by position, so the array order must follow the query.
            DataTable main_dt = new DataTable();
            OdbcCommand myCommand = new OdbcCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.OdbcCnn;
                myCommand.CommandType = System.Data.CommandType.Text;
                //Passing Parameter to Query
                myCommand.Parameters.AddRange(parameters);

                //Execution starts
                OdbcDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        private DataRow OdbcGetDataRow(string query)
        {
            // Parameterless ODBC variant: same first-row copy, null when there is no row or an
            // error.
            DataTable main_dt = new DataTable();
            OdbcCommand myCommand = new OdbcCommand();

            try
            {
                // query means a sql query
                myCommand.CommandText = query;
                myCommand.Connection = this.OdbcCnn;
                myCommand.CommandType = System.Data.CommandType.Text;


                //Execution starts
                OdbcDataReader dr = myCommand.ExecuteReader();
                dr.Read();

                if (dr.HasRows)
                {
                    object[] values = new object[dr.FieldCount];

                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        main_dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        values[i] = dr.GetValue(i);
                    }
                    main_dt.Rows.Add(values);

                    //Closing The Connection
                    myCommand.Connection.Close();

                    return main_dt.Rows[0];

                }
                else
                {
                    myCommand.Connection.Close();
                    return null;
                }
            }
                //If Error Occures
            catch (Exception)
            {
                myCommand.Connection?.Close();
                return null;
            }
        }

        #endregion


        //Returns Data Set
        public DataSet GetDataSet(string query)
        {
            // Dispatches on the provider stored by the constructor. An unknown DatabaseType gives
            // null, the same value a failed query gives.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlGetDataSet(query);
                case DatabaseType.MySql:
                    return MySqlGetDataSet(query);
                case DatabaseType.Oracle:
                    return OracleGetDataSet(query);
                case DatabaseType.SQLite:
                    return SQLiteGetDataSet(query);
                case DatabaseType.OleDb:
                    return OleDbGetDataSet(query);
                case DatabaseType.Odbc:
                    return OdbcGetDataSet(query);
                default:
                    return null;
            }
        }

        //Returns Data Table
        public DataTable GetDataTable(string query)
        {
            // The private table methods never return null, so a null here comes only from an
            // unknown DatabaseType; otherwise a table comes back, possibly empty.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlGetDataTable(query);
                case DatabaseType.MySql:
                    return MySqlGetDataTable(query);
                case DatabaseType.Oracle:
                    return OracleGetDataTable(query);
                case DatabaseType.SQLite:
                    return SQLiteGetDataTable(query);
                case DatabaseType.OleDb:
                    return OleDbGetDataTable(query);
                case DatabaseType.Odbc:
                    return OdbcGetDataTable(query);
                default:
                    return null;
            }
        }

        //Returns a single row
        public DataRow GetDataRow(string query)
        {
            // Runs the query without parameters and returns its first row. Null covers no rows, an
            // error, and an unknown DatabaseType.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlGetDataRow(query);
                case DatabaseType.MySql:
                    return MySqlGetDataRow(query);
                case DatabaseType.Oracle:
                    return OracleGetDataRow(query);
                case DatabaseType.SQLite:
                    return SQLiteGetDataRow(query);
                case DatabaseType.OleDb:
                    return OleDbGetDataRow(query);
                case DatabaseType.Odbc:
                    return OdbcGetDataRow(query);
                default:
                    return null;
            }
        }

        //Returns a single row with parameter
        public DataRow GetDataRow(string query, object parameters)  
        {
            // The object must be an array of the parameter type matching the stored provider, for
            // example SqlParameter[] for Sql and OdbcParameter[] for Odbc. Any other type throws
            // InvalidCastException here, outside the private method's try, so that exception does
            // reach the caller. A null value passes the cast and is handled inside the private
            // method's catch.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlGetDataRow(query, (SqlParameter[])parameters);
                case DatabaseType.MySql:
                    return MySqlGetDataRow(query, (MySqlParameter[])parameters);
                case DatabaseType.Oracle:
                    return OracleGetDataRow(query, (OracleParameter[])parameters);
                case DatabaseType.SQLite:
                    return SQLiteGetDataRow(query, (SQLiteParameter[])parameters);
                case DatabaseType.OleDb:
                    return OleDbGetDataRow(query, (OleDbParameter[])parameters);
                case DatabaseType.Odbc:
                    return OdbcGetDataRow(query, (OdbcParameter[])parameters);
                // Reached only when the constructor got a value outside the six cases; the
                // parameters are not inspected.
                default:
                    return null;
            }
        }


    }
}
