// Stand-in for SQL Server: speaks just enough TDS 7.4 for the BeldeVel pages that Mono's
// System.Data.SqlClient sends (PRELOGIN, LOGIN7, SQL batch, sp_executesql RPC) and keeps the
// data in a SQLite file, computing the T-SQL that SQLite lacks (CONVERT, DATENAME, FORMAT, IDENTITY).
// Usage: SqlServer <database file> <schema .sql> [port]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

/// <summary>
/// Each client connection gets its own background thread that reads TDS messages and answers
/// prelogin and login with fixed replies. Batches and sp_executesql calls run under one shared lock
/// against a single SQLite connection. Rows go back with their column types narrowed to int, bit,
/// datetime or nvarchar.
/// </summary>
static class Program
{
    const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);
    // SQL_Latin1_General_CP1_CI_AS
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly object Lock = new object();
    static SqliteConnection db;

    static void Main(string[] args)
    {
        bool isNew = !File.Exists(args[0]);
        db = new SqliteConnection("Data Source=" + args[0]);
        db.Open();
        // CONVERT here ignores its target type and style and always gives the datetime as text,
        // unlike SQL Server, which honours both.
        db.CreateFunction("convert", (string type, string value, long style) => ToStored(ParseDate(value)));
        // DATENAME here ignores its datepart and always gives the English weekday name of a day
        // count from 1900-01-01, unlike SQL Server, which returns the part asked for.
        db.CreateFunction("datename", (string part, long days) => Epoch.AddDays(days).DayOfWeek.ToString());
        db.CreateFunction("format", (string value, string format) =>
            value == null ? null : ParseDate(value).ToString(format, CultureInfo.InvariantCulture));
        if (isNew)
        {
            using var create = new SqliteCommand(ToSqlite(File.ReadAllText(args[1])), db);
            create.ExecuteNonQuery();
        }
        int port = args.Length > 2 ? int.Parse(args[2]) : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", data in " + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static DateTime ParseDate(string text)
    {
        // A time alone is that hour on 1900-01-01, as in SQL Server.
        DateTime d = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
        return d.Year == 1 ? Epoch + d.TimeOfDay : d;
    }

    static string ToStored(DateTime d) => d.ToString(DateFormat, CultureInfo.InvariantCulture);

    // T-SQL into SQLite: CONVERT(type, ...) and DATENAME(part, ...) take their first argument as text,
    // and int IDENTITY(1,1) becomes SQLite's auto-numbered INTEGER key.
    static string ToSqlite(string sql)
    {
        sql = Regex.Replace(sql, @"\b(CONVERT|DATENAME)\s*\(\s*(\w+)\s*,", "$1('$2',", RegexOptions.IgnoreCase);
        return Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            Stream stream = client.GetStream();
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                    switch (type)
                    {
                        case 0x12: PreLogin(reply); break;
                        // Any login is accepted without checking the user or password, unlike SQL
                        // Server.
                        case 0x10: LoginAck(reply); break;
                        case 0x01: Execute(reply, Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new List<SqliteParameter>()); break;
                        case 0x03: Rpc(reply, message); break;
                        default: throw new NotSupportedException("TDS packet type " + type);
                    }
                    WriteMessage(stream, ((MemoryStream)reply.BaseStream).ToArray());
                }
            }
            catch (IOException) { }
        }
    }

    // A message is one or more packets; the last one has the EOM bit (0x01) in its status.
    static byte[] ReadMessage(Stream stream, out byte type)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFully(stream, header, 8)) return null;
            type = header[0];
            var body = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadFully(stream, body, body.Length)) return null;
            message.Write(body, 0, body.Length);
            if ((header[1] & 0x01) != 0) return message.ToArray();
        }
    }

    static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        for (int read = 0, n; read < count; read += n)
            if ((n = stream.Read(buffer, read, count - read)) == 0) return false;
        return true;
    }

    static void WriteMessage(Stream stream, byte[] data)
    {
        const int PacketData = 4096 - 8;
        byte id = 1;
        int offset = 0;
        do
        {
            int size = Math.Min(PacketData, data.Length - offset);
            bool last = offset + size == data.Length;
            int length = size + 8;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0, id++, 0 }, 0, 8);
            stream.Write(data, offset, size);
            offset += size;
        } while (offset < data.Length);
        stream.Flush();
    }

    static void PreLogin(BinaryWriter w)
    {
        // VERSION (6 bytes at offset 11), ENCRYPTION = NOT_SUP (1 byte at offset 17), terminator.
        w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02 });
    }

    static void LoginAck(BinaryWriter w)
    {
        // ENVCHANGE: SQL collation (type 7), new value of 5 bytes, no old value.
        w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
        // LOGINACK: SQL_TSQL, TDS 7.4, server name, version 16.0.
        const string name = "BeldeVel";
        w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4)); w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        WriteBVarChar(w, name);
        w.Write(new byte[] { 16, 0, 0, 0 });
        Done(w, 0, 0, 0);
    }

    // Batches and RPCs start with ALL_HEADERS, whose first DWORD is its own total length.
    static int HeadersLength(byte[] m) => BitConverter.ToInt32(m, 0);

    // sp_executesql (ProcID 10): @stmt, @params, then the statement's parameters.
    static void Rpc(BinaryWriter reply, byte[] message)
    {
        var r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
        r.BaseStream.Position = HeadersLength(message);
        // Only sp_executesql is accepted, whereas SQL Server runs other procedures by RPC too.
        if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10) throw new NotSupportedException("RPC other than sp_executesql");
        r.ReadUInt16(); // option flags
        string statement = null;
        var parameters = new List<SqliteParameter>();
        for (int i = 0; r.BaseStream.Position < message.Length; i++)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte(); // status flags
            object value = ReadValue(r);
            if (i == 0) statement = (string)value;
            else if (i > 1) parameters.Add(new SqliteParameter(name, value ?? DBNull.Value));
        }
        Execute(reply, statement, parameters);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0xE7: // NVARCHAR
                ushort max = r.ReadUInt16();
                r.ReadBytes(5); // collation
                if (max == 0xFFFF) return ReadPlp(r);
                ushort length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            case 0x6F: // DATETIMN
                r.ReadByte();
                if (r.ReadByte() == 0) return null;
                int days = r.ReadInt32();
                uint ticks = r.ReadUInt32();
                return ToStored(Epoch.AddDays(days).AddMilliseconds(ticks * 10.0 / 3));
            default:
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    // nvarchar(max): total length, then chunks until one of length 0.
    static string ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        var text = new MemoryStream();
        for (uint chunk; (chunk = r.ReadUInt32()) != 0;) text.Write(r.ReadBytes((int)chunk));
        return Encoding.Unicode.GetString(text.ToArray());
    }

    static void Execute(BinaryWriter w, string sql, List<SqliteParameter> parameters)
    {
        // Statements from all connections run one at a time, where SQL Server runs sessions
        // concurrently.
        lock (Lock)
        {
            try
            {
                using var command = new SqliteCommand(ToSqlite(sql), db);
                command.Parameters.AddRange(parameters);
                using var reader = command.ExecuteReader();
                if (reader.FieldCount == 0)
                {
                    Done(w, 0x10, 0, reader.RecordsAffected);
                    return;
                }
                var rows = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                var types = new string[reader.FieldCount];
                long count = 0;
                for (; reader.Read(); count++)
                {
                    rows.Write((byte)0xD1);
                    for (int i = 0; i < types.Length; i++)
                    {
                        types[i] ??= ColumnType(reader.GetDataTypeName(i));
                        WriteValue(rows, types[i], reader.IsDBNull(i) ? null : reader.GetValue(i));
                    }
                }
                ColumnMetadata(w, reader, types);
                w.Write(((MemoryStream)rows.BaseStream).ToArray());
                Done(w, 0x10, 0xC1, count);
            }
            catch (Exception e)
            {
                Error(w, e.Message);
            }
        }
    }

    // The column's declared type in the schema; anything computed is sent as nvarchar.
    static string ColumnType(string declared)
    {
        declared = declared.ToLowerInvariant();
        if (declared == "integer") declared = "int";
        return declared == "int" || declared == "bit" || declared == "datetime" ? declared : "nvarchar";
    }

    static void ColumnMetadata(BinaryWriter w, SqliteDataReader reader, string[] types)
    {
        w.Write((byte)0x81); w.Write((ushort)types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            types[i] ??= ColumnType(reader.GetDataTypeName(i));
            w.Write(0u); // user type
            w.Write((ushort)0x0001); // nullable
            switch (types[i])
            {
                case "int": w.Write(new byte[] { 0x26, 4 }); break;
                case "bit": w.Write(new byte[] { 0x68, 1 }); break;
                case "datetime": w.Write(new byte[] { 0x6F, 8 }); break;
                default: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
            }
            WriteBVarChar(w, reader.GetName(i));
        }
    }

    static void WriteValue(BinaryWriter w, string type, object value)
    {
        if (value == null)
        {
            if (type == "nvarchar") w.Write((ushort)0xFFFF); else w.Write((byte)0);
            return;
        }
        switch (type)
        {
            case "int": w.Write((byte)4); w.Write(Convert.ToInt32(value)); break;
            case "bit": w.Write((byte)1); w.Write((byte)(Convert.ToInt64(value) != 0 ? 1 : 0)); break;
            case "datetime":
                DateTime d = ParseDate(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((byte)8); w.Write((d.Date - Epoch).Days);
                w.Write((uint)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerMillisecond * 10.0 / 3)));
                break;
            default:
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ushort)text.Length); w.Write(text);
                break;
        }
    }

    static void WriteBVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length); w.Write(Encoding.Unicode.GetBytes(text));
    }

    static void Done(BinaryWriter w, ushort status, ushort command, long rows)
    {
        w.Write((byte)0xFD); w.Write(status); w.Write(command); w.Write(rows);
    }

    // ERROR (class 16, as SQL Server's user errors), then DONE with DONE_ERROR.
    static void Error(BinaryWriter w, string message)
    {
        const string server = "BeldeVel";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        w.Write(50000); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)message.Length); w.Write(Encoding.Unicode.GetBytes(message));
        WriteBVarChar(w, server);
        w.Write((byte)0); // procedure
        w.Write(1); // line
        Done(w, 0x02, 0, 0);
    }
}
