/*
 * Drives the Oracle DatabaseType over a SQLite file that is new for each test instance, with As
 * changing only the user in the connection string. The first test checks that DataInformation
 * follows sequences, sessions and the engine version and answers -1 where a query cannot run. The
 * second grants and revokes an object privilege between two users.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Xunit;

namespace DataAccessEngine.Tests
{
    // The Oracle stand-in answers the server facts and permissions from its session and the SQLite file.
    public class OracleServerTests
    {
        readonly string file = Providers.NewFile();
        string As(string user) => "Data Source=" + file + ";User Id=" + user;

        [Fact]
        public void ServerFactsFollowTheSession()
        {
            DataTransaction transaction = new DataTransaction(As("scott"), DatabaseType.Oracle);
            // OracleSequenceName names the sequence whose CURRVAL LastIdentity reads.
            DataInformation information = new DataInformation(As("scott"), DatabaseType.Oracle) { OracleSequenceName = "item_seq" };
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "CREATE TABLE items (id INT, name VARCHAR(10))"));
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "CREATE SEQUENCE item_seq"));
            Assert.Equal(-1, information.LastIdentity());   // CURRVAL before any NEXTVAL fails

            for (int i = 0; i < 3; i++)
                Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO items VALUES (item_seq.NEXTVAL, :name)",
                    Providers.Parameters(DatabaseType.Oracle, ("name", "n" + i))));
            // Three NEXTVAL calls give the ids 1, 2 and 3, so CURRVAL is 3, matching the MAX(id)
            // read back below.
            Assert.Equal(3, information.LastIdentity());
            Assert.Equal(3L, new DataQuery(As("scott"), DatabaseType.Oracle).GetDataRow("SELECT MAX(id) AS id FROM items")["id"]);
            // SQL%ROWCOUNT and sql%bulk_exceptions are PL/SQL's alone: Oracle refuses both queries.
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "UPDATE items SET name = 'x' WHERE id > 1"));
            Assert.Equal(-1, information.RowCount());
            Assert.False(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO no_such_table VALUES (1)"));
            Assert.Equal(-1, information.TotalErrors());
            // One scott session is counted; after one call under the hr user the count is 2, so
            // that session is still counted once the call returns.
            Assert.Equal(1, information.ConnectionsNumber());
            new DataAdministration(As("hr"), DatabaseType.Oracle).Username();
            Assert.Equal(2, information.ConnectionsNumber());
            Assert.Equal(OracleConnection.SessionsParameter, information.MaxConnection());

            // Version must end with a space and the version of the SQLite library, read here
            // through a plain SQLite connection on the same file.
            string sqlite = new DataQuery("Data Source=" + file, DatabaseType.SQLite).GetDataRow("SELECT sqlite_version() AS v")["v"].ToString();
            Assert.EndsWith(" " + sqlite, information.Version());
            Assert.True(DateTime.Now - DateTime.Parse(information.Today()) < TimeSpan.FromMinutes(1));

            // A sequence name that carries a second statement gives -1, the same answer as a
            // sequence with no current value.
            information.OracleSequenceName = "item_seq; DROP TABLE items";
            Assert.Equal(-1, information.LastIdentity());
        }

        [Fact]
        public void PermissionsAreGrantedAndRevoked()
        {
            DataAdministration administration = new DataAdministration(As("scott"), DatabaseType.Oracle);
            DataQuery query = new DataQuery(As("scott"), DatabaseType.Oracle);
            // Both names come back upper-case although the connection string gives scott.
            Assert.Equal("SCOTT", administration.Username());
            Assert.Equal("SCOTT", administration.CurrentUser());
            Assert.True(new DataTransaction(As("scott"), DatabaseType.Oracle).ExecuteNoneQuery(CommandType.Text, "CREATE TABLE items (id INT)"));
            // The grantee and table are matched upper-case, though the grant below passes hr and
            // items.
            const string Privileges = "SELECT PRIVILEGE FROM USER_TAB_PRIVS WHERE GRANTEE = 'HR' AND TABLE_NAME = 'ITEMS'";

            Assert.True(administration.GrantPermission(ObjectPermissions.UPDATE, "hr", "items"));
            Assert.Equal("UPDATE", query.GetDataRow(Privileges)["PRIVILEGE"]);
            Assert.True(administration.RevokePermission(ObjectPermissions.UPDATE, "hr", "items"));
            Assert.Null(query.GetDataRow(Privileges));

            // Revoking a privilege already revoked, granting on a missing table and granting DRI
            // each return false.
            Assert.False(administration.RevokePermission(ObjectPermissions.UPDATE, "hr", "items"));
            Assert.False(administration.GrantPermission(ObjectPermissions.SELECT, "hr", "no_such_table"));
            Assert.False(administration.GrantPermission(ObjectPermissions.DRI, "hr", "items"));
        }
    }
}
