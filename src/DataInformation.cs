/*
 * Reads server status values such as connection counts, configured limits, row counts, version
 * text, error counters, the last generated key and the server clock from SQL Server, MySQL or
 * Oracle through one object. The constructor puts the connection string into the DataConnection
 * property that matches the chosen database type and remembers that type. Each public method
 * switches on the stored type and calls one provider-specific private method, which runs one query
 * on the matching inherited connection object and reads the first row. Exceptions, empty readers
 * and unsupported types come back as -1 for numbers or null for text.
 */
using System;
using System.Data;

namespace DataAccessEngine
{
    /// <summary>
    /// Inherits the connection-string properties and the SqlCnn, MySqlCnn and OracleCnn connection
    /// objects from DataConnection. Outside the constructor, this class only reads those three
    /// connection objects and never touches the SQLite, OLE DB or ODBC ones.
    /// </summary>
    public class DataInformation : DataConnection
    {
        /// <summary>
        /// This Object Will Holdes The Sequence Name In Case The DbType IS 'DatabaseType.Oracle'.
        /// </summary>
            public string OracleSequenceName { get { return oracleSequenceName; } set { oracleSequenceName = value; } }
        /// <summary>
        /// Backing field for OracleSequenceName. It stays null until the property is set, and only
        /// OracleLastIdentity reads it, so it must be assigned before LastIdentity is called on an
        /// Oracle instance. SQL Server and MySQL instances ignore it.
        /// </summary>
        private string oracleSequenceName;
        /// <summary>
        /// Set once in the constructor and never changed afterwards. Every public method switches
        /// on it, so one instance talks to exactly one provider for its whole life.
        /// </summary>
        private DatabaseType myDbType;

        /// <summary>
        /// Creating A New Instance From This Class Needed For Calling Its Prefix Methods.
        /// </summary>
        /// <param name="ConnectionString">Connection String Of Database.</param>
        /// <param name="DbType">Specify The Database Type.</param>
        public DataInformation(string ConnectionString, DatabaseType DbType)
        {
            #region Setting Our ConnectonString Depend On DbType
            // Only the property that matches DbType is written; the other five connection strings
            // keep whatever DataConnection gives them. SQLite, OLE DB and ODBC are accepted here,
            // but no method in this class queries them, so for those types every public call
            // returns -1 or null without contacting a database.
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
                // An enum value outside the six cases sets no connection string at all. It is
                // still stored in myDbType below, so later calls land in each public method's
                // default branch.
                default:
                    break;
            }
	        #endregion
            // Stored after the switch, even when the switch matched nothing. The dispatch methods
            // read only this field, never the connection strings, to decide which private method
            // to run.
            myDbType = DbType;
        }

        #region SQL Server Prefix Methods
            #region SQL Server Main Methods
                /// <summary>
                        /// Returns The Number Of Connections Currently Used By SQL Server Database In DataBase Server.
                        /// </summary>
                        /// <returns>Returns The Number Of SQL Connectiones.</returns>
                        private int SqlConnectionsNumber()
                        {
                            // Each query method builds a fresh command on every call. The command
                            // is declared outside the try so that the catch block can still reach
                            // its Connection and close it.
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // The count covers every row of the connection view, and that
                                // includes the connection running this query, so a successful
                                // result is at least 1. Reading this view needs server-level
                                // permission; without it the query throws and the method returns
                                // -1.
                                mySqlcmd.CommandText = "SELECT COUNT(*) AS 'connections' FROM sys.dm_exec_connections";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                // ExecuteReader needs an open connection, so SqlCnn must hand back
                                // one that is already open. If it is closed, the call throws and
                                // the catch turns that into -1.
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                // COUNT(*) without GROUP BY always yields exactly one row, so on
                                // success the first branch is the one taken here.
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // The column value is turned into text and then parsed. For
                                    // example, a count of 12 becomes "12" and parses back to 12.
                                    // Text that does not parse as an int throws, and the catch
                                    // returns -1.
                                    int rslt = Convert.ToInt32(r["connections"].ToString());
                                    // The shared connection is closed before returning on both the
                                    // result path and the empty path, so every successful call
                                    // leaves SqlCnn's connection closed.
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                // The null-conditional guards the case where the failure happened
                                // before Connection was assigned, for example while reading SqlCnn
                                // itself. Any failure becomes -1, the same value as an empty
                                // result.
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns The Number Of Connections Currently Used By MySQL Database In DataBase Server.
                        /// </summary>
                        /// <returns>Returns The Number Of SQL Connectiones.</returns>
                        private int MySqlConnectionsNumber()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();
                            try
                            {
                                // SHOW PROCESSLIST returns one row per server thread that this
                                // account may see. Without the PROCESS privilege only the
                                // account's own threads are listed, so the count can be lower than
                                // the server-wide total.
                                mySqlcmd.CommandText = "SHOW PROCESSLIST";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                // This method counts rows instead of reading a column, so it uses
                                // a data adapter. Fill opens a closed connection itself and closes
                                // it again afterwards, and it leaves an already open connection
                                // open, which is why no explicit Close follows on the success
                                // path.
                                MySql.Data.MySqlClient.MySqlDataAdapter da = new MySql.Data.MySqlClient.MySqlDataAdapter(mySqlcmd);
                                DataSet ds = new DataSet();
                                da.Fill(ds);
                                // Tables[0] holds the single result set, and the answer is its row
                                // count. For example, five listed threads gives 5. An empty list
                                // gives 0 rather than -1.
                                return ds.Tables[0].Rows.Count;
                            }
                            catch (Exception)
                            {
                                // On failure, the connection is closed if one was assigned, and -1
                                // is returned.
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns The Number Of Connections Currently Used By Oracle Database In DataBase Server.
                        /// </summary>
                        /// <returns>Returns The Number Of SQL Connectiones.</returns>
                        private int OracleConnectionsNumber()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();
                            try
                            {
                                // The alias is double-quoted so that Oracle keeps it lowercase and
                                // r["connections"] finds it. v$session also lists background
                                // sessions, not only client connections, and reading it requires
                                // access to that view.
                                mySqlcmd.CommandText = "SELECT COUNT(*) AS \"connections\" FROM v$session";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // COUNT(*) arrives as an Oracle NUMBER, is turned into digit
                                    // text, and is then parsed. A count of 40 becomes "40" and
                                    // then 40.
                                    int rslt = Convert.ToInt32(r["connections"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                // Any error from the provider, including missing access to
                                // v$session, ends here as -1.
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }

                        /// <summary>
                        /// Returns Maximum Connections The SQL Server Database Is Configured To Allow.
                        /// </summary>
                        /// <returns>Returns Maximum Connections.</returns>
                        private int SqlMaxConnection()
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // This reads the server's configured upper bound on simultaneous
                                // connections, not the number currently in use. Dividing
                                // ConnectionsNumber by this value gives the fraction of capacity
                                // in use.
                                mySqlcmd.CommandText = "SELECT @@MAX_CONNECTIONS AS 'connections'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // The bound is parsed through text like the other counters. A
                                    // limit larger than int.MaxValue would overflow
                                    // Convert.ToInt32 and return -1.
                                    int rslt = Convert.ToInt32(r["connections"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns Maximum Connections The MySQL Server Database Is Configured To Allow.
                        /// </summary>
                        /// <returns>Returns Maximum Connections.</returns>
                        private int MySqlMaxConnection()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();

                            try
                            {
                                // The query text is identical to the SQL Server one. MySQL system
                                // variable names are case-insensitive, so @@MAX_CONNECTIONS reads
                                // the max_connections setting.
                                mySqlcmd.CommandText = "SELECT @@MAX_CONNECTIONS AS 'connections'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                MySql.Data.MySqlClient.MySqlDataReader r;
                                // This is a reader-based query, unlike MySqlConnectionsNumber, so
                                // the connection has to be open beforehand and is closed
                                // explicitly on each path below.
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["connections"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns Maximum Connections The Oracle Server Database Is Configured To Allow.
                        /// </summary>
                        /// <returns>Returns Maximum Connections.</returns>
                        private int OracleMaxConnection()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();

                            try
                            {
                                // v$parameter stores values as text, so ToString returns the text
                                // unchanged and Convert.ToInt32 does the real work. For example,
                                // '300' becomes 300. A missing 'sessions' row produces an empty
                                // reader and -1.
                                mySqlcmd.CommandText = "SELECT value AS \"connections\" FROM v$parameter WHERE name = 'sessions'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["connections"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        
                        /// <summary>
                        /// Returns The Number Of Rows Affected By The Last Statement On SQL Server Database.
                        /// </summary>
                        /// <returns>Returns The Number Of Rows.</returns>
                        private int SqlRowCount()
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // @@ROWCOUNT is scoped to the session and is reset by every
                                // statement. It therefore reflects only work done earlier on the
                                // session behind SqlCnn, not statements run through other
                                // connections.
                                mySqlcmd.CommandText = "SELECT @@ROWCOUNT AS 'row'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // For example, if the preceding UPDATE on this session changed
                                    // 3 rows, the value 3 is read, becomes "3", and is returned as
                                    // 3.
                                    int rslt = Convert.ToInt32(r["row"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns The Number Of Rows Affected By The Last Statement On MySQL Database.
                        /// </summary>
                        /// <returns>Returns The Number Of Rows.</returns>
                        private int MySqlRowCount()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();

                            try
                            {
                                // ROW_COUNT() reports the rows changed by the previous statement
                                // on the same session. After a SELECT it reports -1, the same
                                // value this method uses for failures.
                                mySqlcmd.CommandText = "SELECT ROW_COUNT() AS 'row'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                MySql.Data.MySqlClient.MySqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["row"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns The Number Of Rows Affected By The Last Statement On Oracle Database.
                        /// </summary>
                        /// <returns>Returns The Number Of Rows.</returns>
                        private int OracleRowCount()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();

                            try
                            {
                                // The same read-and-parse shape as SqlRowCount, reading the column
                                // named row. Any exception raised while executing or reading
                                // returns -1.
                                mySqlcmd.CommandText = "SELECT SQL%ROWCOUNT AS 'row' FROM dual";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["row"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }

                        /// <summary>
                        /// Returns SQL Server Version.
                        /// </summary>
                        /// <returns>Returns SQL Server Version.</returns>
                        private string SqlVersion()
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // @@VERSION is a single text value that spans several lines and
                                // includes edition and platform details. It is returned exactly as
                                // the server sends it.
                                mySqlcmd.CommandText = "SELECT @@VERSION AS 'SQL_Server_Version'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // The text-returning methods use null rather than -1 for both
                                    // the empty case and the failure case, so callers of Version
                                    // and Today must check for null.
                                    string rslt = r["SQL_Server_Version"].ToString();
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return null;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return null;
                            }
                        }
                        /// <summary>
                        /// Returns MySQL Server Version.
                        /// </summary>
                        /// <returns>Returns MySQL Server Version.</returns>
                        private string MySqlVersion()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();

                            try
                            {
                                // VERSION() yields one row with one column, and the result is the
                                // server's own version string, including any suffix the server
                                // appends.
                                mySqlcmd.CommandText = "SELECT VERSION() as 'MySQL_Version';";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                MySql.Data.MySqlClient.MySqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    string rslt = r["MySQL_Version"].ToString();
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return null;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return null;
                            }
                        }
                        /// <summary>
                        /// Returns Oracle Server Version.
                        /// </summary>
                        /// <returns>Returns Oracle Server Version.</returns>
                        private string OracleVersion()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();

                            try
                            {
                                // V$VERSION holds several banner rows, and there is no ORDER BY.
                                // Only the first row read below is returned, so the result is
                                // whichever banner the server sends first.
                                mySqlcmd.CommandText = "SELECT BANNER as \"Oracle_Version\" FROM V$VERSION";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    string rslt = r["Oracle_Version"].ToString();
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return null;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return null;
                            }
                        }
                        
                        /// <summary>
                        /// Returns The Number Of Errors That Have Occurred In SQL Server Database.
                        /// </summary>
                        /// <returns>Returns The Number Of Errors.</returns>
                        private int SqlTotalErrors()
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // @@TOTAL_ERRORS is a server-wide counter that accumulates from
                                // server start. It is not tied to this session or to the last
                                // statement.
                                mySqlcmd.CommandText = "SELECT @@TOTAL_ERRORS AS 'Errors'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["Errors"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns The Number Of Warnings That Have Occurred In The Current MySQL Session.
                        /// </summary>
                        /// <returns>Returns The Number Of Warnings.</returns>
                        private int MySqlTotalErrors()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();

                            try
                            {
                                // warning_count is a session variable, so it covers only
                                // statements run on the same session as MySqlCnn's connection. A
                                // fresh session reports 0.
                                mySqlcmd.CommandText = "SELECT @@session.warning_count AS 'Errors';";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                MySql.Data.MySqlClient.MySqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["Errors"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Returns The Number Of Errors That Have Occurred In Oracle Database.
                        /// </summary>
                        /// <returns>Returns The Number Of Errors.</returns>
                        private int OracleTotalErrors()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();

                            try
                            {
                                // Read and parsed like the other counters. Any exception raised
                                // while executing or reading returns -1.
                                mySqlcmd.CommandText = "SELECT sql%bulk_exceptions.count AS 'Errors' FROM dual;";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["Errors"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        
                        /// <summary>
                        /// Get The System Date And Time From SQL Server.
                        /// </summary>
                        /// <returns>Returns Today's Date And Time.</returns>
                        private string SqlToday()
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // GETDATE() gives the server machine's local time, not the
                                // client's clock and not UTC.
                                mySqlcmd.CommandText = "SELECT GETDATE() AS 'Today'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // The DateTime from the reader is turned into text with the
                                    // client's current culture. The same instant therefore prints
                                    // in different formats on differently configured clients, and
                                    // parsing it back needs that same culture.
                                    string rslt = r["Today"].ToString();
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return null;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return null;
                            }
                        }
                        /// <summary>
                        /// Get The System Date And Time From MySQL Server.
                        /// </summary>
                        /// <returns>Returns Today's Date And Time.</returns>
                        private string MySqlToday()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();
                            try
                            {
                                // NOW() returns the time the statement started, in the session's
                                // time zone, so two clients with different session time zones can
                                // see different values.
                                mySqlcmd.CommandText = "SELECT NOW() AS 'Today'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                MySql.Data.MySqlClient.MySqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    string rslt = r["Today"].ToString();
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return null;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return null;
                            }
                        }
                        /// <summary>
                        /// Get The System Date And Time From Oracle Server.
                        /// </summary>
                        /// <returns>Returns Today's Date And Time.</returns>
                        private string OracleToday()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();
                            try
                            {
                                // SYSDATE is the Oracle server's operating-system clock as a DATE,
                                // with whole-second precision.
                                mySqlcmd.CommandText = "SELECT SYSDATE AS \"Today\" FROM dual";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // As in the other Today methods, the text format comes from
                                    // the client culture's DateTime formatting, not from any
                                    // Oracle date format setting.
                                    string rslt = r["Today"].ToString();
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return null;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return null;
                            }
                        }

                        /// <summary>
                        /// Get Last PrimaryKey ID Back From SQL Server Database.
                        /// </summary>
                        /// <returns>Returns PrimaryKey When The Table is Identity Table.</returns>
                        private int SqlLastIdentity()
                        {
                            System.Data.SqlClient.SqlCommand mySqlcmd = new System.Data.SqlClient.SqlCommand();
                            try
                            {
                                // @@IDENTITY is the last identity value generated in this session
                                // across all scopes, so an insert trigger that writes to another
                                // identity table changes what is returned. Only inserts made
                                // through the same session as SqlCnn count.
                                mySqlcmd.CommandText = "SELECT @@IDENTITY AS 'Identity'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = SqlCnn;

                                System.Data.SqlClient.SqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // Identity values that do not fit in an int fail here. For
                                    // example, 3000000000 exceeds int.MaxValue (2147483647), so
                                    // Convert.ToInt32 throws an OverflowException and the method
                                    // returns -1.
                                    int rslt = Convert.ToInt32(r["Identity"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Get Last PrimaryKey ID Back From MySQL Server Database.
                        /// </summary>
                        /// <returns>Returns PrimaryKey When The Table is Identity Table.</returns>
                        private int MySqlLastIdentity()
                        {
                            MySql.Data.MySqlClient.MySqlCommand mySqlcmd = new MySql.Data.MySqlClient.MySqlCommand();
                            try
                            {
                                // In MySQL, @@IDENTITY is a synonym for LAST_INSERT_ID(), which is
                                // kept per connection. It is 0 when this session has made no
                                // auto-increment insert, and after a multi-row insert it holds the
                                // first generated id.
                                mySqlcmd.CommandText = "SELECT @@IDENTITY AS 'Identity'";
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = MySqlCnn;

                                MySql.Data.MySqlClient.MySqlDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    int rslt = Convert.ToInt32(r["Identity"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                        /// <summary>
                        /// Get Last PrimaryKey ID Back From Oracle Server Database.
                        /// </summary>
                        /// <returns>Returns PrimaryKey When The Table is Identity Table.</returns>
                        private int OracleLastIdentity()
                        {
                            Oracle.DataAccess.Client.OracleCommand mySqlcmd = new Oracle.DataAccess.Client.OracleCommand();
                            try
                            {
                                // The command type and connection are set before validation so
                                // that the early-return path below can still close the connection
                                // through mySqlcmd.
                                mySqlcmd.CommandType = System.Data.CommandType.Text;
                                mySqlcmd.Connection = OracleCnn;
                                // The ?? keeps a null name from reaching IsMatch, which throws on
                                // null input. The pattern accepts one identifier that starts with
                                // a letter and continues with letters, digits, _, $ or #,
                                // optionally preceded by one schema part and a dot. For example,
                                // ORDERS_SEQ and HR.ORDERS_SEQ pass, while "ORDERS SEQ" and 1SEQ
                                // do not.
                                if (!System.Text.RegularExpressions.Regex.IsMatch(OracleSequenceName ?? string.Empty, @"^[A-Za-z][A-Za-z0-9_$#]*(\.[A-Za-z][A-Za-z0-9_$#]*)?$"))
                                {
                                    // A rejected name returns -1 before any statement text is
                                    // built or sent.
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                                // Sequence names cannot be bound as parameters, so the validated
                                // name is concatenated into the text. CURRVAL is defined only in a
                                // session that has already called NEXTVAL on that sequence;
                                // otherwise Oracle raises an error, which ends as -1.
                                mySqlcmd.CommandText = "SELECT " + OracleSequenceName + ".CURRVAL AS \"Identity\" FROM DUAL";

                                Oracle.DataAccess.Client.OracleDataReader r;
                                r = mySqlcmd.ExecuteReader();
                                if (r.HasRows)
                                {
                                    r.Read();
                                    // The NUMBER value is parsed through text, so a sequence value
                                    // beyond int.MaxValue overflows and returns -1.
                                    int rslt = Convert.ToInt32(r["Identity"].ToString());
                                    mySqlcmd.Connection.Close();
                                    return rslt;
                                }
                                else
                                {
                                    mySqlcmd.Connection.Close();
                                    return -1;
                                }
                            }
                            catch (Exception)
                            {
                                mySqlcmd.Connection?.Close();
                                return -1;
                            }
                        }
                #endregion
        #endregion

        #region Prefix Methods
                            /// <summary>
                            /// Returns The Number Of Connections Currently Used By Database In DataBase Server.
                            /// </summary>
                            /// <returns>Returns The Number Of SQL Connectiones.</returns>
                            public int ConnectionsNumber()
                            {
                                // SQLite, OLE DB, ODBC and unknown types fall to the default
                                // branch and return -1 without any database call, and that value
                                // looks the same as a failed query.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlConnectionsNumber();

                                    case DatabaseType.MySql:
                                        return MySqlConnectionsNumber();

                                    case DatabaseType.Oracle:
                                        return OracleConnectionsNumber();

                                    default:
                                        return -1;
                                }
                            }
                            /// <summary>
                            /// Returns Maximum Connections The Database Server Is Configured To Allow.
                            /// </summary>
                            /// <returns>Returns Maximum Connections.</returns>
                            public int MaxConnection()
                            {
                                // The same three-way dispatch as ConnectionsNumber, with -1 for
                                // every provider this class does not query.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlMaxConnection();

                                    case DatabaseType.MySql:
                                        return MySqlMaxConnection();

                                    case DatabaseType.Oracle:
                                        return OracleMaxConnection();

                                    default:
                                        return -1;
                                }
                            }
                            /// <summary>
                            /// Returns The Number Of Rows Affected By The Last Statement On Database.
                            /// </summary>
                            /// <returns>Returns The Number Of Rows.</returns>
                            public int RowCount()
                            {
                                // Each provider's private method runs a separate query, so the row
                                // count seen is whatever the session behind the inherited
                                // connection last did.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlRowCount();

                                    case DatabaseType.MySql:
                                        return MySqlRowCount();

                                    case DatabaseType.Oracle:
                                        return OracleRowCount();

                                    default:
                                        return -1;
                                }
                            }
                            /// <summary>
                            /// Returns Database Server Version Name.
                            /// </summary>
                            /// <returns>Returns Database Server Version Name.</returns>
                            public string Version()
                            {
                                // Returns null rather than -1 for the types that have no version
                                // query here.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlVersion();

                                    case DatabaseType.MySql:
                                        return MySqlVersion();

                                    case DatabaseType.Oracle:
                                        return OracleVersion();

                                    default:
                                        return null;
                                }
                            }
                            /// <summary>
                            /// Returns The Number Of Errors That Have Occurred In Database.
                            /// </summary>
                            /// <returns>Returns The Number Of Errors.</returns>
                            public int TotalErrors()
                            {
                                // The number means something different per provider: a server-wide
                                // error counter on SQL Server, and the session's warning count on
                                // MySQL. Values should not be compared across database types.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlTotalErrors();

                                    case DatabaseType.MySql:
                                        return MySqlTotalErrors();

                                    case DatabaseType.Oracle:
                                        return OracleTotalErrors();

                                    default:
                                        return -1;
                                }
                            }
                            /// <summary>
                            /// Get Last PrimaryKey ID Back From Database.
                            /// </summary>
                            /// <returns>Returns PrimaryKey When The Table is Identity Table.</returns>
                            public int LastIdentity()
                            {
                                // On Oracle, the result depends on OracleSequenceName having been
                                // set first; SQL Server and MySQL ignore that property.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlLastIdentity();

                                    case DatabaseType.MySql:
                                        return MySqlLastIdentity();

                                    case DatabaseType.Oracle:
                                        return OracleLastIdentity();

                                    default:
                                        return -1;
                                }
                            }
                            /// <summary>
                            /// Get The System Date And Time From Database.
                            /// </summary>
                            /// <returns>Returns Today's Date And Time.</returns>
                            public string Today()
                            {
                                // Returns server time as culture-formatted text, or null for
                                // unsupported types and failures.
                                switch (myDbType)
                                {
                                    case DatabaseType.Sql:
                                        return SqlToday();

                                    case DatabaseType.MySql:
                                        return MySqlToday();

                                    case DatabaseType.Oracle:
                                        return OracleToday();

                                    default:
                                        return null;
                                }
                            }
        #endregion
    }
}
