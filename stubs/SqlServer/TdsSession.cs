// SQL Server stand-in: one client connection. Answers PRELOGIN (no encryption) and LOGIN7, and runs
// each RPC request as `CALL name(?, ...)` on MariaDB with the parameters in the order received,
// returning every result set, or a TDS error token when the call fails.
using System.Buffers.Binary;
using System.Data.Common;
using MySqlConnector;

namespace SqlServerStandIn
{
    public class TdsSession
    {
        private const byte PreLogin = 0x12, Login7 = 0x10, Rpc = 0x03, Reply = 0x04;
        /// <summary>
        /// Replies are always split at 4096 bytes, and the packet size a client asks for in LOGIN7
        /// is ignored, while SQL Server uses the negotiated size.
        /// </summary>
        private const int PacketSize = 4096;
        private readonly Stream stream;
        private readonly string mariaDb;

        public TdsSession(Stream stream, string mariaDb)
        {
            this.stream = stream;
            this.mariaDb = mariaDb;
        }

        public async Task RunAsync()
        {
            while (true)
            {
                (byte type, byte[] data) = await ReadMessageAsync();
                if (data == null)
                    return;
                var w = new TokenWriter();
                switch (type)
                {
                    case PreLogin:
                        WritePreLoginResponse(w);
                        break;
                    case Login7:
                        // Any LOGIN7 is acknowledged without reading its user, password or
                        // database, unlike SQL Server, which authenticates the login first.
                        WriteLoginAck(w);
                        break;
                    case Rpc:
                        await RunProcedureAsync(new Reader(data), w);
                        break;
                    default:
                        // SQL batches and every other message type get this error, whereas SQL
                        // Server would run them.
                        w.Error("Only stored procedure calls are supported.");
                        w.Done(0xFD, 0x0002, 0);
                        break;
                }
                await SendAsync(w.ToArray());
            }
        }

        private async Task<(byte, byte[])> ReadMessageAsync()
        {
            var message = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!await ReadExactlyAsync(header))
                    return (0, null);
                int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
                var body = new byte[length - 8];
                if (!await ReadExactlyAsync(body))
                    return (0, null);
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                    return (header[0], message.ToArray());
            }
        }

        private async Task<bool> ReadExactlyAsync(byte[] buffer)
        {
            try
            {
                await stream.ReadExactlyAsync(buffer);
                return true;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }

        private async Task SendAsync(byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(PacketSize - 8, payload.Length - offset);
                var packet = new byte[size + 8];
                packet[0] = Reply;
                packet[1] = (byte)(offset + size == payload.Length ? 0x01 : 0x00);
                BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
                packet[6] = packetId++;
                Array.Copy(payload, offset, packet, 8, size);
                await stream.WriteAsync(packet);
                offset += size;
            } while (offset < payload.Length);
            await stream.FlushAsync();
        }

        private static void WritePreLoginResponse(TokenWriter w)
        {
            // Options: VERSION (6 bytes), ENCRYPTION (1: not supported), INSTOPT (1), MARS (1).
            byte[][] values = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                w.Byte(tokens[i]);
                w.UShortBigEndian((ushort)offset);
                w.UShortBigEndian((ushort)values[i].Length);
                offset += values[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] value in values)
                w.Bytes(value);
        }

        private static void WriteLoginAck(TokenWriter w)
        {
            w.Byte(0xE3);
            w.UShort((ushort)(1 + 1 + ResultWriter.Collation.Length + 1));
            w.Byte(7);
            w.Byte((byte)ResultWriter.Collation.Length);
            w.Bytes(ResultWriter.Collation);
            w.Byte(0);

            const string name = "SQL Server stand-in";
            w.Byte(0xAD);
            w.UShort((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
            w.Byte(1);
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.BVarChar(name);
            w.Bytes(new byte[] { 16, 0, 0, 0 });
            w.Done(0xFD, 0, 0);
        }

        private async Task RunProcedureAsync(Reader r, TokenWriter w)
        {
            r.Skip((int)r.UInt() - 4); // ALL_HEADERS
            string name = r.Unicode(r.UShort());
            if (name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(4);
            r.UShort(); // option flags
            var values = new List<object>();
            while (!r.AtEnd)
            {
                // Parameter names are read and dropped, so values bind by position and not by name
                // as in SQL Server. OUTPUT parameters are never sent back.
                r.Unicode(r.Byte());
                r.Byte(); // status: by-reference or default; a default is sent as NULL
                values.Add(ParameterReader.Read(r));
            }

            try
            {
                var results = new List<(DbColumn[] columns, List<object[]> rows)>();
                await using (var connection = new MySqlConnection(mariaDb))
                {
                    await connection.OpenAsync();
                    string placeholders = string.Join(", ", values.Select(_ => "?"));
                    await using var command = new MySqlCommand($"CALL `{name}`({placeholders})", connection);
                    foreach (object value in values)
                        command.Parameters.Add(new MySqlParameter { Value = value ?? DBNull.Value });
                    await using var reader = await command.ExecuteReaderAsync();
                    do
                    {
                        if (reader.FieldCount == 0)
                            continue;
                        var rows = new List<object[]>();
                        while (await reader.ReadAsync())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                        results.Add((reader.GetColumnSchema().ToArray(), rows));
                    } while (await reader.NextResultAsync());
                }
                foreach (var (columns, rows) in results)
                {
                    ResultWriter.Write(w, columns, rows);
                    w.Done(0xFF, 0x0011, rows.Count);
                }
                // The RETURNSTATUS token always carries 0, unlike SQL Server, which returns the
                // procedure's RETURN value.
                w.Byte(0x79);
                w.Int(0);
                w.Done(0xFE, 0, 0);
            }
            catch (MySqlException ex)
            {
                w.Error(ex.Message);
                w.Done(0xFE, 0x0002, 0);
            }
        }
    }
}
