/*
 * Wraps one database connection for account queries and object permission changes, with the engine
 * chosen once in the constructor. The constructor stores the connection string in the inherited
 * property for that engine and records the engine in myDbType. Every public method then switches
 * on myDbType and calls a private method written for SQL Server, MySQL or Oracle, which takes its
 * connection from the matching inherited property. Each private method builds one command, runs
 * it, closes the connection, and turns any exception into null or false. GrantPermission and
 * RevokePermission check both names with IsName before any SQL text is built. SQLite, OleDb and
 * Odbc accept a connection string, but every public method returns null or false for them.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using MySql.Data.MySqlClient;
using Oracle.DataAccess.Client;

namespace DataAccessEngine
{
    /// <summary>
    /// Sets the inherited connection-string properties and reads the inherited SqlCnn, MySqlCnn and
    /// OracleCnn connections; it declares no connection state of its own beyond the engine choice.
    /// </summary>
    public class DataAdministration : DataConnection
    {
        /// <summary>
        /// Assigned only in the constructor, so every later call dispatches to the same engine
        /// whose connection string was set there.
        /// </summary>
        private DatabaseType myDbType;
        /// <summary>
        /// Only the string property for the given engine is set, and the other five are left as the
        /// base class has them. An engine value outside the six cases sets no string but is still
        /// stored, so every public method then takes its default branch.
        /// </summary>
        public DataAdministration(string ConnectionString, DatabaseType DbType)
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
            myDbType = DbType;
        }

        #region "Current User"
        /// <summary>
        /// Return current logged in User for SQL
        /// </summary>
        private string SqlCurrentUser()
        {
            // The connection is attached only inside the try. If getting SqlCnn throws,
            // cmd.Connection is still null, which is why the catch closes it with ?. rather than a
            // plain call.
            SqlCommand cmd = new SqlCommand();
            try
            {
                // SYSTEM_USER gives the server login of the session, unlike the database user that
                // SqlUserName reads. The alias fixes the column name that the reader looks up
                // below.
                cmd.CommandText = "SELECT SYSTEM_USER AS 'Username'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = SqlCnn;
                // ExecuteReader requires an open connection, so this relies on SqlCnn returning
                // one already open. If it is closed, the call throws and the catch returns null.
                SqlDataReader sdr = cmd.ExecuteReader();
                if (sdr.HasRows)
                {
                    // Read moves onto the single row. The value is fetched by the alias, so
                    // renaming the alias in the query text means renaming it here too.
                    sdr.Read();
                    string Username = sdr["Username"].ToString();
                    // The connection is closed on the row and no-row paths alike, so every call
                    // leaves the shared SqlCnn connection closed whatever the outcome.
                    cmd.Connection.Close();
                    return Username;
                }
                else
                {
                    cmd.Connection.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                // Any failure, from the connection to the read, comes back as null. That is the
                // same value as an empty result, so callers cannot tell the two apart.
                cmd.Connection?.Close();
                return null;
            }
        }
        /// <summary>
        /// Return current logged in User for MySQL
        /// </summary>
        private string MySqlCurrentUser()
        {
            MySqlCommand cmd = new MySqlCommand();
            try
            {
                // CURRENT_USER() gives the account the server matched for this session, as
                // user@host. USER() in MySqlUserName gives the name and host the client sent
                // instead.
                cmd.CommandText = "SELECT CURRENT_USER() AS 'Username'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = MySqlCnn;
                // Same precondition as the SQL Server version: MySqlCnn must already be open, or
                // the exception ends in a null return.
                MySqlDataReader sdr = cmd.ExecuteReader();
                if (sdr.HasRows)
                {
                    sdr.Read();
                    string Username = sdr["Username"].ToString();
                    cmd.Connection.Close();
                    return Username;
                }
                else
                {
                    cmd.Connection.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                cmd.Connection?.Close();
                return null;
            }
        }
        /// <summary>
        /// Return current logged in User for Oracle
        /// </summary>
        private string OracleCurrentUser()
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                // SESSION_USER from the USERENV context is the user that logged on. Oracle needs
                // FROM dual for a SELECT with no table. The double-quoted alias keeps the
                // mixed-case name that sdr["Username"] looks up, because an unquoted alias would
                // be upper-cased.
                cmd.CommandText = "SELECT sys_context('USERENV', 'SESSION_USER') as \"Username\" FROM dual";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = OracleCnn;
                OracleDataReader sdr = cmd.ExecuteReader();
                if (sdr.HasRows)
                {
                    sdr.Read();
                    string Username = sdr["Username"].ToString();
                    cmd.Connection.Close();
                    return Username;
                }
                else
                {
                    cmd.Connection.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                cmd.Connection?.Close();
                return null;
            }
        }
        #endregion

        #region "Username"
        /// <summary>
        /// Return Username for SQL
        /// </summary>
        private string SqlUserName()
        {
            SqlCommand cmd = new SqlCommand();
            try
            {
                // USER gives the database user that the login maps to in the current database. It
                // can differ from the SYSTEM_USER login read by SqlCurrentUser, for example dbo
                // for a login that owns the database.
                cmd.CommandText = "SELECT USER AS 'Username'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = SqlCnn;
                SqlDataReader sdr = cmd.ExecuteReader();
                if (sdr.HasRows)
                {
                    sdr.Read();
                    string Username = sdr["Username"].ToString();
                    cmd.Connection.Close();
                    return Username;
                }
                else
                {
                    cmd.Connection.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                cmd.Connection?.Close();
                return null;
            }
        }
        /// <summary>
        /// Return Username for MySQL
        /// </summary>
        private string MySqlUserName()
        {
            MySqlCommand cmd = new MySqlCommand();
            try
            {
                // Returns the client-supplied user@host, which may not match the grant-table
                // account that MySqlCurrentUser returns.
                cmd.CommandText = "SELECT USER() AS 'Username'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = MySqlCnn;
                MySqlDataReader sdr = cmd.ExecuteReader();
                if (sdr.HasRows)
                {
                    sdr.Read();
                    string Username = sdr["Username"].ToString();
                    cmd.Connection.Close();
                    return Username;
                }
                else
                {
                    cmd.Connection.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                cmd.Connection?.Close();
                return null;
            }
        }
        /// <summary>
        /// Return Username for Oracle
        /// </summary>
        private string OracleUserName()
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                // Reads Oracle's USER function from dual under the same quoted alias, so the
                // lookup by "Username" keeps working.
                cmd.CommandText = "SELECT USER AS \"Username\" FROM dual";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = OracleCnn;
                OracleDataReader sdr = cmd.ExecuteReader();
                if (sdr.HasRows)
                {
                    sdr.Read();
                    string Username = sdr["Username"].ToString();
                    cmd.Connection.Close();
                    return Username;
                }
                else
                {
                    cmd.Connection.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                cmd.Connection?.Close();
                return null;
            }
        }
        #endregion

        #region "GrantPermission"
        /// <summary>
        /// Grant objectpermission for SQL
        /// </summary>
        private bool SqlGrantPermission(ObjectPermissions permission, string username, string objectname)
        {
            SqlCommand cmd = new SqlCommand();
            try
            {
                // Each enum value maps to one privilege keyword. A value with no case returns
                // false before a connection is fetched, so nothing runs.
                switch (permission)
                {
                    case ObjectPermissions.SELECT:
                        // The names are pasted into the text because GRANT takes no parameters;
                        // the only caller, GrantPermission, has already passed both through
                        // IsName. Example: SELECT, alice, dbo.Orders gives GRANT SELECT ON
                        // dbo.Orders TO alice.
                        cmd.CommandText = "GRANT SELECT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.INSERT:
                        cmd.CommandText = "GRANT INSERT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.UPDATE:
                        cmd.CommandText = "GRANT UPDATE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.DELETE:
                        cmd.CommandText = "GRANT DELETE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.EXECUTE:
                        cmd.CommandText = "GRANT EXECUTE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.DRI:
                        // Only the SQL Server grant and revoke have this case. DRI sent to MySQL
                        // or Oracle reaches their default branch and returns false.
                        cmd.CommandText = "GRANT DRI ON " + objectname + " TO " + username;
                        break;
                    default:
                        return false;
                }
                cmd.CommandType = CommandType.Text;
                cmd.Connection = SqlCnn;
                // The count returned by ExecuteNonQuery is ignored. Success means only that no
                // exception was thrown.
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                return true;
            }
            catch
            {
                cmd.Connection?.Close();
                return false;
            }
        }
        /// <summary>
        /// Revoke objectpermission for SQL
        /// </summary>
        private bool SqlRevokePermission(ObjectPermissions permission, string username, string objectname)
        {
            SqlCommand cmd = new SqlCommand();
            try
            {
                switch (permission)
                {
                    case ObjectPermissions.SELECT:
                        // SQL Server's REVOKE accepts TO as well as FROM before the principal, so
                        // this text keeps the same shape as the grant. The Oracle and MySQL
                        // revokes use FROM.
                        cmd.CommandText = "REVOKE SELECT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.INSERT:
                        cmd.CommandText = "REVOKE INSERT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.UPDATE:
                        cmd.CommandText = "REVOKE UPDATE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.DELETE:
                        cmd.CommandText = "REVOKE DELETE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.EXECUTE:
                        cmd.CommandText = "REVOKE EXECUTE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.DRI:
                        cmd.CommandText = "REVOKE DRI ON " + objectname + " TO " + username;
                        break;
                    default:
                        return false;
                }
                cmd.CommandType = CommandType.Text;
                cmd.Connection = SqlCnn;
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                return true;
            }
            catch
            {
                cmd.Connection?.Close();
                return false;
            }
        }

        /// <summary>
        /// Grant objectpermission for Oracle
        /// </summary>
        private bool OracleGrantPermission(ObjectPermissions permission, string username, string objectname)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                // This switch has no DRI case, so that value falls through to default and returns
                // false without running anything.
                switch (permission)
                {
                    case ObjectPermissions.SELECT:
                        cmd.CommandText = "GRANT SELECT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.INSERT:
                        cmd.CommandText = "GRANT INSERT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.UPDATE:
                        cmd.CommandText = "GRANT UPDATE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.DELETE:
                        cmd.CommandText = "GRANT DELETE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.EXECUTE:
                        cmd.CommandText = "GRANT EXECUTE ON " + objectname + " TO " + username;
                        break;
                    default:
                        return false;
                }
                cmd.CommandType = CommandType.Text;
                cmd.Connection = OracleCnn;
                // No transaction is opened; Oracle commits GRANT and REVOKE itself as DDL when
                // they run.
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                return true;
            }
            catch
            {
                cmd.Connection?.Close();
                return false;
            }
        }
        /// <summary>
        /// Revoke objectpermission for Oracle
        /// </summary>
        private bool OracleRevokePermission(ObjectPermissions permission, string username, string objectname)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                switch (permission)
                {
                    case ObjectPermissions.SELECT:
                        // Oracle's REVOKE requires FROM, so this text differs from the grant by
                        // that word as well as the verb.
                        cmd.CommandText = "REVOKE SELECT ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.INSERT:
                        cmd.CommandText = "REVOKE INSERT ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.UPDATE:
                        cmd.CommandText = "REVOKE UPDATE ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.DELETE:
                        cmd.CommandText = "REVOKE DELETE ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.EXECUTE:
                        cmd.CommandText = "REVOKE EXECUTE ON " + objectname + " FROM " + username;
                        break;
                    default:
                        return false;
                }
                cmd.CommandType = CommandType.Text;
                cmd.Connection = OracleCnn;
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                return true;
            }
            catch
            {
                cmd.Connection?.Close();
                return false;
            }
        }

        /// <summary>
        /// Grant objectpermission for MySQL
        /// </summary>
        private bool MySqlGrantPermission(ObjectPermissions permission, string username, string objectname)
        {
            MySqlCommand cmd = new MySqlCommand();
            try
            {
                switch (permission)
                {
                    case ObjectPermissions.SELECT:
                        // MySQL expects the object as db.table and the account as user@host.
                        // IsName admits quoted parts joined by @, such as 'app'@'%', but it
                        // rejects db.* and *.* because * is not an allowed character.
                        cmd.CommandText = "GRANT SELECT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.INSERT:
                        cmd.CommandText = "GRANT INSERT ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.UPDATE:
                        cmd.CommandText = "GRANT UPDATE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.DELETE:
                        cmd.CommandText = "GRANT DELETE ON " + objectname + " TO " + username;
                        break;
                    case ObjectPermissions.EXECUTE:
                        cmd.CommandText = "GRANT EXECUTE ON " + objectname + " TO " + username;
                        break;
                    default:
                        return false;
                }
                cmd.CommandType = CommandType.Text;
                cmd.Connection = MySqlCnn;
                // After the statement runs, the connection is closed whether the grant changed
                // anything or not, matching the other engines.
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                return true;
            }
            catch
            {
                cmd.Connection?.Close();
                return false;
            }
        }
        /// <summary>
        /// Revoke objectpermission for MySQL
        /// </summary>
        private bool MySqlRevokePermission(ObjectPermissions permission, string username, string objectname)
        {
            MySqlCommand cmd = new MySqlCommand();
            try
            {
                switch (permission)
                {
                    case ObjectPermissions.SELECT:
                        // MySQL revokes with FROM, like Oracle; only the keyword and the verb
                        // differ from the grant above.
                        cmd.CommandText = "REVOKE SELECT ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.INSERT:
                        cmd.CommandText = "REVOKE INSERT ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.UPDATE:
                        cmd.CommandText = "REVOKE UPDATE ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.DELETE:
                        cmd.CommandText = "REVOKE DELETE ON " + objectname + " FROM " + username;
                        break;
                    case ObjectPermissions.EXECUTE:
                        cmd.CommandText = "REVOKE EXECUTE ON " + objectname + " FROM " + username;
                        break;
                    default:
                        return false;
                }
                cmd.CommandType = CommandType.Text;
                cmd.Connection = MySqlCnn;
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                return true;
            }
            catch
            {
                cmd.Connection?.Close();
                return false;
            }
        }
        /// <summary>
        /// GRANT and REVOKE take no parameters for the user and object names, so they are pasted into
        /// the text only when each part, joined by '.' or '@', is a plain name or one quoted with '',
        /// "", `` or [] that holds only letters, digits, '_', '$', '#', '%', '.', '-' and spaces.
        /// </summary>
        private static bool IsName(string name)
        {
            // Part matches one name segment. That is either a plain word starting with a letter,
            // digit or underscore and going on with those or $ and #, or a quoted run of the
            // listed characters between '', "", `` or []. No quoted form may contain its own
            // closing quote or bracket, so a part cannot be ended early from inside.
            const string Part = @"(\w[\w$#]*|'[\w$#%. -]*'|""[\w$#%. -]*""|`[\w$#%. -]*`|\[[\w$#%. -]*\])";
            // The anchors force the whole string to match. Null becomes the empty string, which
            // fails because a part needs at least one character. Example: dbo.Orders passes as two
            // plain parts, and [Order Details] passes as one bracketed part. Orders;DROP fails at
            // the semicolon, and #tmp fails because a plain part cannot start with #. \w also
            // admits non-ASCII letters and digits.
            return System.Text.RegularExpressions.Regex.IsMatch(name ?? string.Empty, "^" + Part + "([.@]" + Part + ")*$");
        }
        /// <summary>
        /// Grant permission to object/table
        /// </summary>
        public bool GrantPermission(ObjectPermissions permission, string username, string objectname)
        {
            // Both names are checked before the engine switch, so a rejected name returns false
            // without touching any connection. That is the same result as an unsupported engine,
            // an unknown permission or a failed statement.
            if (!IsName(username) || !IsName(objectname))
                return false;
            // Only SQL Server, MySQL and Oracle have grant methods. For the other three engines
            // false comes back without any query.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlGrantPermission(permission, username, objectname);
                case DatabaseType.MySql:
                    return MySqlGrantPermission(permission, username, objectname);
                case DatabaseType.Oracle:
                    return OracleGrantPermission(permission, username, objectname);
                default:
                    return false;
            }
        }
        /// <summary>
        /// Revoke permission to object/table
        /// </summary>
        public bool RevokePermission(ObjectPermissions permission, string username, string objectname)
        {
            // REVOKE text is built by the same concatenation as GRANT, so the names pass the same
            // IsName check before dispatch.
            if (!IsName(username) || !IsName(objectname))
                return false;
            // The dispatch mirrors GrantPermission, so an engine gains revoke support only by
            // adding a case here as well.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlRevokePermission(permission, username, objectname);
                case DatabaseType.MySql:
                    return MySqlRevokePermission(permission, username, objectname);
                case DatabaseType.Oracle:
                    return OracleRevokePermission(permission, username, objectname);
                default:
                    return false;
            }
        }
        #endregion

        #region "GetMethods"
        /// <summary>
        /// Get Current DB logged-in User
        /// </summary>
        public string Username()
        {
            // Returns the USER or USER() result. Null means an unsupported engine, a failed query
            // or no row, and these cases are not told apart.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlUserName();
                case DatabaseType.MySql:
                    return MySqlUserName();
                case DatabaseType.Oracle:
                    return OracleUserName();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Get Current DB logged-in User
        /// </summary>
        public string CurrentUser()
        {
            // Calls the methods that ask for the server login on SQL Server, the matched account
            // on MySQL or SESSION_USER on Oracle, where Username asks for USER or USER(). Other
            // engines get null.
            switch (myDbType)
            {
                case DatabaseType.Sql:
                    return SqlCurrentUser();
                case DatabaseType.MySql:
                    return MySqlCurrentUser();
                case DatabaseType.Oracle:
                    return OracleCurrentUser();
                default:
                    return null;
            }
        }
        #endregion
    }
}
