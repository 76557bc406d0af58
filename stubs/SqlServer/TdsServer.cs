// Replacement for SQL Server: a TDS server on 127.0.0.1 that runs each SQL batch on a SQLite
// database file, <data folder>/<database>.sqlite, the database being the one the login names.
// It speaks TDS 7.4 as SqlClient speaks it (PRELOGIN answered without encryption, LOGIN7 checked
// against its own user and password, SQL batches), returns result sets typed as SQL Server types
// (int, bigint, float, nvarchar(max), varbinary(max)), the rows affected, and errors as TDS error
// tokens. Of the T-SQL that SQLite lacks it maps only what this project's SQL uses: ISNULL(a,b),
// db_name() and "<db>.dbo.<table>" names (the other database's file attached).
// Usage: SqlServer.exe <port> <data folder> <user> <password>
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
    public class TdsServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _dataFolder;
        private readonly string _user;
        private readonly string _password;

        public TdsServer(int port, string dataFolder, string user, string password)
        {
            _dataFolder = dataFolder;
            _user = user;
            _password = password;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (new TdsServer(int.Parse(args[0]), args[1], args[2], args[3]))
            {
                Console.WriteLine("SQL Server replacement on 127.0.0.1," + args[0] + " over " + Path.GetFullPath(args[1]) + " (Ctrl+C to stop)");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => new Session(this, client).Run()) { IsBackground = true }.Start();
            }
        }

        private class Session
        {
            private const byte TokenColMetadata = 0x81, TokenError = 0xAA, TokenLoginAck = 0xAD,
                TokenRow = 0xD1, TokenEnvChange = 0xE3, TokenDone = 0xFD;
            private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

            private readonly TdsServer _server;
            private readonly TcpClient _client;
            private readonly NetworkStream _stream;
            private int _packetSize = 4096;
            private string _database;
            private SqliteConnection _sqlite;
            private readonly HashSet<string> _attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            public Session(TdsServer server, TcpClient client)
            {
                _server = server;
                _client = client;
                _stream = client.GetStream();
            }

            public void Run()
            {
                try
                {
                    byte type;
                    byte[] message;
                    while (ReadMessage(out type, out message))
                    {
                        switch (type)
                        {
                            case 0x12:
                                Send(PreLoginResponse());
                                break;
                            case 0x10:
                                if (!Login(message))
                                {
                                    return;
                                }
                                break;
                            case 0x01:
                                Batch(message);
                                break;
                            // Attention is acknowledged at once with a DONE carrying the attention
                            // flag; a batch always runs to its end before the next message is
                            // read, so nothing is cancelled, whereas SQL Server stops the running
                            // batch.
                            case 0x06:
                                Send(Done(DoneAttn, 0));
                                break;
                            // Other request types, among them the RPC requests SqlClient sends for
                            // parameterized commands and stored procedures, get error 50000 here,
                            // while SQL Server runs them.
                            default:
                                var tokens = new MemoryStream();
                                Error(tokens, 50000, "Request type " + type + " is not supported.");
                                Write(tokens, Done(DoneError, 0));
                                Send(tokens.ToArray());
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
                finally
                {
                    if (_sqlite != null)
                    {
                        _sqlite.Dispose();
                    }
                    _client.Close();
                }
            }

            private bool ReadMessage(out byte type, out byte[] message)
            {
                var data = new MemoryStream();
                type = 0;
                message = null;
                byte[] header = new byte[8];
                bool last = false;
                while (!last)
                {
                    if (!ReadExactly(header, 8))
                    {
                        return false;
                    }
                    type = header[0];
                    last = (header[1] & 0x01) != 0;
                    int length = (header[2] << 8) | header[3];
                    byte[] body = new byte[length - 8];
                    if (!ReadExactly(body, body.Length))
                    {
                        return false;
                    }
                    data.Write(body, 0, body.Length);
                }
                message = data.ToArray();
                return true;
            }

            private bool ReadExactly(byte[] buffer, int count)
            {
                int read = 0;
                while (read < count)
                {
                    int n = _stream.Read(buffer, read, count - read);
                    if (n <= 0)
                    {
                        return false;
                    }
                    read += n;
                }
                return true;
            }

            /// <summary>Sends a tabular-result message split into packets of the negotiated size.</summary>
            private void Send(byte[] payload)
            {
                int chunk = _packetSize - 8;
                byte packetId = 1;
                int offset = 0;
                do
                {
                    int length = Math.Min(chunk, payload.Length - offset);
                    bool last = offset + length >= payload.Length;
                    byte[] packet = new byte[length + 8];
                    packet[0] = 0x04;
                    packet[1] = (byte)(last ? 0x01 : 0x00);
                    packet[2] = (byte)((length + 8) >> 8);
                    packet[3] = (byte)(length + 8);
                    packet[5] = 52;
                    packet[6] = packetId++;
                    Buffer.BlockCopy(payload, offset, packet, 8, length);
                    _stream.Write(packet, 0, packet.Length);
                    offset += length;
                }
                while (offset < payload.Length);
            }

            private static byte[] PreLoginResponse()
            {
                // Options: VERSION (6 bytes), ENCRYPTION (1 byte: not supported), INSTOPT, THREADID, MARS.
                byte[][] values =
                {
                    new byte[] { 15, 0, 0x07, 0xD0, 0, 0 },
                    new byte[] { 0x02 },
                    new byte[] { 0x00 },
                    new byte[] { 0, 0, 0, 0 },
                    new byte[] { 0x00 }
                };
                var options = new MemoryStream();
                var data = new MemoryStream();
                int offset = values.Length * 5 + 1;
                for (int i = 0; i < values.Length; i++)
                {
                    options.WriteByte((byte)i);
                    options.WriteByte((byte)(offset >> 8));
                    options.WriteByte((byte)offset);
                    options.WriteByte(0);
                    options.WriteByte((byte)values[i].Length);
                    data.Write(values[i], 0, values[i].Length);
                    offset += values[i].Length;
                }
                options.WriteByte(0xFF);
                data.WriteTo(options);
                return options.ToArray();
            }

            private bool Login(byte[] login)
            {
                _packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(login, 8)));
                string user = LoginString(login, 40);
                byte[] password = new byte[BitConverter.ToUInt16(login, 46) * 2];
                Buffer.BlockCopy(login, BitConverter.ToUInt16(login, 44), password, 0, password.Length);
                for (int i = 0; i < password.Length; i++)
                {
                    // The protocol's password encoding: XOR with 0xA5, then swap the nibbles back.
                    int b = password[i] ^ 0xA5;
                    password[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
                }
                string database = LoginString(login, 68);
                // An empty database name means master here; SQL Server would open the login's
                // default database instead.
                if (database.Length == 0)
                {
                    database = "master";
                }

                var tokens = new MemoryStream();
                // Only the single user and password given at startup are accepted, compared as
                // exact strings, whereas SQL Server checks against its own logins.
                if (user != _server._user || Encoding.Unicode.GetString(password) != _server._password)
                {
                    Error(tokens, 18456, "Login failed for user '" + user + "'.", 14);
                    Write(tokens, Done(DoneError, 0));
                    Send(tokens.ToArray());
                    return false;
                }
                string file = DatabaseFile(database);
                if (!File.Exists(file))
                {
                    Error(tokens, 4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11);
                    Write(tokens, Done(DoneError, 0));
                    Send(tokens.ToArray());
                    return false;
                }
                _database = database;
                _sqlite = new SqliteConnection("Data Source=" + file + ";Version=3");
                _sqlite.Open();

                EnvChange(tokens, 1, database, "master");
                EnvChange(tokens, 4, _packetSize.ToString(), "4096");
                var ack = new MemoryStream();
                ack.WriteByte(1);
                Write(ack, new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(ack, "Microsoft SQL Server");
                Write(ack, new byte[] { 15, 0, 0x07, 0xD0 });
                tokens.WriteByte(TokenLoginAck);
                Write(tokens, BitConverter.GetBytes((ushort)ack.Length));
                ack.WriteTo(tokens);
                Write(tokens, Done(0, 0));
                Send(tokens.ToArray());
                return true;
            }

            private static string LoginString(byte[] login, int position)
            {
                int offset = BitConverter.ToUInt16(login, position);
                int length = BitConverter.ToUInt16(login, position + 2);
                return Encoding.Unicode.GetString(login, offset, length * 2);
            }

            private string DatabaseFile(string database)
            {
                return Path.Combine(_server._dataFolder, database + ".sqlite");
            }

            private void Batch(byte[] message)
            {
                int headers = BitConverter.ToInt32(message, 0);
                string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
                var tokens = new MemoryStream();
                try
                {
                    using (var command = new SqliteCommand(Translate(sql), _sqlite))
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                ResultSet(tokens, reader);
                            }
                        }
                        while (reader.NextResult());
                        // The whole batch ends in one DONE token, whereas SQL Server sends one per
                        // statement.
                        int affected = reader.RecordsAffected;
                        Write(tokens, Done(affected >= 0 ? DoneCount : (ushort)0, Math.Max(affected, 0)));
                    }
                }
                catch (SqliteException ex)
                {
                    // A failing batch drops any result sets already built and sends only SQLite's
                    // message, as error 50000 at severity 16, where SQL Server would have sent the
                    // earlier results and its own error number.
                    tokens = new MemoryStream();
                    Error(tokens, 50000, ex.Message);
                    Write(tokens, Done(DoneError, 0));
                }
                Send(tokens.ToArray());
            }

            /// <summary>Maps the T-SQL that this project uses and SQLite lacks.</summary>
            private string Translate(string sql)
            {
                // Only ISNULL, db_name() and three-part names are rewritten; other T-SQL such as
                // TOP, GETDATE() or USE reaches SQLite as written and fails there, while SQL
                // Server runs it.
                sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bdb_name\s*\(\s*\)", "'" + _database.Replace("'", "''") + "'", RegexOptions.IgnoreCase);
                // Names in brackets, such as [db].[dbo].[t], or with a schema other than dbo, are
                // left unchanged, whereas SQL Server resolves them.
                return Regex.Replace(sql, @"\b(\w+)\.dbo\.(\w+)", m =>
                {
                    string database = m.Groups[1].Value;
                    if (database.Equals(_database, StringComparison.OrdinalIgnoreCase))
                    {
                        return "main." + m.Groups[2].Value;
                    }
                    if (!_attached.Contains(database))
                    {
                        using (var attach = new SqliteCommand("ATTACH DATABASE @file AS \"" + database + "\"", _sqlite))
                        {
                            attach.Parameters.AddWithValue("@file", DatabaseFile(database));
                            attach.ExecuteNonQuery();
                        }
                        _attached.Add(database);
                    }
                    return "\"" + database + "\"." + m.Groups[2].Value;
                }, RegexOptions.IgnoreCase);
            }

            private enum ColumnType { Int, BigInt, Float, NVarChar, VarBinary }

            private static void ResultSet(MemoryStream tokens, SqliteDataReader reader)
            {
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }

                var types = new ColumnType[reader.FieldCount];
                tokens.WriteByte(TokenColMetadata);
                Write(tokens, BitConverter.GetBytes((ushort)reader.FieldCount));
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Each column's type follows the values actually returned, so the same query
                    // reports int while all its values fit in 32 bits and bigint once one reaches,
                    // say, 3000000000; SQL Server fixes column types by the query, and dates come
                    // back here as nvarchar text.
                    types[i] = TypeOf(rows.Select(r => r[i]).Where(v => v != null && v != DBNull.Value).ToList(), reader.GetDataTypeName(i));
                    Write(tokens, new byte[] { 0, 0, 0, 0, 0x09, 0x00 });
                    switch (types[i])
                    {
                        case ColumnType.Int:
                            Write(tokens, new byte[] { 0x26, 4 });
                            break;
                        case ColumnType.BigInt:
                            Write(tokens, new byte[] { 0x26, 8 });
                            break;
                        case ColumnType.Float:
                            Write(tokens, new byte[] { 0x6D, 8 });
                            break;
                        case ColumnType.NVarChar:
                            Write(tokens, new byte[] { 0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                            break;
                        case ColumnType.VarBinary:
                            Write(tokens, new byte[] { 0xA5, 0xFF, 0xFF });
                            break;
                    }
                    BVarChar(tokens, reader.GetName(i));
                }

                foreach (object[] row in rows)
                {
                    tokens.WriteByte(TokenRow);
                    for (int i = 0; i < row.Length; i++)
                    {
                        object value = row[i] == DBNull.Value ? null : row[i];
                        switch (types[i])
                        {
                            case ColumnType.Int:
                            case ColumnType.BigInt:
                            case ColumnType.Float:
                                if (value == null)
                                {
                                    tokens.WriteByte(0);
                                    break;
                                }
                                byte[] number = types[i] == ColumnType.Int ? BitConverter.GetBytes(Convert.ToInt32(value))
                                    : types[i] == ColumnType.BigInt ? BitConverter.GetBytes(Convert.ToInt64(value))
                                    : BitConverter.GetBytes(Convert.ToDouble(value));
                                tokens.WriteByte((byte)number.Length);
                                Write(tokens, number);
                                break;
                            default:
                                byte[] bytes = value == null ? null
                                    : types[i] == ColumnType.VarBinary ? (byte[])value
                                    : Encoding.Unicode.GetBytes(Convert.ToString(value));
                                Plp(tokens, bytes);
                                break;
                        }
                    }
                }
                Write(tokens, Done(DoneMore | DoneCount, rows.Count));
            }

            /// <summary>A column's type from its values, or from its declared type when all are null.</summary>
            private static ColumnType TypeOf(List<object> values, string declared)
            {
                if (values.Count > 0)
                {
                    if (values.All(v => v is byte[]))
                    {
                        return ColumnType.VarBinary;
                    }
                    if (values.All(v => v is long || v is int || v is short || v is byte))
                    {
                        return values.All(v => Convert.ToInt64(v) >= int.MinValue && Convert.ToInt64(v) <= int.MaxValue) ? ColumnType.Int : ColumnType.BigInt;
                    }
                    if (values.All(v => v is double || v is float || v is decimal || v is long || v is int))
                    {
                        return ColumnType.Float;
                    }
                    return ColumnType.NVarChar;
                }
                declared = (declared ?? string.Empty).ToUpperInvariant();
                if (declared.Contains("INT"))
                {
                    return ColumnType.Int;
                }
                if (declared.Contains("REAL") || declared.Contains("FLOA") || declared.Contains("DOUB"))
                {
                    return ColumnType.Float;
                }
                return declared.Contains("BLOB") || declared.Contains("BINARY") ? ColumnType.VarBinary : ColumnType.NVarChar;
            }

            private static void Plp(MemoryStream tokens, byte[] bytes)
            {
                if (bytes == null)
                {
                    Write(tokens, BitConverter.GetBytes(ulong.MaxValue));
                    return;
                }
                Write(tokens, BitConverter.GetBytes((ulong)bytes.Length));
                if (bytes.Length > 0)
                {
                    Write(tokens, BitConverter.GetBytes(bytes.Length));
                    Write(tokens, bytes);
                }
                Write(tokens, BitConverter.GetBytes(0));
            }

            private static byte[] Done(ushort status, long count)
            {
                var done = new MemoryStream();
                done.WriteByte(TokenDone);
                Write(done, BitConverter.GetBytes(status));
                Write(done, BitConverter.GetBytes((ushort)0xC1));
                Write(done, BitConverter.GetBytes(count));
                return done.ToArray();
            }

            private static void Error(MemoryStream tokens, int number, string text, byte severity = 16)
            {
                var error = new MemoryStream();
                Write(error, BitConverter.GetBytes(number));
                error.WriteByte(1);
                error.WriteByte(severity);
                Write(error, BitConverter.GetBytes((ushort)text.Length));
                Write(error, Encoding.Unicode.GetBytes(text));
                BVarChar(error, "127.0.0.1");
                BVarChar(error, string.Empty);
                Write(error, BitConverter.GetBytes(1));
                tokens.WriteByte(TokenError);
                Write(tokens, BitConverter.GetBytes((ushort)error.Length));
                error.WriteTo(tokens);
            }

            private static void EnvChange(MemoryStream tokens, byte type, string newValue, string oldValue)
            {
                var change = new MemoryStream();
                change.WriteByte(type);
                BVarChar(change, newValue);
                BVarChar(change, oldValue);
                tokens.WriteByte(TokenEnvChange);
                Write(tokens, BitConverter.GetBytes((ushort)change.Length));
                change.WriteTo(tokens);
            }

            private static void BVarChar(MemoryStream stream, string text)
            {
                stream.WriteByte((byte)text.Length);
                Write(stream, Encoding.Unicode.GetBytes(text));
            }

            private static void Write(MemoryStream stream, byte[] bytes)
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
