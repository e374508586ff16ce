// Stand-in, not the real System.Data.OleDb (that package throws PlatformNotSupportedException off
// Windows): the types DataAccessEngine calls, handing on to SQLite in the file named by the
// connection string's Data Source. The Provider keyword is accepted and left aside; `?` parameters
// are bound by position, as OLE DB binds them.
using System.Data.SQLite;
using DataAccessEngine.StandIns;

namespace System.Data.OleDb
{
    public class OleDbConnection : StandInConnection
    {
        internal override string BindName(StandInParameter parameter) { return null; }
    }

    public class OleDbParameter : StandInParameter
    {
        public OleDbParameter(string parameterName, object value) : base(parameterName, value) { }
    }

    public class OleDbCommand : StandInCommand
    {
        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(Run()); }
    }

    public class OleDbDataReader : StandInDataReader
    {
        internal OleDbDataReader(SQLiteDataReader inner) : base(inner) { }
    }

    public class OleDbDataAdapter : StandInDataAdapter
    {
        public OleDbDataAdapter(OleDbCommand selectCommand) : base(selectCommand) { }
    }
}
