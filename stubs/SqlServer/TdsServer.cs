// Stand-in, not SQL Server: no SQL Server can be had here. A small TDS 7.4 server on a loopback port,
// without encryption, for System.Data.SqlClient. Each statement is handed on to SQLite, in the file
// given as a setting; the server facts and permissions that DataAccessEngine asks of SQL Server
// (SYSTEM_USER, USER, sys.dm_exec_connections, @@MAX_CONNECTIONS, @@ROWCOUNT, @@VERSION,
// @@TOTAL_ERRORS, GETDATE(), @@IDENTITY, GRANT and REVOKE kept in the table database_permissions)
// come from its own state and the SQLite file. What SQLite lacks, such as ROW_COUNT(), is refused.
// Start: dotnet run --project stubs/SqlServer -- [port, 14330] [SQLite file, sqlserver.db] [max connections, 100]
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DataAccessEngine.SqlServerStandIn
{
    public sealed class TdsServer
    {
        private const byte Tabular = 0x04;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly string databaseFile;
        private readonly int maxConnections;
        private TcpListener listener;
        private int totalErrors, openConnections;

        public TdsServer(string databaseFile, int maxConnections)
        {
            this.databaseFile = databaseFile;
            this.maxConnections = maxConnections;
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        // Port 0 takes a free one.
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => new Connection(this, client).Serve());
                }
            });
        }

        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(args.Length > 1 ? args[1] : "sqlserver.db", args.Length > 2 ? int.Parse(args[2]) : 100);
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 14330);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + server.Port + " over " + Path.GetFullPath(server.databaseFile));
            Thread.Sleep(Timeout.Infinite);
        }

        private sealed class Connection
        {
            private readonly TdsServer server;
            private readonly TcpClient client;
            private readonly NetworkStream stream;
            private SQLiteConnection db;
            private string login;
            private int packetSize = 4096, rowCount = -1;
            private object identity = DBNull.Value;

            public Connection(TdsServer server, TcpClient client)
            {
                this.server = server;
                this.client = client;
                stream = client.GetStream();
            }

            public void Serve()
            {
                bool counted = false;
                try
                {
                    if (Receive(out _) == null)
                        return;
                    Send(Prelogin());
                    byte[] login7 = Receive(out _);
                    if (login7 == null)
                        return;
                    packetSize = Math.Max(512, BitConverter.ToInt32(login7, 8));
                    // Only the user name is read from the LOGIN7 message; no password is looked
                    // at, so every login is accepted, where SQL Server authenticates it.
                    login = Utf16(login7, BitConverter.ToUInt16(login7, 40), BitConverter.ToUInt16(login7, 42) * 2);
                    lock (server)
                    {
                        counted = server.openConnections < server.maxConnections;
                        if (counted)
                            server.openConnections++;
                    }
                    TokenWriter reply = new TokenWriter();
                    if (!counted)
                    {
                        reply.Error(17809, "Could not connect because the maximum number of '" + server.maxConnections + "' user connections has already been reached.");
                        reply.Done(0xFD, DoneError, 0);
                        Send(reply.ToArray());
                        return;
                    }
                    db = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = server.databaseFile }.ConnectionString);
                    db.Open();
                    new SQLiteCommand("CREATE TABLE IF NOT EXISTS database_permissions (grantee TEXT, object_name TEXT, permission_name TEXT, UNIQUE (grantee, object_name, permission_name))", db).ExecuteNonQuery();
                    reply.EnvChange(1, Encoding.Unicode.GetBytes(Path.GetFileNameWithoutExtension(server.databaseFile)), true);
                    reply.EnvChange(7, Collation, false);
                    reply.EnvChange(4, Encoding.Unicode.GetBytes(packetSize.ToString()), true);
                    reply.LoginAck();
                    reply.Done(0xFD, 0, 0);
                    Send(reply.ToArray());

                    byte type;
                    for (byte[] request = Receive(out type); request != null; request = Receive(out type))
                    {
                        reply = new TokenWriter();
                        if (type == 0x01)
                        {
                            int headers = BitConverter.ToInt32(request, 0);
                            Execute(Encoding.Unicode.GetString(request, headers, request.Length - headers), new List<KeyValuePair<string, object>>(), reply, 0xFD);
                        }
                        else if (type == 0x03)
                            Call(request, reply);
                        else
                            reply.Done(0xFD, (ushort)(type == 0x06 ? DoneAttention : 0), 0);
                        Send(reply.ToArray());
                    }
                }
                catch (IOException) { }
                catch (SocketException) { }
                finally
                {
                    if (counted)
                        lock (server)
                            server.openConnections--;
                    if (db != null)
                        db.Close();
                    client.Close();
                }
            }

            // One whole message: the payloads of its packets up to the one marked end of message.
            private byte[] Receive(out byte type)
            {
                MemoryStream message = new MemoryStream();
                byte[] header = new byte[8];
                type = 0;
                do
                {
                    if (!Fill(header))
                        return null;
                    type = header[0];
                    byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
                    if (!Fill(payload))
                        return null;
                    message.Write(payload, 0, payload.Length);
                } while ((header[1] & 0x01) == 0);
                return message.ToArray();
            }

            private bool Fill(byte[] buffer)
            {
                for (int read = 0, n; read < buffer.Length; read += n)
                    if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                        return false;
                return true;
            }

            private void Send(byte[] message)
            {
                int chunk = packetSize - 8;
                byte id = 1;
                for (int offset = 0; offset == 0 || offset < message.Length; offset += chunk)
                {
                    int length = Math.Min(chunk, message.Length - offset);
                    bool last = offset + length >= message.Length;
                    byte[] packet = new byte[length + 8];
                    packet[0] = Tabular;
                    packet[1] = (byte)(last ? 0x01 : 0x00);
                    packet[2] = (byte)(packet.Length >> 8);
                    packet[3] = (byte)packet.Length;
                    // The SPID bytes of the header stay zero, where SQL Server puts the session id
                    // there.
                    packet[6] = id++;
                    Array.Copy(message, offset, packet, 8, length);
                    stream.Write(packet, 0, packet.Length);
                }
            }

            // PRELOGIN answer: version, encryption not supported, instance, thread id, no MARS.
            private static byte[] Prelogin()
            {
                byte[][] options = { new byte[] { 15, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
                MemoryStream answer = new MemoryStream();
                int offset = options.Length * 5 + 1;
                for (int i = 0; i < options.Length; i++)
                {
                    answer.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length }, 0, 5);
                    offset += options[i].Length;
                }
                answer.WriteByte(0xFF);
                foreach (byte[] option in options)
                    answer.Write(option, 0, option.Length);
                return answer.ToArray();
            }

            // An RPC request: sp_executesql runs its statement with its parameters bound by name.
            private void Call(byte[] request, TokenWriter reply)
            {
                int pos = BitConverter.ToInt32(request, 0);
                ushort nameLength = BitConverter.ToUInt16(request, pos);
                pos += 2;
                string procedure;
                if (nameLength == 0xFFFF)
                {
                    procedure = BitConverter.ToUInt16(request, pos) == 10 ? "sp_executesql" : "#" + BitConverter.ToUInt16(request, pos);
                    pos += 2;
                }
                else
                {
                    procedure = Utf16(request, pos, nameLength * 2);
                    pos += nameLength * 2;
                }
                pos += 2;
                List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
                try
                {
                    while (pos < request.Length)
                    {
                        string name = Utf16(request, pos + 1, request[pos] * 2);
                        pos += 2 + request[pos] * 2;
                        parameters.Add(new KeyValuePair<string, object>(name, ReadValue(request, ref pos)));
                    }
                    // Only sp_executesql, by name or by its procedure id, is run; any other
                    // procedure is refused as not found, where SQL Server runs each stored
                    // procedure that exists.
                    if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                        throw new InvalidOperationException("Could not find stored procedure '" + procedure + "'.");
                }
                catch (Exception e)
                {
                    Failed(reply, e, 0xFF);
                    reply.ReturnStatus(-6);
                    reply.Done(0xFE, DoneError, 0);
                    return;
                }
                // The @params declaration in parameters[1] is skipped, so values keep the TDS type
                // they arrived in rather than being converted to the declared types as SQL Server
                // does.
                Execute((string)parameters[0].Value, parameters.Skip(2).ToList(), reply, 0xFF);
                reply.ReturnStatus(0);
                reply.Done(0xFE, 0, 0);
            }

            // A parameter's TYPE_INFO and value, for the types SqlClient sends for int, bigint, float, bit, strings and datetime.
            private static object ReadValue(byte[] data, ref int pos)
            {
                byte type = data[pos++];
                switch (type)
                {
                    case 0x26:
                    case 0x68:
                    case 0x6D:
                    case 0x6F:
                        int length = data[pos + 1];
                        pos += 2 + length;
                        int at = pos - length;
                        if (length == 0)
                            return DBNull.Value;
                        if (type == 0x6D)
                            return length == 8 ? BitConverter.ToDouble(data, at) : BitConverter.ToSingle(data, at);
                        if (type == 0x6F)
                            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, at)).AddMilliseconds(BitConverter.ToUInt32(data, at + 4) * 10 / 3.0);
                        return length == 1 ? data[at] : length == 2 ? BitConverter.ToInt16(data, at) : length == 4 ? BitConverter.ToInt32(data, at) : BitConverter.ToInt64(data, at);
                    case 0xE7:
                    case 0xEF:
                    case 0xA7:
                    case 0xAF:
                        Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                        bool plp = BitConverter.ToUInt16(data, pos) == 0xFFFF;
                        pos += 7;
                        MemoryStream text = new MemoryStream();
                        if (!plp)
                        {
                            ushort size = BitConverter.ToUInt16(data, pos);
                            pos += 2;
                            if (size == 0xFFFF)
                                return DBNull.Value;
                            text.Write(data, pos, size);
                            pos += size;
                        }
                        else
                        {
                            ulong total = BitConverter.ToUInt64(data, pos);
                            pos += 8;
                            if (total == ulong.MaxValue)
                                return DBNull.Value;
                            for (int chunk = BitConverter.ToInt32(data, pos); chunk != 0; chunk = BitConverter.ToInt32(data, pos))
                            {
                                text.Write(data, pos + 4, chunk);
                                pos += 4 + chunk;
                            }
                            pos += 4;
                        }
                        return encoding.GetString(text.ToArray());
                    default:
                        // Other TDS types, such as decimal, money, binary or the date and time
                        // types beyond datetime, are refused, where SQL Server takes them.
                        throw new NotSupportedException("The stand-in takes no parameters of TDS type 0x" + type.ToString("X2") + ".");
                }
            }

            // Runs a statement on SQLite, after putting this connection's and the server's state in
            // for the SQL Server functions that SQLite lacks.
            private void Execute(string sql, List<KeyValuePair<string, object>> parameters, TokenWriter reply, byte done)
            {
                try
                {
                    SQLiteCommand command = new SQLiteCommand(db);
                    foreach (KeyValuePair<string, object> parameter in parameters)
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    lock (server)
                    {
                        command.Parameters.AddWithValue("@tds_login", login);
                        command.Parameters.AddWithValue("@tds_connections", server.openConnections);
                        command.Parameters.AddWithValue("@tds_max_connections", server.maxConnections);
                        command.Parameters.AddWithValue("@tds_total_errors", server.totalErrors);
                    }
                    command.Parameters.AddWithValue("@tds_row_count", rowCount);
                    command.Parameters.AddWithValue("@tds_identity", identity);
                    command.CommandText = Translate(sql, command);
                    int changed;
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                                Result(reader, reply, done);
                        } while (reader.NextResult());
                        changed = reader.RecordsAffected;
                    }
                    if (changed >= 0)
                        rowCount = changed;
                    // @@IDENTITY here is SQLite's last rowid after any INSERT that changed rows,
                    // even into a table without an identity column, where SQL Server gives NULL
                    // when no identity column was affected.
                    if (changed > 0 && Regex.IsMatch(sql, @"^\s*INSERT\b", RegexOptions.IgnoreCase))
                        identity = db.LastInsertRowId;
                    reply.Done(done, (ushort)(changed >= 0 ? DoneCount : 0), Math.Max(changed, 0));
                }
                catch (Exception e)
                {
                    Failed(reply, e, done);
                }
            }

            private void Failed(TokenWriter reply, Exception e, byte done)
            {
                // @@TOTAL_ERRORS here counts failed statements and calls across all connections,
                // where SQL Server counts disk write errors.
                lock (server)
                    server.totalErrors++;
                // Every failure goes out as error 50000 at severity 16 with the exception's
                // message, where SQL Server gives each error its own number and severity.
                reply.Error(50000, e.Message);
                reply.Done(done, DoneError, 0);
            }

            private string Translate(string sql, SQLiteCommand command)
            {
                Match grant = Regex.Match(sql, @"^\s*(GRANT|REVOKE)\s+(\w+)\s+ON\s+(?:\w+\.)?(\w+)\s+(?:TO|FROM)\s+(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);
                if (grant.Success)
                {
                    command.Parameters.AddWithValue("@tds_grantee", grant.Groups[4].Value);
                    command.Parameters.AddWithValue("@tds_object", grant.Groups[3].Value);
                    command.Parameters.AddWithValue("@tds_permission", grant.Groups[2].Value.ToUpperInvariant());
                    SQLiteCommand exists = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = @name COLLATE NOCASE", db);
                    exists.Parameters.AddWithValue("@name", grant.Groups[3].Value);
                    if (Convert.ToInt32(exists.ExecuteScalar()) == 0)
                        throw new InvalidOperationException("Cannot find the object '" + grant.Groups[3].Value + "', because it does not exist or you do not have permission.");
                    // Any grantee is taken, with no check that such a user exists, which SQL
                    // Server makes; permissions live only in the database_permissions table and
                    // nothing here enforces them.
                    return grant.Groups[1].Value.ToUpperInvariant() == "GRANT"
                        ? "INSERT OR IGNORE INTO database_permissions VALUES (@tds_grantee, @tds_object, @tds_permission)"
                        : "DELETE FROM database_permissions WHERE grantee = @tds_grantee AND object_name = @tds_object AND permission_name = @tds_permission";
                }
                // The view becomes a single session_id column numbered 1 to the count of open
                // connections, where SQL Server's view has one row per connection with real
                // session ids and many more columns.
                sql = Regex.Replace(sql, @"\bsys\.dm_exec_connections\b", "(WITH RECURSIVE c(session_id) AS (SELECT 1 UNION ALL SELECT session_id + 1 FROM c WHERE session_id < @tds_connections) SELECT session_id FROM c)", RegexOptions.IgnoreCase);
                // @@MAX_CONNECTIONS gives this server's configured limit, where SQL Server's gives
                // the most simultaneous connections it allows, not necessarily the configured
                // number.
                sql = Regex.Replace(sql, @"@@MAX_CONNECTIONS\b", "@tds_max_connections", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"@@TOTAL_ERRORS\b", "@tds_total_errors", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"@@IDENTITY\b", "@tds_identity", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"@@VERSION\b", "('SQL Server stand-in over SQLite ' || sqlite_version())", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"@@ROWCOUNT\b", "@tds_row_count", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now', 'localtime')", RegexOptions.IgnoreCase);
                // USER and SYSTEM_USER both become the login name, where in SQL Server USER gives
                // the database user, such as dbo, and only SYSTEM_USER the login.
                return Regex.Replace(sql, @"(?<![@\w])(SYSTEM_USER|USER)\b", "@tds_login", RegexOptions.IgnoreCase);
            }

            // One result set: SQLite integers as bigint, reals as float, the rest as nvarchar(max).
            private static void Result(SQLiteDataReader reader, TokenWriter reply, byte done)
            {
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                byte[] types = new byte[reader.FieldCount];
                for (int i = 0; i < types.Length; i++)
                {
                    object[] values = rows.Select(row => row[i]).Where(value => !(value is DBNull)).ToArray();
                    // An all-NULL or empty column is typed nvarchar(max), and a column mixing
                    // integers and reals goes as float; SQL Server sends the declared type
                    // whatever the rows hold.
                    types[i] = values.Length > 0 && values.All(IsInteger) ? (byte)0x26
                        : values.Length > 0 && values.All(value => IsInteger(value) || value is double || value is float || value is decimal) ? (byte)0x6D : (byte)0xE7;
                }
                reply.ColumnMetadata(Enumerable.Range(0, types.Length).Select(reader.GetName).ToArray(), types);
                foreach (object[] row in rows)
                    reply.Row(row, types);
                reply.Done(done, DoneMore | DoneCount, rows.Count);
            }

            private static bool IsInteger(object value)
            {
                return value is long || value is int || value is short || value is byte || value is bool;
            }
        }

        private sealed class TokenWriter
        {
            private readonly MemoryStream output = new MemoryStream();
            private readonly BinaryWriter writer;

            public TokenWriter() { writer = new BinaryWriter(output, Encoding.Unicode); }

            public byte[] ToArray() { writer.Flush(); return output.ToArray(); }

            private void BVarChar(string text)
            {
                writer.Write((byte)text.Length);
                writer.Write(Encoding.Unicode.GetBytes(text));
            }

            public void EnvChange(byte type, byte[] newValue, bool characters)
            {
                writer.Write((byte)0xE3);
                writer.Write((ushort)(newValue.Length + 3));
                writer.Write(type);
                writer.Write((byte)(characters ? newValue.Length / 2 : newValue.Length));
                writer.Write(newValue);
                writer.Write((byte)0);
            }

            public void LoginAck()
            {
                const string Name = "SQL Server stand-in";
                writer.Write((byte)0xAD);
                writer.Write((ushort)(1 + 4 + 1 + Name.Length * 2 + 4));
                writer.Write((byte)1);
                writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(Name);
                writer.Write(new byte[] { 15, 0, 0, 0 });
            }

            public void Error(int number, string message)
            {
                writer.Write((byte)0xAA);
                writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + 1 + 4));
                writer.Write(number);
                writer.Write((byte)1);
                writer.Write((byte)16);
                writer.Write((ushort)message.Length);
                writer.Write(Encoding.Unicode.GetBytes(message));
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write(1);
            }

            public void Done(byte token, ushort status, long count)
            {
                writer.Write(token);
                writer.Write(status);
                writer.Write((ushort)0xC1);
                writer.Write(count);
            }

            public void ReturnStatus(int value)
            {
                writer.Write((byte)0x79);
                writer.Write(value);
            }

            public void ColumnMetadata(string[] names, byte[] types)
            {
                writer.Write((byte)0x81);
                writer.Write((ushort)names.Length);
                for (int i = 0; i < names.Length; i++)
                {
                    writer.Write(0);
                    writer.Write((ushort)0x0001);
                    writer.Write(types[i]);
                    if (types[i] == 0xE7)
                    {
                        writer.Write((ushort)0xFFFF);
                        writer.Write(Collation);
                    }
                    else
                        writer.Write((byte)8);
                    BVarChar(names[i]);
                }
            }

            public void Row(object[] values, byte[] types)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < values.Length; i++)
                {
                    object value = values[i];
                    if (types[i] != 0xE7)
                    {
                        if (value is DBNull)
                            writer.Write((byte)0);
                        else
                        {
                            writer.Write((byte)8);
                            if (types[i] == 0x26)
                                writer.Write(Convert.ToInt64(value));
                            else
                                writer.Write(Convert.ToDouble(value));
                        }
                    }
                    else if (value is DBNull)
                        writer.Write(ulong.MaxValue);
                    else
                    {
                        string text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFF", CultureInfo.InvariantCulture)
                            : Convert.ToString(value, CultureInfo.InvariantCulture);
                        byte[] bytes = Encoding.Unicode.GetBytes(text);
                        writer.Write((ulong)bytes.Length);
                        if (bytes.Length > 0)
                        {
                            writer.Write(bytes.Length);
                            writer.Write(bytes);
                        }
                        writer.Write(0);
                    }
                }
            }
        }

        private static string Utf16(byte[] data, int offset, int length)
        {
            return Encoding.Unicode.GetString(data, offset, length);
        }
    }
}
