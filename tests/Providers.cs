/*
 * Builds connection strings, parameter placeholders and typed parameter arrays for each
 * DatabaseType, and turns off parallel test runs for the assembly so tests that share the MySQL
 * and SQL Server databases do not overlap.
 */
using System;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using Oracle.DataAccess.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccessEngine.Tests
{
    // Connection strings and parameter arrays for each provider, as a caller of the library makes them.
    static class Providers
    {
        /// <summary>
        /// The DAE_MYSQL environment variable overrides the local default.
        /// </summary>
        public static readonly string MySql = Environment.GetEnvironmentVariable("DAE_MYSQL")
            ?? "Server=127.0.0.1;Port=3306;Database=dae_test;Uid=dae;Pwd=dae_pw;";

        /// <summary>
        /// Only builds a unique path under the temp folder; nothing here creates the file.
        /// </summary>
        public static string NewFile() => Path.Combine(Path.GetTempPath(), "dae-" + Guid.NewGuid().ToString("N") + ".db");

        /// <summary>
        /// MySql and Sql always return the same shared server, while every other type gets a new
        /// file, so those tests start from a file of their own.
        /// </summary>
        public static string ConnectionString(DatabaseType type)
        {
            switch (type)
            {
                case DatabaseType.MySql: return MySql;
                case DatabaseType.Sql: return SqlServer.ConnectionString;
                case DatabaseType.SQLite: return "Data Source=" + NewFile();
                case DatabaseType.Odbc: return "Driver=SQLite3;Database=" + NewFile();
                case DatabaseType.Oracle: return "Data Source=" + NewFile() + ";User Id=scott;Password=tiger";
                default: return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + NewFile();
            }
        }

        // The placeholder for the parameter named name in the provider's own syntax.
        public static string Mark(DatabaseType type, string name)
        {
            // OleDb and Odbc bind by position, so for them the marks must appear in the same order
            // as the values passed to Parameters.
            switch (type)
            {
                case DatabaseType.Oracle: return ":" + name;
                case DatabaseType.OleDb:
                case DatabaseType.Odbc: return "?";
                default: return "@" + name;
            }
        }

        /// <summary>
        /// Returns an array typed for the provider, boxed as object; Sql, MySql and SQLite names
        /// get the @ prefix, the others keep the bare name, and an array of another provider's type
        /// makes the library throw InvalidCastException.
        /// </summary>
        public static object Parameters(DatabaseType type, params (string Name, object Value)[] values)
        {
            switch (type)
            {
                case DatabaseType.Sql: return values.Select(v => new SqlParameter("@" + v.Name, v.Value)).ToArray();
                case DatabaseType.MySql: return values.Select(v => new MySqlParameter("@" + v.Name, v.Value)).ToArray();
                case DatabaseType.SQLite: return values.Select(v => new SQLiteParameter("@" + v.Name, v.Value)).ToArray();
                case DatabaseType.Odbc: return values.Select(v => new OdbcParameter(v.Name, v.Value)).ToArray();
                case DatabaseType.Oracle: return values.Select(v => new OracleParameter(v.Name, v.Value)).ToArray();
                default: return values.Select(v => new OleDbParameter(v.Name, v.Value)).ToArray();
            }
        }
    }
}
