// Stand-in for SQL Server, which these machines do not have: a small TDS listener on 127.0.0.1 that runs
// each statement the pages send on the site's SQLite file through Mono.Data.Sqlite, the same file and
// library as the membership provider's, so that Student rows join the Users rows and Guids are stored alike.
// A stored procedure called by name runs its body, kept as NAME.sql beside the database file.
// Only what the pages send and read is spoken: no TLS, no MARS, no login check.
// Usage: mono SqlServer.exe DATABASE-FILE PORT
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

/// <summary>
/// Any other message type, including an attention that cancels a running request, gets no reply
/// here, whereas SQL Server acknowledges an attention with a DONE token that carries the attention
/// bit.
/// </summary>
class SqlServer
{
    static string database;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    static void Main(string[] args)
    {
        database = Path.GetFullPath(args[0]);
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
        listener.Start();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        try
        {
            using (client)
            using (var stream = client.GetStream())
            {
                int type;
                byte[] message;
                while ((message = Receive(stream, out type)) != null)
                {
                    var reply = new BinaryWriter(new MemoryStream());
                    if (type == 0x12)
                        reply.Write(new byte[] { 0, 0, 16, 0, 6, 1, 0, 22, 0, 1, 4, 0, 23, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2, 0 });
                    else if (type == 0x10)
                        Login(reply);
                    else if ((type == 0x01 || type == 0x03) && message.Length > 0)
                        Run(reply, message, type == 0x03);
                    else
                        continue;
                    Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                }
            }
        }
        catch (IOException)
        {
            // the client dropped the connection
        }
    }

    // One message: the payloads of its packets, up to the packet whose status has bit 0x01.
    static byte[] Receive(Stream stream, out int type)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        type = 0;
        while (true)
        {
            if (!Fill(stream, header)) return null;
            type = header[0];
            var payload = new byte[(header[2] << 8 | header[3]) - 8];
            if (!Fill(stream, payload)) return null;
            message.Write(payload, 0, payload.Length);
            if ((header[1] & 0x01) != 0) return message.ToArray();
        }
    }

    static bool Fill(Stream stream, byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    static void Send(Stream stream, byte[] message)
    {
        const int size = 4088;
        byte id = 1;
        for (int at = 0; at < message.Length || at == 0; at += size)
        {
            int length = Math.Min(size, message.Length - at);
            bool last = at + length >= message.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 }, 0, 8);
            stream.Write(message, at, length);
            if (last) break;
        }
    }

    static void Login(BinaryWriter w)
    {
        w.Write((byte)0xE3); w.Write((short)8); w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
        var name = Encoding.Unicode.GetBytes("SqlServer");
        w.Write((byte)0xAD); w.Write((short)(10 + name.Length)); w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0, 0, 4 }); w.Write((byte)(name.Length / 2)); w.Write(name); w.Write(new byte[] { 1, 0, 0, 0 });
        Done(w, 0xFD, 0, 0, 0);
    }

    static void Done(BinaryWriter w, byte token, int status, int command, long count)
    {
        w.Write(token); w.Write((short)status); w.Write((short)command); w.Write(count);
    }

    // A SQL batch, or an RPC: sp_executesql (procedure id 10) or a procedure by name, with its parameters.
    static void Run(BinaryWriter w, byte[] m, bool rpc)
    {
        int at = BitConverter.ToInt32(m, 0);
        string sql;
        var parameters = new List<KeyValuePair<string, object>>();
        if (!rpc)
            sql = Encoding.Unicode.GetString(m, at, m.Length - at);
        else
        {
            int length = BitConverter.ToUInt16(m, at);
            at += 2;
            string procedure = null;
            if (length == 0xFFFF)
                at += 2;
            else
            {
                procedure = Encoding.Unicode.GetString(m, at, 2 * length);
                at += 2 * length;
            }
            at += 2;
            while (at < m.Length)
            {
                string name = Encoding.Unicode.GetString(m, at + 1, 2 * m[at]);
                at += 1 + 2 * m[at] + 1;
                parameters.Add(new KeyValuePair<string, object>(name, Value(m, ref at)));
            }
            if (procedure == null)
            {
                sql = (string)parameters[0].Value;
                parameters.RemoveRange(0, 2);
            }
            else
                sql = File.ReadAllText(Path.Combine(Path.GetDirectoryName(database), procedure + ".sql"));
        }

        int status = 0;
        long affected = 0;
        try
        {
            using (var connection = new SqliteConnection("Data Source=" + database))
            {
                connection.Open();
                var command = new SqliteCommand(sql, connection);
                foreach (var p in parameters)
                    command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                using (var reader = command.ExecuteReader())
                {
                    do
                        if (reader.FieldCount > 0) Result(w, reader, rpc);
                    while (reader.NextResult());
                    if (reader.RecordsAffected >= 0)
                    {
                        status = 0x10;
                        affected = reader.RecordsAffected;
                    }
                }
            }
        }
        catch (Exception e)
        {
            var text = Encoding.Unicode.GetBytes(e.Message);
            // Every failure goes out as error number 50000, state 1, severity 16, with SQLite's
            // message text. SQL Server would send the real error number instead.
            w.Write((byte)0xAA); w.Write((short)(16 + text.Length)); w.Write(50000); w.Write((byte)1); w.Write((byte)16);
            w.Write((short)(text.Length / 2)); w.Write(text); w.Write((short)0); w.Write(0);
            status = 0x02;
        }
        if (rpc)
        {
            // The return status after an RPC is always 0 here, even for a procedure called by
            // name, whereas SQL Server returns the procedure's RETURN value.
            w.Write((byte)0x79); w.Write(0);
        }
        Done(w, rpc ? (byte)0xFE : (byte)0xFD, status, 0, affected);
    }

    static object Value(byte[] m, ref int at)
    {
        byte type = m[at];
        if (type == 0x26 || type == 0x24)
        {
            int length = m[at + 2];
            at += 3 + length;
            if (length == 0) return null;
            if (type == 0x24) return new Guid(new ArraySegment<byte>(m, at - length, 16).ToArray());
            long value = 0;
            for (int i = length - 1; i >= 0; i--) value = value << 8 | m[at - length + i];
            return value;
        }
        if (type == 0xE7 || type == 0xAF)
        {
            int length = BitConverter.ToUInt16(m, at + 8);
            at += 10;
            if (length == 0xFFFF) return null;
            at += length;
            return (type == 0xE7 ? Encoding.Unicode : Encoding.GetEncoding(28591)).GetString(m, at - length, length);
        }
        throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
    }

    // One result: columns typed by their first value (bigint, uniqueidentifier, else nvarchar), then the rows.
    static void Result(BinaryWriter w, SqliteDataReader reader, bool rpc)
    {
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new byte[reader.FieldCount];
        w.Write((byte)0x81); w.Write((short)types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            object first = rows.Count > 0 ? rows.Find(r => !(r[i] is DBNull))?[i] : null;
            types[i] = first is Guid ? (byte)0x24 : first is long || first is int || first is bool ? (byte)0x26 : (byte)0xE7;
            w.Write(0); w.Write((short)0x0009); w.Write(types[i]);
            if (types[i] == 0xE7) { w.Write((short)8000); w.Write(Collation); }
            else w.Write((byte)(types[i] == 0x24 ? 16 : 8));
            var name = reader.GetName(i);
            w.Write((byte)name.Length); w.Write(Encoding.Unicode.GetBytes(name));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < types.Length; i++)
            {
                if (row[i] is DBNull)
                    w.Write(types[i] == 0xE7 ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
                else if (types[i] == 0x24)
                {
                    w.Write((byte)16); w.Write(((Guid)row[i]).ToByteArray());
                }
                else if (types[i] == 0x26)
                {
                    w.Write((byte)8); w.Write(Convert.ToInt64(row[i]));
                }
                else
                {
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture));
                    w.Write((short)text.Length); w.Write(text);
                }
            }
        }
        Done(w, rpc ? (byte)0xFF : (byte)0xFD, 0x11, 0xC1, rows.Count);
    }
}
