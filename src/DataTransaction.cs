using System;
using System.Collections.Generic;
using System.Data.Common;

namespace DataAccessEngine
{
    /// <summary>
    /// Runs one statement per call and reports only success or failure as a bool. The exception
    /// detail is discarded and the connection is closed after each call.
    /// </summary>
    public class DataTransaction : DataConnection
    {
        /// <summary>
        /// Fixed in the constructor. Both ExecuteNoneQuery overloads dispatch on it.
        /// </summary>
        private DatabaseType myDbType;

        /// <summary>
        /// Creating A New Instance From This Class Needed For Calling Its Transaction Methods.
        /// </summary>
        /// <param name="ConnectionString">Connection String Of Database.</param>
        /// <param name="DbType">Specify The Database Type.</param>
        public DataTransaction(string ConnectionString, DatabaseType DbType)
        {
            #region Setting Our ConnectonString Depend On DbType
            // Only the chosen type's connection string is assigned. An unlisted type leaves all of
            // them as they were, and the dispatchers return false for it.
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
                default:
                    break;
            }
	        #endregion
            // Stored after the connection string so dispatch always targets the connection
            // configured above.
            myDbType = DbType;
        }

        #region SQL Server Main Methods
                        /// <summary>
                        /// Creating A New Command With SQL Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool SqlExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                        {
                            // A new command per call on the shared SqlCnn, closed on success and
                            // on failure alike, so no call leaves the connection open.
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();

                            try
                            {
                                mySqlcmd.Connection = SqlCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;

                                // The affected-row count is discarded. A statement that changes
                                // zero rows still returns true.
                                mySqlcmd.ExecuteNonQuery();
                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
                        /// <summary>
                        /// Creating A New Command With SQL Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool SqlExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, System.Data.SqlClient.SqlParameter[] parameters)
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                mySqlcmd.Connection = SqlCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;
                                // A null array makes AddRange throw inside the try, which gives
                                // false. Parameters already attached to another command also throw
                                // here.
                                mySqlcmd.Parameters.AddRange(parameters);
                                // Parameters stay attached to this command after the call. Reusing
                                // the same parameter objects in another call depends on how the
                                // provider treats that.
                                mySqlcmd.ExecuteNonQuery();

                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
        #endregion

        #region OLEDB Main Methods
                        /// <summary>
                        /// Creating A New Command With OLE DB Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool OleDbExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                        {
                            // The same shape as the SQL Server version, on the OLE DB connection.
                            System.Data.OleDb.OleDbCommand mySqlcmd = new System.Data.OleDb.OleDbCommand();

                            try
                            {
                                mySqlcmd.Connection = OleDbCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;

                                mySqlcmd.ExecuteNonQuery();
                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
                        /// <summary>
                        /// Creating A New Command With OLE DB Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool OleDbExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, System.Data.OleDb.OleDbParameter[] parameters)
                        {
                            System.Data.OleDb.OleDbCommand mySqlcmd = new System.Data.OleDb.OleDbCommand();

                            try
                            {
                                mySqlcmd.Connection = OleDbCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;
                                // OLE DB binds parameters by position, so the array order must
                                // match the placeholders in the text.
                                mySqlcmd.Parameters.AddRange(parameters);
                                mySqlcmd.ExecuteNonQuery();

                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
        #endregion

        #region MySQL Main Methods
                        /// <summary>
                        /// Creating A New Command With MySQL Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool MySqlExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                        {
                            // The same shape as the SQL Server version, on the MySQL connection.
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();

                            try
                            {
                                mySqlcmd.Connection = MySqlCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;

                                mySqlcmd.ExecuteNonQuery();
                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
                        /// <summary>
                        /// Creating A New Command With MySQL Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool MySqlExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, MySql.Data.MySqlClient.MySqlParameter[] parameters)
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();
                            try
                            {
                                mySqlcmd.Connection = MySqlCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;
                                // A null array throws here and the method returns false.
                                mySqlcmd.Parameters.AddRange(parameters);
                                mySqlcmd.ExecuteNonQuery();

                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
        #endregion

        #region SQLite Main Methods
                        /// <summary>
                        /// Creating A New Command With SQLite Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool SQLiteExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                        {
                            // The same shape as the SQL Server version, on the SQLite connection.
                            System.Data.SQLite.SQLiteCommand mySqlcmd = new System.Data.SQLite.SQLiteCommand();

                            try
                            {
                                mySqlcmd.Connection = SQLiteCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;

                                mySqlcmd.ExecuteNonQuery();
                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
                        /// <summary>
                        /// Creating A New Command With SQLite Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool SQLiteExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, System.Data.SQLite.SQLiteParameter[] parameters)
                        {
                            System.Data.SQLite.SQLiteCommand mySqlcmd = new System.Data.SQLite.SQLiteCommand();

                            try
                            {
                                mySqlcmd.Connection = SQLiteCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;
                                // A null array throws here and the method returns false.
                                mySqlcmd.Parameters.AddRange(parameters);
                                mySqlcmd.ExecuteNonQuery();

                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
        #endregion

        #region ODBC Main Methods
                        /// <summary>
                        /// Creating A New Command With ODBC Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool OdbcExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                        {
                            // The same shape as the SQL Server version, on the ODBC connection.
                            System.Data.Odbc.OdbcCommand mySqlcmd = new System.Data.Odbc.OdbcCommand();

                            try
                            {
                                mySqlcmd.Connection = OdbcCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;

                                mySqlcmd.ExecuteNonQuery();
                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
                        /// <summary>
                        /// Creating A New Command With ODBC Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool OdbcExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, System.Data.Odbc.OdbcParameter[] parameters)
                        {
                            System.Data.Odbc.OdbcCommand mySqlcmd = new System.Data.Odbc.OdbcCommand();

                            try
                            {
                                mySqlcmd.Connection = OdbcCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;
                                // ODBC binds parameters by position, so the array order must match
                                // the placeholders in the text.
                                mySqlcmd.Parameters.AddRange(parameters);
                                mySqlcmd.ExecuteNonQuery();

                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
        #endregion

        #region Oracle Main Methods
                        /// <summary>
                        /// Creating A New Command With Oracle Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool OracleExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                        {
                            // The same shape as the SQL Server version, on the Oracle connection.
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();

                            try
                            {
                                mySqlcmd.Connection = OracleCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;

                                mySqlcmd.ExecuteNonQuery();
                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
                        /// <summary>
                        /// Creating A New Command With Oracle Data Source To Execute Immediate.
                        /// </summary>
                        /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                        /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                        /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                        /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                        private bool OracleExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, Oracle.DataAccess.Client.OracleParameter[] parameters)
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();

                            try
                            {
                                mySqlcmd.Connection = OracleCnn;
                                mySqlcmd.CommandType = commandtype;
                                mySqlcmd.CommandText = transaction;
                                // A null array throws here and the method returns false.
                                mySqlcmd.Parameters.AddRange(parameters);
                                mySqlcmd.ExecuteNonQuery();

                                mySqlcmd.Connection.Close();
                                return true;
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return false;
                            }
                        }
        #endregion

        #region Prefix Methods
                            /// <summary>
                            /// Creating A New Command To Execute Immediate.
                            /// </summary>
                            /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                            /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                            /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                            public bool ExecuteNoneQuery(System.Data.CommandType commandtype, string transaction)
                            {
                                // Covers all six types. Any other value returns false without
                                // touching a connection.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlExecuteNoneQuery(commandtype, transaction);

                                    case DatabaseType.MySql:
                                        return MySqlExecuteNoneQuery(commandtype, transaction);

                                    case DatabaseType.Oracle:
                                        return OracleExecuteNoneQuery(commandtype, transaction);

                                    case DatabaseType.SQLite:
                                        return SQLiteExecuteNoneQuery(commandtype, transaction);

                                    case DatabaseType.OleDb:
                                        return OleDbExecuteNoneQuery(commandtype, transaction);

                                    case DatabaseType.Odbc:
                                        return OdbcExecuteNoneQuery(commandtype, transaction);

                                    default:
                                        return false;
                                }
                            }
                            /// <summary>
                            /// Creating A New Command To Execute Immediate.
                            /// </summary>
                            /// <param name="commandtype">Adds 'Text' Statements Or 'StoredProcedures' Statements To The Created Command.</param>
                            /// <param name="transaction">The Text Value Will Execute With This Command.</param>
                            /// <param name="parameters">The Values In This Parameter Is Added With This Command.</param>
                            /// <returns>If The Command Succeed Return True, Else Return False.</returns>
                            public bool ExecuteNoneQuery(System.Data.CommandType commandtype, string transaction, object parameters)
                            {
                                // The object is cast to the provider's parameter array type for
                                // the configured database. The cast runs here, outside the private
                                // methods' try blocks, so an array of the wrong type throws
                                // InvalidCastException to the caller instead of returning false. A
                                // null passes the cast and ends as false inside AddRange.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        // Only an array of System.Data.SqlClient.SqlParameter
                                        // passes this cast.
                                        return SqlExecuteNoneQuery(commandtype, transaction, (System.Data.SqlClient.SqlParameter[])parameters);

                                    case DatabaseType.MySql:
                                        // Only an array of MySqlParameter passes this cast.
                                        return MySqlExecuteNoneQuery(commandtype, transaction, (MySql.Data.MySqlClient.MySqlParameter[])parameters);

                                    case DatabaseType.Oracle:
                                        // Only an array of Oracle.DataAccess OracleParameter
                                        // passes this cast.
                                        return OracleExecuteNoneQuery(commandtype, transaction, (Oracle.DataAccess.Client.OracleParameter[])parameters);

                                    case DatabaseType.SQLite:
                                        // Only an array of SQLiteParameter passes this cast.
                                        return SQLiteExecuteNoneQuery(commandtype, transaction, (System.Data.SQLite.SQLiteParameter[])parameters);

                                    case DatabaseType.OleDb:
                                        // Only an array of OleDbParameter passes this cast.
                                        return OleDbExecuteNoneQuery(commandtype, transaction, (System.Data.OleDb.OleDbParameter[])parameters);

                                    case DatabaseType.Odbc:
                                        // Only an array of OdbcParameter passes this cast.
                                        return OdbcExecuteNoneQuery(commandtype, transaction, (System.Data.Odbc.OdbcParameter[])parameters);

                                    // Unknown types return false before the parameters are
                                    // examined.
                                    default:
                                        return false;
                                }
                            }
        #endregion
    }
}
