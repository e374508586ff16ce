/*
 * Each test opens SqlClient connections to the server started by SqlServer and checks
 * DataInformation and DataAdministration against the rows, counts and permissions the same
 * connection string produces. Counts of errors and connections are taken before and after, so
 * statements run by other tests do not change the result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Xunit;

namespace DataAccessEngine.Tests
{
    // Through SqlClient and the SQL Server stand-in, the server facts follow the connection's own statements.
    public class SqlServerTests
    {
        readonly string cnn = SqlServer.ConnectionString;

        [Fact]
        public void ServerFactsFollowTheConnection()
        {
            DataTransaction transaction = new DataTransaction(cnn, DatabaseType.Sql);
            DataInformation information = new DataInformation(cnn, DatabaseType.Sql);
            transaction.ExecuteNoneQuery(CommandType.Text, "DROP TABLE IF EXISTS facts");
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "CREATE TABLE facts (id INTEGER PRIMARY KEY, name NVARCHAR(10), seen DATETIME, score FLOAT, ok BIT, big BIGINT)"));
            // Binds one value of each listed type to check how each is stored and read back.
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO facts (id, name, seen, score, ok, big) VALUES (@id, @name, @seen, @score, @ok, @big)",
                Providers.Parameters(DatabaseType.Sql, ("id", 41), ("name", "bound"), ("seen", new DateTime(2020, 5, 6, 7, 8, 9)), ("score", 2.5), ("ok", true), ("big", 1L << 40))));
            // The explicit id 41 is what LastIdentity reports.
            Assert.Equal(41, information.LastIdentity());
            DataRow row = new DataQuery(cnn, DatabaseType.Sql).GetDataRow("SELECT * FROM facts");
            // The row reads back with 41 and 1 << 40 as long, the DateTime as text, true as 1L and
            // 2.5 as double.
            Assert.Equal(new object[] { 41L, "bound", "2020-05-06 07:08:09", 2.5, 1L, 1L << 40 }, row.ItemArray);

            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO facts (name) VALUES ('a'), ('b'), ('c')"));
            // The three rows above took ids past 41, so the update touches exactly 3 rows, the
            // count RowCount reports.
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "UPDATE facts SET score = 1 WHERE id > 41"));
            Assert.Equal(3, information.RowCount());

            int errors = information.TotalErrors();
            Assert.False(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO no_such_table VALUES (1)"));
            // A missing stored procedure counts as an error just as the missing table does, giving
            // two more.
            Assert.False(transaction.ExecuteNoneQuery(CommandType.StoredProcedure, "no_such_procedure"));
            Assert.Equal(errors + 2, information.TotalErrors());

            int connections = information.ConnectionsNumber();
            // The Application Name makes a different connection string, so SqlClient opens a new
            // pooled connection and the count grows by one.
            new DataAdministration(cnn + ";Application Name=second", DatabaseType.Sql).Username();
            Assert.Equal(connections + 1, information.ConnectionsNumber());
            // Once the pools close theirs, the one connection in use is the one that asks.
            SqlConnection.ClearAllPools();
            // Polls for up to 5000 ms, since the server may see the closed connections only after
            // ClearAllPools returns.
            Assert.True(SpinWait.SpinUntil(() => information.ConnectionsNumber() == 1, 5000));
            // This is the limit SqlServer passed when it started the server.
            Assert.Equal(SqlServer.MaxConnections, information.MaxConnection());

            string sqlite = new DataQuery("Data Source=" + Providers.NewFile(), DatabaseType.SQLite).GetDataRow("SELECT sqlite_version() AS v")["v"].ToString();
            Assert.EndsWith(" " + sqlite, information.Version());
            Assert.True(DateTime.Now - DateTime.Parse(information.Today()) < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void LastIdentityIsMissingBeforeAnyInsert()
        {
            // A distinct Application Name gives a connection that has run no insert, so
            // LastIdentity answers -1.
            Assert.Equal(-1, new DataInformation(cnn + ";Application Name=fresh", DatabaseType.Sql).LastIdentity());
        }

        [Fact]
        public void PermissionsAreGrantedAndRevoked()
        {
            DataAdministration administration = new DataAdministration(cnn, DatabaseType.Sql);
            DataQuery query = new DataQuery(cnn, DatabaseType.Sql);
            Assert.Equal("tester", administration.Username());
            Assert.Equal("tester", administration.CurrentUser());
            new DataTransaction(cnn, DatabaseType.Sql).ExecuteNoneQuery(CommandType.Text, "CREATE TABLE IF NOT EXISTS granted (id INT)");
            const string Permissions = "SELECT permission_name FROM database_permissions WHERE grantee = 'reader' AND object_name = 'granted'";

            // DRI can be granted here, while ALTER below returns false, as does a missing table.
            Assert.True(administration.GrantPermission(ObjectPermissions.DRI, "reader", "granted"));
            Assert.Equal("DRI", query.GetDataRow(Permissions)["permission_name"]);
            Assert.True(administration.RevokePermission(ObjectPermissions.DRI, "reader", "granted"));
            Assert.Null(query.GetDataRow(Permissions));

            Assert.False(administration.GrantPermission(ObjectPermissions.SELECT, "reader", "no_such_table"));
            Assert.False(administration.GrantPermission(ObjectPermissions.ALTER, "reader", "granted"));
        }
    }
}
