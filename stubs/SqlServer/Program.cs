// Stand-in for SQL Server: a small TDS server on 127.0.0.1:1433 that answers PRELOGIN (no encryption),
// LOGIN7, SQL batches and sp_executesql RPCs by running each statement in SQLite over the
// AdventureWorks seed (attached as database Person), and sends the rows back in TDS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class Program
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static SqliteConnection database;

        public static void Main(string[] args)
        {
            // The database lives in memory and is seeded afresh at each start, so nothing written
            // survives a restart, unlike SQL Server's stored databases.
            database = new SqliteConnection("Data Source=:memory:");
            database.Open();
            using (SqliteCommand seed = new SqliteCommand("ATTACH ':memory:' AS Person;" + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdventureWorks.sql")), database))
            {
                seed.ExecuteNonQuery();
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client.GetStream())) { IsBackground = true }.Start();
            }
        }

        private static void Serve(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    byte type;
                    BinaryReader message = new BinaryReader(new MemoryStream(ReadMessage(stream, out type)), Encoding.Unicode);
                    MemoryStream reply = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(reply, Encoding.Unicode);
                    switch (type)
                    {
                        case 0x12: PreLogin(writer); break;
                        case 0x10: Login(writer); break;
                        case 0x01: SkipHeaders(message); Run(writer, Encoding.Unicode.GetString(message.ReadBytes((int)message.BaseStream.Length)), new Dictionary<string, object>()); break;
                        case 0x03: Rpc(message, writer); break;
                        default: Done(writer, 0, 0); break;
                    }
                    WriteMessage(stream, reply.ToArray());
                }
            }
            catch (EndOfStreamException)
            {
                stream.Close();
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header;
            do
            {
                header = ReadExactly(stream, 8);
                byte[] body = ReadExactly(stream, (header[2] << 8 | header[3]) - 8);
                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            type = header[0];
            return message.ToArray();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                {
                    throw new EndOfStreamException();
                }
            }
            return buffer;
        }

        // A tabular result, in packets of at most 4096 bytes.
        private static void WriteMessage(Stream stream, byte[] data)
        {
            for (int offset = 0, id = 1; offset < data.Length; offset += 4088, id++)
            {
                int size = Math.Min(4088, data.Length - offset);
                bool last = offset + size == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)id, 0 }, 0, 8);
                stream.Write(data, offset, size);
            }
        }

        private static void PreLogin(BinaryWriter writer)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then their data.
            writer.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF });
            writer.Write(new byte[] { 10, 50, 0x06, 0x40, 0, 0, 2, 0, 0 });
        }

        private static void Login(BinaryWriter writer)
        {
            // Any LOGIN7 is accepted without being read: user, password and requested database are
            // ignored, whereas SQL Server checks them.
            EnvChange(writer, 1, Name("AdventureWorks"), Name("master"));
            EnvChange(writer, 7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
            byte[] program = Name("Microsoft SQL Server");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + program.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write(program);
            writer.Write(new byte[] { 10, 50, 0x06, 0x40 });
            Done(writer, 0, 0);
        }

        private static byte[] Name(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        private static void EnvChange(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
            writer.Write(type);
            writer.Write(newValue);
            writer.Write(oldValue);
        }

        private static void Done(BinaryWriter writer, ushort status, long rows)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write((ushort)0xC1);
            writer.Write(rows);
        }

        private static void SkipHeaders(BinaryReader message)
        {
            message.ReadBytes(message.ReadInt32() - 4);
        }

        // sp_executesql: the statement, its parameter list, then the parameters' values.
        private static void Rpc(BinaryReader message, BinaryWriter writer)
        {
            SkipHeaders(message);
            // The procedure name is skipped, so any RPC runs as sp_executesql would, its first
            // parameter taken as the statement and its second, the parameter list, skipped; SQL
            // Server runs the procedure the request names.
            ushort nameLength = message.ReadUInt16();
            message.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
            message.ReadUInt16();
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (message.BaseStream.Position < message.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(message.ReadBytes(message.ReadByte() * 2));
                message.ReadByte();
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(message)));
            }
            Run(writer, (string)parameters[0].Value, parameters.Skip(2).ToDictionary(p => p.Key, p => p.Value));
        }

        private static object ReadValue(BinaryReader message)
        {
            byte type = message.ReadByte();
            switch (type)
            {
                case 0x26:
                case 0x68:
                case 0x6D:
                    message.ReadByte();
                    byte length = message.ReadByte();
                    byte[] data = message.ReadBytes(length);
                    if (length == 0) return DBNull.Value;
                    if (type == 0x6D) return length == 4 ? BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0);
                    return length == 1 ? data[0] : length == 2 ? BitConverter.ToInt16(data, 0) : length == 4 ? BitConverter.ToInt32(data, 0) : BitConverter.ToInt64(data, 0);
                case 0xE7:
                case 0xEF:
                    ushort max = message.ReadUInt16();
                    message.ReadBytes(5);
                    if (max != 0xFFFF)
                    {
                        ushort size = message.ReadUInt16();
                        return size == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(message.ReadBytes(size));
                    }
                    if (message.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                    MemoryStream text = new MemoryStream();
                    for (int chunk = message.ReadInt32(); chunk > 0; chunk = message.ReadInt32())
                    {
                        text.Write(message.ReadBytes(chunk), 0, chunk);
                    }
                    return Encoding.Unicode.GetString(text.ToArray());
                default:
                    throw new NotSupportedException("TDS type 0x" + type.ToString("X2"));
            }
        }

        private static void Run(BinaryWriter writer, string sql, Dictionary<string, object> parameters)
        {
            try
            {
                // All client connections share one SQLite connection under this lock, so they see
                // one another's changes with no separate sessions, unlike SQL Server, which gives
                // each connection its own session.
                lock (database)
                {
                    using (SqliteCommand command = new SqliteCommand(sql, database))
                    {
                        foreach (KeyValuePair<string, object> parameter in parameters)
                        {
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                        }
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            long rows = reader.FieldCount == 0 ? reader.RecordsAffected : WriteRows(writer, reader);
                            Done(writer, 0x10, rows);
                        }
                    }
                }
            }
            catch (SqliteException ex)
            {
                byte[] text = Encoding.Unicode.GetBytes(ex.Message);
                byte[] server = Name("localhost");
                writer.Write((byte)0xAA);
                writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
                // Every failure is reported with number 50000, state 1 and class 16 and SQLite's
                // message, whereas SQL Server sends each error's own number and severity.
                writer.Write(50000);
                writer.Write((byte)1);
                writer.Write((byte)16);
                writer.Write((ushort)(text.Length / 2));
                writer.Write(text);
                writer.Write(server);
                writer.Write((byte)0);
                writer.Write(0);
                Done(writer, 0x02, 0);
            }
        }

        // Columns as bigint, float, datetime or nvarchar, after SQLite's declared types.
        private static long WriteRows(BinaryWriter writer, SqliteDataReader reader)
        {
            writer.Write((byte)0x81);
            writer.Write((ushort)reader.FieldCount);
            Type[] types = Enumerable.Range(0, reader.FieldCount).Select(reader.GetFieldType).ToArray();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                writer.Write(0);
                writer.Write((ushort)0x0001);
                // A text column always reports a maximum of 8000 bytes, whatever length it was
                // declared with, where SQL Server reports the declared length.
                if (types[i] == typeof(string) || types[i] == typeof(object))
                {
                    writer.Write((byte)0xE7);
                    writer.Write((ushort)8000);
                    writer.Write(Collation);
                }
                else
                {
                    writer.Write(new byte[] { (byte)(types[i] == typeof(DateTime) ? 0x6F : types[i] == typeof(double) ? 0x6D : 0x26), 8 });
                }
                writer.Write(Name(reader.GetName(i)));
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object value = reader.GetValue(i);
                    if (types[i] == typeof(string) || types[i] == typeof(object))
                    {
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value));
                        writer.Write(value is DBNull ? (ushort)0xFFFF : (ushort)text.Length);
                        writer.Write(value is DBNull ? new byte[0] : text);
                    }
                    else if (value is DBNull)
                    {
                        writer.Write((byte)0);
                    }
                    else if (types[i] == typeof(DateTime))
                    {
                        DateTime date = (DateTime)value;
                        writer.Write((byte)8);
                        writer.Write((date.Date - new DateTime(1900, 1, 1)).Days);
                        writer.Write((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    else
                    {
                        writer.Write((byte)8);
                        writer.Write(types[i] == typeof(double) ? BitConverter.DoubleToInt64Bits(Convert.ToDouble(value)) : Convert.ToInt64(value));
                    }
                }
            }
            return rows;
        }
    }
}
