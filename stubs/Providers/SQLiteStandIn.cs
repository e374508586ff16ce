// Stand-in, not a real provider: what the OLE DB and Oracle stand-ins share. Each holds only the
// members that DataAccessEngine calls, and hands every statement on to SQLite, in the file that the
// connection string's Data Source names.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace DataAccessEngine.StandIns
{
    public abstract class StandInConnection
    {
        public string ConnectionString { get; set; }

        internal SQLiteConnection Inner;

        // Closed with the connection, as the real providers close a connection's readers.
        internal readonly List<SQLiteDataReader> Readers = new List<SQLiteDataReader>();

        internal string Setting(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConnectionString;
            return builder.TryGetValue(key, out object value) ? value.ToString() : null;
        }

        public void Open()
        {
            Inner = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Setting("Data Source") }.ConnectionString);
            Inner.Open();
            Opened();
        }

        public void Close()
        {
            Readers.ForEach(reader => reader.Close());
            Readers.Clear();
            if (Inner != null)
                Inner.Close();
        }

        protected virtual void Opened() { }

        // The name a parameter is bound under in SQLite; null binds it by position.
        internal abstract string BindName(StandInParameter parameter);

        // Lets a stand-in that plays the server too rewrite its own dialect before SQLite sees it.
        internal virtual string Translate(string text, SQLiteCommand command) { return text; }
    }

    public abstract class StandInParameter
    {
        public string ParameterName { get; set; }
        public object Value { get; set; }

        protected StandInParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }
    }

    public abstract class StandInCommand
    {
        public CommandType CommandType { get; set; } = CommandType.Text;
        public string CommandText { get; set; }
        public StandInConnection Connection { get; set; }
        public List<StandInParameter> Parameters { get; } = new List<StandInParameter>();

        private SQLiteCommand Prepare()
        {
            // Only text commands run in this stub, unlike the real provider commands, which also
            // accept stored procedures.
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("The stand-in runs text commands only.");
            SQLiteCommand command = new SQLiteCommand(Connection.Inner);
            foreach (StandInParameter parameter in Parameters)
                command.Parameters.Add(new SQLiteParameter(Connection.BindName(parameter), parameter.Value ?? DBNull.Value));
            command.CommandText = Connection.Translate(CommandText, command);
            return command;
        }

        public int ExecuteNonQuery() { return Prepare().ExecuteNonQuery(); }

        internal SQLiteDataReader Run()
        {
            SQLiteDataReader reader = Prepare().ExecuteReader();
            Connection.Readers.Add(reader);
            return reader;
        }
    }

    public abstract class StandInDataReader
    {
        private readonly SQLiteDataReader inner;

        protected StandInDataReader(SQLiteDataReader inner) { this.inner = inner; }

        public bool HasRows { get { return inner.HasRows; } }
        public int FieldCount { get { return inner.FieldCount; } }
        public object this[string name] { get { return inner[name]; } }
        public bool Read() { return inner.Read(); }
        public string GetName(int i) { return inner.GetName(i); }
        public Type GetFieldType(int i) { return inner.GetFieldType(i); }
        public object GetValue(int i) { return inner.GetValue(i); }
    }

    public abstract class StandInDataAdapter
    {
        private readonly StandInCommand selectCommand;

        protected StandInDataAdapter(StandInCommand selectCommand) { this.selectCommand = selectCommand; }

        public int Fill(DataSet dataSet)
        {
            // Fill here needs the connection opened beforehand, because Run uses the connection's
            // SQLite link as it stands; a real DbDataAdapter opens a closed connection for the
            // fill and closes it again afterwards.
            using (SQLiteDataReader reader = selectCommand.Run())
            {
                DataTable table = new DataTable("Table");
                table.Load(reader);
                dataSet.Tables.Add(table);
                return table.Rows.Count;
            }
        }
    }
}
