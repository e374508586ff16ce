// Usage: dotnet run --project example -- <DatabaseType> "<connection string>"
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using Oracle.DataAccess.Client;
using DataAccessEngine;

DatabaseType type = Enum.Parse<DatabaseType>(args[0]);
string cnn = args[1];

// Builds one provider-specific parameter in a one-element array: SQL Server, MySQL and SQLite
// names get an @ prefix, Oracle and OLE DB take the bare name, and Odbc or any other value falls
// to the last arm. The (object) cast there gives the switch a common type, as every arm yields a
// different array type.
object Parameters(string name, object value) => type switch
{
    DatabaseType.Sql => new[] { new SqlParameter("@" + name, value) },
    DatabaseType.MySql => new[] { new MySqlParameter("@" + name, value) },
    DatabaseType.SQLite => new[] { new SQLiteParameter("@" + name, value) },
    DatabaseType.Oracle => new[] { new OracleParameter(name, value) },
    DatabaseType.OleDb => new[] { new OleDbParameter(name, value) },
    _ => (object)new[] { new OdbcParameter(name, value) },
};
// Placeholder that matches Parameters: :name on Oracle, a positional ? on OLE DB and ODBC, @name
// elsewhere; Mark("id") gives "@id" on Sql and "?" on Odbc.
string Mark(string name) => type switch { DatabaseType.Oracle => ":" + name, DatabaseType.OleDb or DatabaseType.Odbc => "?", _ => "@" + name };

DataTransaction transaction = new DataTransaction(cnn, type);
// IF EXISTS lets the example run again over the same database before CREATE TABLE follows.
transaction.ExecuteNoneQuery(CommandType.Text, "DROP TABLE IF EXISTS example");
Console.WriteLine("create: " + transaction.ExecuteNoneQuery(CommandType.Text, "CREATE TABLE example (id INT, name VARCHAR(20))"));
// On Oracle the ids come from a sequence, which DataInformation.LastIdentity reads back.
if (type == DatabaseType.Oracle)
    transaction.ExecuteNoneQuery(CommandType.Text, "CREATE SEQUENCE example_seq");
// On Oracle the id literal is swapped for example_seq.NEXTVAL, so the tuple's id counts only
// elsewhere; the name always travels as a parameter.
foreach (var (id, name) in new[] { (1, "first"), (2, "second") })
    Console.WriteLine("insert: " + transaction.ExecuteNoneQuery(CommandType.Text,
        "INSERT INTO example VALUES (" + (type == DatabaseType.Oracle ? "example_seq.NEXTVAL" : id) + ", " + Mark("name") + ")", Parameters("name", name)));

DataQuery query = new DataQuery(cnn, type);
foreach (DataRow row in query.GetDataTable("SELECT id, name FROM example ORDER BY id").Rows)
    Console.WriteLine("row: " + row["id"] + " " + row["name"]);
// Should GetDataRow give null, the ?. makes the line print an empty value instead of throwing.
Console.WriteLine("row 2: " + query.GetDataRow("SELECT name FROM example WHERE id = " + Mark("id"), Parameters("id", 2))?["name"]);

DataInformation information = new DataInformation(cnn, type) { OracleSequenceName = "example_seq" };
Console.WriteLine("connections: " + information.ConnectionsNumber() + ", max: " + information.MaxConnection()
    + ", row count: " + information.RowCount() + ", errors: " + information.TotalErrors() + ", last identity: " + information.LastIdentity());
Console.WriteLine("version: " + information.Version() + ", today: " + information.Today());
DataAdministration administration = new DataAdministration(cnn, type);
Console.WriteLine("user: " + administration.Username() + ", current user: " + administration.CurrentUser());

DataSecurity security = new DataSecurity();
byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 }, iv = { 8, 7, 6, 5, 4, 3, 2, 1 };
string cipher = security.Encrypt("secret", key, iv);
Console.WriteLine("md5: " + security.GetMD5("secret") + ", decrypted: " + security.Decrypt(cipher, key, iv));
