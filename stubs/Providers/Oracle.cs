// Stand-in, not Oracle's ODP.NET: no package serves Oracle.DataAccess.Client and no Oracle server can
// be had. The types DataAccessEngine calls, handing on to SQLite in the file named by the connection
// string's Data Source; `:name` parameters are bound by name.
using System.Data.SQLite;
using DataAccessEngine.StandIns;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection : StandInConnection
    {
        internal override string BindName(StandInParameter parameter) { return ":" + parameter.ParameterName.TrimStart(':'); }
    }

    public class OracleParameter : StandInParameter
    {
        public OracleParameter(string parameterName, object value) : base(parameterName, value) { }
    }

    public class OracleCommand : StandInCommand
    {
        public OracleDataReader ExecuteReader() { return new OracleDataReader(Run()); }
    }

    public class OracleDataReader : StandInDataReader
    {
        internal OracleDataReader(SQLiteDataReader inner) : base(inner) { }
    }

    public class OracleDataAdapter : StandInDataAdapter
    {
        public OracleDataAdapter(OracleCommand selectCommand) : base(selectCommand) { }
    }
}
