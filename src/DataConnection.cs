/*
 * Holds one connection string per database provider (SQL Server, OLE DB, MySQL, SQLite, ODBC,
 * Oracle) and hands out opened connections built from them. Each string is set through its own
 * property. The matching connection property then reads that string, creates a fresh connection
 * object and opens it before returning it. Nothing is cached or shared, so every read of a
 * connection property yields a new open connection that the caller owns and should close or
 * dispose.
 */
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using System.Data.SQLite;
using System.Data.Odbc;
using Oracle.DataAccess.Client;

namespace DataAccessEngine
{
    public class DataConnection
    {
        /// <summary>
        /// The string is only stored here and is read each time SqlCnn is accessed, so changing it
        /// affects only connections opened afterwards.
        /// </summary>
        public string SqlConnctionString
        {
            get { return _sqlcnnstr; }
            set { _sqlcnnstr = value; }
        }
        private string _sqlcnnstr;

        public string MySqlConnctionString
        {
            get { return _mysqlcnnstr; }
            set { _mysqlcnnstr = value; }
        }
        private string _mysqlcnnstr;

        public string OracleConnctionString
        {
            get { return _oraclecnnstr; }
            set { _oraclecnnstr = value; }
        }
        private string _oraclecnnstr;

        public string OdbcConnctionString
        {
            get { return _odbccnnstr; }
            set { _odbccnnstr = value; }
        }
        private string _odbccnnstr;

        public string OleDbConnctionString
        {
            get { return _oledbcnnstr; }
            set { _oledbcnnstr = value; }
        }
        private string _oledbcnnstr;

        public string SQLiteConnctionString
        {
            get { return _sqlitecnnstr; }
            set { _sqlitecnnstr = value; }
        }

        private string _sqlitecnnstr;

        /// <summary>
        /// Each read builds and opens a new SqlConnection, so reading the property twice opens two
        /// connections. The string must be set before the first read, because Open runs inside the
        /// getter and any error it raises surfaces to whoever reads the property.
        /// </summary>
        public SqlConnection SqlCnn
        {
            get
            {
                SqlConnection tmpcnn = new SqlConnection();
                tmpcnn.ConnectionString = _sqlcnnstr;
                tmpcnn.Open();
                return tmpcnn;
            }
        }

        public OleDbConnection OleDbCnn
        {
            get
            {
                OleDbConnection tmpcnn = new OleDbConnection();
                tmpcnn.ConnectionString = _oledbcnnstr;
                tmpcnn.Open();
                return tmpcnn;
            }
        }

        public MySqlConnection MySqlCnn
        {
            get
            {
                MySqlConnection tmpcnn = new MySqlConnection();
                tmpcnn.ConnectionString = _mysqlcnnstr;
                tmpcnn.Open();
                return tmpcnn;
            }
        }

        public SQLiteConnection SQLiteCnn
        {
            get
            {
                SQLiteConnection tmpcnn = new SQLiteConnection();
                tmpcnn.ConnectionString = _sqlitecnnstr;
                tmpcnn.Open();
                return tmpcnn;
            }
        }

        public OdbcConnection OdbcCnn
        {
            get
            {
                OdbcConnection tmpcnn = new OdbcConnection();
                tmpcnn.ConnectionString = _odbccnnstr;
                tmpcnn.Open();
                return tmpcnn;
            }
        }

        public OracleConnection OracleCnn
        {
            get
            {
                OracleConnection tmpcnn = new OracleConnection();
                tmpcnn.ConnectionString = _oraclecnnstr;
                tmpcnn.Open();
                return tmpcnn;
            }
        }
    }
}
