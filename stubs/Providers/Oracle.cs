// Stand-in, not Oracle's ODP.NET: no package serves Oracle.DataAccess.Client and no Oracle server can
// be had. The types DataAccessEngine calls, handing on to SQLite in the file named by the connection
// string's Data Source; `:name` parameters are bound by name. It plays the server too: it answers
// the Oracle SQL that the library sends (USER, sys_context, GRANT/REVOKE kept in USER_TAB_PRIVS,
// v$session, v$parameter, V$VERSION, SYSDATE, sequences with NEXTVAL and CURRVAL) from its own
// state and the SQLite file, and refuses what Oracle refuses: a quoted string as a column alias, a
// closing semicolon, and what SQLite lacks, such as NOW() or the PL/SQL-only SQL%ROWCOUNT. As
// ODP.NET pools connections, every connection with one connection string carries on one session.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using DataAccessEngine.StandIns;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection : StandInConnection
    {
        // The stand-in's parameters, as v$parameter shows them.
        public const int SessionsParameter = 100;

        private sealed class Session
        {
            public int Id;
            public string DataSource, User;
            public Dictionary<string, long> CurrentValues = new Dictionary<string, long>();
        }

        private static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private Session session;

        /// <summary>
        /// Parameters are bound by name here, matching the :name marks in the SQL, while ODP.NET's
        /// OracleCommand binds by position unless BindByName is set to true.
        /// </summary>
        internal override string BindName(StandInParameter parameter) { return ":" + parameter.ParameterName.TrimStart(':'); }

        protected override void Opened()
        {
            lock (sessions)
            {
                // One session per connection string, kept in this static table and shared by every
                // connection that uses that string, where ODP.NET gives each pooled connection
                // open at the same time its own session; so the ORA-00018 limit counts distinct
                // connection strings per Data Source, not open connections.
                if (!sessions.TryGetValue(ConnectionString, out session))
                {
                    string dataSource = Setting("Data Source");
                    if (sessions.Values.Count(s => s.DataSource == dataSource) >= SessionsParameter)
                        throw new InvalidOperationException("ORA-00018: maximum number of sessions exceeded");
                    session = new Session { Id = sessions.Count + 1, DataSource = dataSource, User = (Setting("User Id") ?? "").ToUpperInvariant() };
                    sessions[ConnectionString] = session;
                }
            }
            Run(@"CREATE TABLE IF NOT EXISTS USER_TAB_PRIVS (GRANTEE TEXT, TABLE_NAME TEXT, PRIVILEGE TEXT, UNIQUE (GRANTEE, TABLE_NAME, PRIVILEGE));
                CREATE TABLE IF NOT EXISTS USER_SEQUENCES (SEQUENCE_NAME TEXT PRIMARY KEY, LAST_NUMBER INTEGER);
                CREATE TEMP VIEW DUAL AS SELECT 'X' AS DUMMY;
                CREATE TEMP VIEW ""V$VERSION"" AS SELECT 'Oracle stand-in over SQLite ' || sqlite_version() AS BANNER;
                CREATE TEMP TABLE ""V$SESSION"" (SID INTEGER, USERNAME TEXT);
                CREATE TEMP TABLE ""V$PARAMETER"" (NAME TEXT, VALUE TEXT);
                INSERT INTO ""V$PARAMETER"" VALUES ('sessions', @sessions)", "@sessions", SessionsParameter);
        }

        private object Run(string sql, params object[] namesAndValues)
        {
            SQLiteCommand command = new SQLiteCommand(sql, Inner);
            for (int i = 0; i < namesAndValues.Length; i += 2)
                command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
            return command.ExecuteScalar();
        }

        internal override string Translate(string text, SQLiteCommand command)
        {
            if (Regex.IsMatch(text, @"\bAS\s+'", RegexOptions.IgnoreCase))
                throw new InvalidOperationException("ORA-00923: FROM keyword not found where expected");
            if (Regex.IsMatch(text, @";\s*$"))
                throw new InvalidOperationException("ORA-00911: invalid character");
            Match grant = Regex.Match(text, @"^\s*(?:(GRANT)|REVOKE)\s+(\w+)\s+ON\s+(?:\w+\.)?(\w+)\s+(?(1)TO|FROM)\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (grant.Success)
            {
                object[] privilege = { "@ora_grantee", grant.Groups[4].Value.ToUpperInvariant(), "@ora_table", grant.Groups[3].Value.ToUpperInvariant(),
                    "@ora_privilege", grant.Groups[2].Value.ToUpperInvariant() };
                for (int i = 0; i < privilege.Length; i += 2)
                    command.Parameters.AddWithValue((string)privilege[i], privilege[i + 1]);
                if (Convert.ToInt32(Run("SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table', 'view') AND upper(name) = @ora_table", privilege)) == 0)
                    throw new InvalidOperationException("ORA-00942: table or view does not exist");
                if (grant.Groups[1].Success)
                    return "INSERT OR IGNORE INTO USER_TAB_PRIVS VALUES (@ora_grantee, @ora_table, @ora_privilege)";
                const string Granted = " FROM USER_TAB_PRIVS WHERE GRANTEE = @ora_grantee AND TABLE_NAME = @ora_table AND PRIVILEGE = @ora_privilege";
                if (Convert.ToInt32(Run("SELECT COUNT(*)" + Granted, privilege)) == 0)
                    throw new InvalidOperationException("ORA-01927: cannot REVOKE privileges you did not grant");
                return "DELETE" + Granted;
            }
            Match sequence = Regex.Match(text, @"^\s*CREATE\s+SEQUENCE\s+(?:\w+\.)?(\w+)\s*$", RegexOptions.IgnoreCase);
            if (sequence.Success)
            {
                command.Parameters.AddWithValue("@ora_sequence", sequence.Groups[1].Value.ToUpperInvariant());
                return "INSERT INTO USER_SEQUENCES VALUES (@ora_sequence, 0)";
            }
            if (Regex.IsMatch(text, @"\bv\$session\b", RegexOptions.IgnoreCase))
            {
                Run(@"DELETE FROM ""V$SESSION""");
                lock (sessions)
                    foreach (Session open in sessions.Values.Where(s => s.DataSource == session.DataSource))
                        Run(@"INSERT INTO ""V$SESSION"" VALUES (@sid, @user)", "@sid", open.Id, "@user", open.User);
            }
            // NEXTVAL draws once per statement however often it is named; CURRVAL is the session's last draw.
            Dictionary<string, long> drawn = new Dictionary<string, long>();
            text = Regex.Replace(text, @"\b(?:\w+\.)?(\w+)\.(NEXTVAL|CURRVAL)\b", m =>
            {
                string name = m.Groups[1].Value.ToUpperInvariant(), key = "@ora_" + name + "_" + m.Groups[2].Value.ToUpperInvariant();
                long value;
                if (key.EndsWith("CURRVAL"))
                {
                    if (!session.CurrentValues.TryGetValue(name, out value))
                        throw new InvalidOperationException("ORA-08002: sequence " + name + ".CURRVAL is not yet defined in this session");
                }
                else if (!drawn.TryGetValue(name, out value))
                {
                    object last = Run("UPDATE USER_SEQUENCES SET LAST_NUMBER = LAST_NUMBER + 1 WHERE SEQUENCE_NAME = @n; SELECT LAST_NUMBER FROM USER_SEQUENCES WHERE SEQUENCE_NAME = @n", "@n", name);
                    if (last == null)
                        throw new InvalidOperationException("ORA-02289: sequence does not exist");
                    drawn[name] = session.CurrentValues[name] = value = Convert.ToInt64(last);
                }
                command.Parameters.AddWithValue(key, value);
                return key;
            }, RegexOptions.IgnoreCase);
            command.Parameters.AddWithValue("@ora_user", session.User);
            text = Regex.Replace(text, @"\bsys_context\s*\(\s*'USERENV'\s*,\s*'SESSION_USER'\s*\)|\bUSER\b", "@ora_user", RegexOptions.IgnoreCase);
            // SYSDATE turns into SQLite's local time as text, where Oracle gives a DATE value.
            return Regex.Replace(text, @"\bSYSDATE\b", "datetime('now', 'localtime')", RegexOptions.IgnoreCase);
        }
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
