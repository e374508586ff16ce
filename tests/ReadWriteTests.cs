/*
 * Runs the same read and write calls for every DatabaseType listed in Types, each on a table named
 * for the type so runs do not collide. Written creates the table and two rows, one literal and one
 * bound, and the tests then read them back through each DataQuery call, delete them, and check the
 * answers given when a statement, a parameter array or the connection itself fails.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace DataAccessEngine.Tests
{
    public class ReadWriteTests
    {
        public static readonly TheoryData<DatabaseType> Types = new TheoryData<DatabaseType>
        {
            DatabaseType.SQLite, DatabaseType.MySql, DatabaseType.Odbc, DatabaseType.Oracle, DatabaseType.OleDb, DatabaseType.Sql
        };

        // A table of the test's own, written through DataTransaction with and without parameters.
        static (DataQuery Query, string Table, DataTransaction Transaction) Written(DatabaseType type, string prefix)
        {
            // For example prefix items and DatabaseType.SQLite give the table items_sqlite.
            string cnn = Providers.ConnectionString(type), table = prefix + "_" + type.ToString().ToLower();
            DataTransaction transaction = new DataTransaction(cnn, type);
            // The drop result is not checked; it only clears a table left on the shared servers.
            transaction.ExecuteNoneQuery(CommandType.Text, "DROP TABLE IF EXISTS " + table);
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "CREATE TABLE " + table + " (id INT, name VARCHAR(40))"));
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO " + table + " VALUES (1, 'plain')"));
            // Under Odbc this reads INSERT INTO ... VALUES (?, ?), so id and name must stay in
            // this order.
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text,
                "INSERT INTO " + table + " VALUES (" + Providers.Mark(type, "id") + ", " + Providers.Mark(type, "name") + ")",
                Providers.Parameters(type, ("id", 2), ("name", "bound"))));
            // The transaction is returned too, so callers write on the same connection string the
            // query reads.
            return (new DataQuery(cnn, type), table, transaction);
        }

        [Theory]
        [MemberData(nameof(Types))]
        public void RowsWrittenAreReadBackByEveryCall(DatabaseType type)
        {
            var (query, table, transaction) = Written(type, "items");

            // Ordering by id puts the literal row first and the bound row second.
            DataSet set = query.GetDataSet("SELECT id, name FROM " + table + " ORDER BY id");
            Assert.Equal(new object[] { "plain", "bound" }, new object[] { set.Tables[0].Rows[0]["name"], set.Tables[0].Rows[1]["name"] });

            DataTable data = query.GetDataTable("SELECT name FROM " + table + " ORDER BY id DESC");
            Assert.Equal(2, data.Rows.Count);
            Assert.Equal("bound", data.Rows[0]["name"]);

            Assert.Equal("plain", query.GetDataRow("SELECT name FROM " + table + " WHERE id = 1")["name"]);
            DataRow row = query.GetDataRow("SELECT name FROM " + table + " WHERE id = " + Providers.Mark(type, "id"),
                Providers.Parameters(type, ("id", 2)));
            Assert.Equal("bound", row["name"]);
            // No matching row gives null, not an exception.
            Assert.Null(query.GetDataRow("SELECT name FROM " + table + " WHERE id = 3"));
            // A row read leaves the table free for the next write.
            Assert.True(transaction.ExecuteNoneQuery(CommandType.Text, "DELETE FROM " + table));
            Assert.Empty(query.GetDataTable("SELECT name FROM " + table).Rows);
        }

        [Theory]
        [MemberData(nameof(Types))]
        public void FailuresGiveTheAnswersTheCodeDefines(DatabaseType type)
        {
            var (query, table, transaction) = Written(type, "broken");

            Assert.False(transaction.ExecuteNoneQuery(CommandType.Text, "INSERT INTO no_such_table VALUES (1)"));
            // Passing null as the parameters returns false, and the row count of 2 below shows
            // nothing was deleted.
            Assert.False(transaction.ExecuteNoneQuery(CommandType.Text, "DELETE FROM " + table, null));
            Assert.Null(query.GetDataSet("SELECT nothing FROM no_such_table"));
            // Unlike GetDataSet and GetDataRow, GetDataTable answers a failed query with an empty
            // table without columns rather than null.
            Assert.Empty(query.GetDataTable("SELECT nothing FROM no_such_table").Columns);
            Assert.Null(query.GetDataRow("SELECT nothing FROM no_such_table"));
            Assert.Equal(2, query.GetDataTable("SELECT * FROM " + table).Rows.Count);

            // Picks a parameter array of some other provider: MySql's for SQLite, SQLite's for
            // every other type.
            object wrongType = type == DatabaseType.SQLite ? Providers.Parameters(DatabaseType.MySql, ("id", 1)) : Providers.Parameters(DatabaseType.SQLite, ("id", 1));
            // A parameter array of the wrong type is not turned into a failure answer; the
            // InvalidCastException reaches the caller.
            Assert.Throws<InvalidCastException>(() => query.GetDataRow("SELECT 1", wrongType));
            Assert.Throws<InvalidCastException>(() => transaction.ExecuteNoneQuery(CommandType.Text, "SELECT 1", wrongType));
        }

        [Fact]
        public void AConnectionThatCannotOpenGivesTheFailureAnswers()
        {
            // The fresh path is used as a folder that does not exist, so no connection to the file
            // inside it can open.
            string file = "Data Source=" + Path.Combine(Providers.NewFile(), "no_such.db");
            DataQuery query = new DataQuery(file, DatabaseType.SQLite);
            Assert.Null(query.GetDataSet("SELECT 1"));
            Assert.Empty(query.GetDataTable("SELECT 1").Columns);
            Assert.Null(query.GetDataRow("SELECT 1"));
            Assert.False(new DataTransaction(file, DatabaseType.SQLite).ExecuteNoneQuery(CommandType.Text, "SELECT 1"));
            // The Oracle type on the same unopenable file gives -1 and null.
            Assert.Equal(-1, new DataInformation(file + ";User Id=scott", DatabaseType.Oracle).ConnectionsNumber());
            Assert.Null(new DataAdministration(file + ";User Id=scott", DatabaseType.Oracle).Username());
        }
    }
}
