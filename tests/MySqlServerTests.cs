/*
 * Runs against the MySQL server named by Providers.MySql and checks that DataInformation reports
 * the facts of the session the statements ran on, then that DataAdministration grants and revokes
 * a table privilege for a second login. The three fields share one connection string, so writes
 * through transaction and reads through information and query reach the same database.
 */
using System;
using System.Data;
using Xunit;

namespace DataAccessEngine.Tests
{
    public class MySqlServerTests
    {
        readonly DataTransaction transaction = new DataTransaction(Providers.MySql, DatabaseType.MySql);
        readonly DataQuery query = new DataQuery(Providers.MySql, DatabaseType.MySql);
        readonly DataInformation information = new DataInformation(Providers.MySql, DatabaseType.MySql);

        [Fact]
        public void ServerFactsFollowTheSession()
        {
            // The result is not asserted; the drop only clears a facts table left by an earlier
            // run, so the ids start again at 1.
            transaction.ExecuteNoneQuery(CommandType.Text, "DROP TABLE IF EXISTS facts");
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "CREATE TABLE facts (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(10))"));
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO facts (name) VALUES ('a'), ('b'), ('c')"));
            // The pool hands the session back with COM_INIT_DB, which MariaDB counts as the last statement.
            Assert.Equal(0, information.RowCount());
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO facts (name) VALUES ('d')"));
            // The first insert gave ids 1 to 3 to a, b and c, so the single row d takes 4.
            Assert.Equal(4, information.LastIdentity());
            // The statement succeeds, and the expected 2 is one warning for each CAST of a
            // non-numeric string.
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "DO CAST('x' AS SIGNED), CAST('y' AS SIGNED)"));
            Assert.Equal(2, information.TotalErrors());

            // Reads the reference values straight from the server in one row, so each later
            // assertion compares a DataInformation call with the live value.
            DataRow server = query.GetDataRow("SELECT @@max_connections AS max, VERSION() AS version, COUNT(*) AS sessions FROM information_schema.PROCESSLIST");
            Assert.Equal(Convert.ToInt32(server["max"]), information.MaxConnection());
            Assert.Equal(server["version"], information.Version());
            Assert.Equal(Convert.ToInt32(server["sessions"]), information.ConnectionsNumber());
            Assert.True(DateTime.Now - DateTime.Parse(information.Today()) < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void PermissionsAreGrantedAndRevokedForASecondLogin()
        {
            DataAdministration administration = new DataAdministration(Providers.MySql, DatabaseType.MySql);
            Assert.Equal("dae@localhost", administration.Username());
            Assert.Equal("dae@localhost", administration.CurrentUser());

            transaction.ExecuteNoneQuery(CommandType.Text, "DROP USER IF EXISTS 'reader'@'localhost'");
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "CREATE USER 'reader'@'localhost'"));
            transaction.ExecuteNoneQuery(CommandType.Text, "CREATE TABLE IF NOT EXISTS granted (id INT)");
            // TABLE_PRIVILEGES stores the grantee with its quotes, so the literal keeps them
            // inside double quotes; COUNT(*) comes back as a long, hence 1L and 0L below.
            const string Privileges = "SELECT COUNT(*) AS n FROM information_schema.TABLE_PRIVILEGES WHERE GRANTEE = \"'reader'@'localhost'\" AND TABLE_NAME = 'granted' AND PRIVILEGE_TYPE = 'INSERT'";

            Assert.True(administration.GrantPermission(ObjectPermissions.INSERT, "'reader'@'localhost'", "dae_test.granted"));
            Assert.Equal(1L, query.GetDataRow(Privileges)["n"]);
            Assert.True(administration.RevokePermission(ObjectPermissions.INSERT, "'reader'@'localhost'", "dae_test.granted"));
            Assert.Equal(0L, query.GetDataRow(Privileges)["n"]);

            // A DRI permission and a grantee that does not exist both come back false rather than
            // throwing.
            Assert.False(administration.GrantPermission(ObjectPermissions.DRI, "'reader'@'localhost'", "dae_test.granted"));
            Assert.False(administration.GrantPermission(ObjectPermissions.SELECT, "'nobody'@'nowhere'", "dae_test.granted"));
        }
    }
}
