// SQL Server stand-in: reading TDS request values and writing TDS response tokens.
using System.Buffers.Binary;
using System.Data.Common;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

public class Reader
{
    private readonly byte[] data;
    private int position;

    public Reader(byte[] data)
    {
        this.data = data;
    }

    public bool AtEnd => position >= data.Length;

    public byte Byte() => data[position++];

    public ushort UShort() => BinaryPrimitives.ReadUInt16LittleEndian(Take(2));

    public uint UInt() => BinaryPrimitives.ReadUInt32LittleEndian(Take(4));

    public ulong ULong() => BinaryPrimitives.ReadUInt64LittleEndian(Take(8));

    public string Unicode(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    public void Skip(int count) => position += count;

    public ReadOnlySpan<byte> Take(int count)
    {
        position += count;
        return data.AsSpan(position - count, count);
    }
}

/// <summary>Reads one RPC parameter's TYPE_INFO and value.</summary>
public static class ParameterReader
{
    private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

    public static object Read(Reader r)
    {
        byte type = r.Byte();
        switch (type)
        {
            case 0x1F: // NULL
                return null;
            case 0x26: // INTN
            case 0x68: // BITN
            case 0x6D: // FLTN
            case 0x6F: // DATETIMN
            {
                r.Byte();
                int length = r.Byte();
                return length == 0 ? null : Fixed(type, length, r.Take(length));
            }
            case 0x6A: // DECIMALN
            case 0x6C: // NUMERICN
            {
                r.Byte();
                r.Byte();
                int scale = r.Byte();
                int length = r.Byte();
                if (length == 0)
                    return null;
                bool positive = r.Byte() == 1;
                var magnitude = new BigInteger(r.Take(length - 1), isUnsigned: true);
                decimal value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                return positive ? value : -value;
            }
            case 0xA7: // BIGVARCHAR
            case 0xAF: // BIGCHAR
            case 0xE7: // NVARCHAR
            case 0xEF: // NCHAR
            {
                ushort maxLength = r.UShort();
                r.Skip(5); // collation
                byte[] bytes = maxLength == 0xFFFF ? ReadPlp(r) : ReadShort(r);
                if (bytes == null)
                    return null;
                return type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            default:
                throw new NotSupportedException($"TDS parameter type 0x{type:X2}");
        }
    }

    private static object Fixed(byte type, int length, ReadOnlySpan<byte> b)
    {
        switch (type)
        {
            case 0x26:
                return length switch
                {
                    1 => b[0],
                    2 => BinaryPrimitives.ReadInt16LittleEndian(b),
                    4 => BinaryPrimitives.ReadInt32LittleEndian(b),
                    _ => BinaryPrimitives.ReadInt64LittleEndian(b),
                };
            case 0x68:
                return b[0] != 0;
            case 0x6D:
                return length == 4 ? BinaryPrimitives.ReadSingleLittleEndian(b) : BinaryPrimitives.ReadDoubleLittleEndian(b);
            default:
                return SqlEpoch.AddDays(BinaryPrimitives.ReadInt32LittleEndian(b))
                    .AddMilliseconds(Math.Round(BinaryPrimitives.ReadUInt32LittleEndian(b.Slice(4)) * 10 / 3.0));
        }
    }

    private static byte[] ReadShort(Reader r)
    {
        ushort length = r.UShort();
        return length == 0xFFFF ? null : r.Take(length).ToArray();
    }

    private static byte[] ReadPlp(Reader r)
    {
        if (r.ULong() == ulong.MaxValue)
            return null;
        var bytes = new MemoryStream();
        for (uint chunk = r.UInt(); chunk != 0; chunk = r.UInt())
            bytes.Write(r.Take((int)chunk));
        return bytes.ToArray();
    }
}

/// <summary>Writes a result set as COLMETADATA and ROW tokens.</summary>
public static class ResultWriter
{
    private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x00 };

    private enum Kind { Int, BigInt, Float, Decimal, DateTime, Text }

    public static void Write(TokenWriter w, DbColumn[] columns, List<object[]> rows)
    {
        var kinds = columns.Select(KindOf).ToArray();
        w.Byte(0x81);
        w.UShort((ushort)columns.Length);
        for (int i = 0; i < columns.Length; i++)
        {
            w.UInt(0);
            w.UShort(0x0001); // nullable
            switch (kinds[i])
            {
                case Kind.Int: w.Bytes(new byte[] { 0x26, 4 }); break;
                case Kind.BigInt: w.Bytes(new byte[] { 0x26, 8 }); break;
                case Kind.Float: w.Bytes(new byte[] { 0x6D, 8 }); break;
                case Kind.Decimal: w.Bytes(new byte[] { 0x6A, 17, 38, (byte)Scale(columns[i]) }); break;
                case Kind.DateTime: w.Bytes(new byte[] { 0x6F, 8 }); break;
                default:
                    w.Byte(0xE7);
                    w.UShort(0xFFFF);
                    w.Bytes(Collation);
                    break;
            }
            w.BVarChar(columns[i].ColumnName);
        }
        foreach (object[] row in rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < columns.Length; i++)
                WriteValue(w, kinds[i], Scale(columns[i]), row[i]);
        }
    }

    private static Kind KindOf(DbColumn column)
    {
        Type type = column.DataType ?? typeof(string);
        if (type == typeof(long) || type == typeof(ulong) || type == typeof(uint)) return Kind.BigInt;
        if (type == typeof(int) || type == typeof(short) || type == typeof(ushort) || type == typeof(sbyte) || type == typeof(byte)) return Kind.Int;
        if (type == typeof(double) || type == typeof(float)) return Kind.Float;
        if (type == typeof(decimal)) return Kind.Decimal;
        if (type == typeof(DateTime) || type == typeof(DateOnly)) return Kind.DateTime;
        return Kind.Text;
    }

    private static int Scale(DbColumn column) => Math.Min(column.NumericScale ?? 0, 18);

    private static void WriteValue(TokenWriter w, Kind kind, int scale, object value)
    {
        if (kind == Kind.Text)
        {
            if (value == null || value == DBNull.Value)
            {
                w.ULong(ulong.MaxValue);
                return;
            }
            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            w.ULong((ulong)text.Length);
            if (text.Length > 0)
            {
                w.UInt((uint)text.Length);
                w.Bytes(text);
            }
            w.UInt(0);
            return;
        }
        if (value == null || value == DBNull.Value)
        {
            w.Byte(0);
            return;
        }
        switch (kind)
        {
            case Kind.Int: w.Byte(4); w.Int(Convert.ToInt32(value)); break;
            case Kind.BigInt: w.Byte(8); w.Long(Convert.ToInt64(value)); break;
            case Kind.Float: w.Byte(8); w.Double(Convert.ToDouble(value)); break;
            case Kind.Decimal:
            {
                decimal d = Convert.ToDecimal(value);
                var unscaled = BigInteger.Abs(new BigInteger(decimal.Round(d, scale) * (decimal)BigInteger.Pow(10, scale)));
                var bytes = new byte[16];
                unscaled.TryWriteBytes(bytes, out _, isUnsigned: true);
                w.Byte(17);
                w.Byte(d < 0 ? (byte)0 : (byte)1);
                w.Bytes(bytes);
                break;
            }
            default:
            {
                DateTime t = value is DateOnly date ? date.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(value);
                w.Byte(8);
                w.Int((t.Date - SqlEpoch).Days);
                w.UInt((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                break;
            }
        }
    }
}

public class TokenWriter
{
    private readonly MemoryStream buffer = new MemoryStream();

    public byte[] ToArray() => buffer.ToArray();

    public void Byte(byte value) => buffer.WriteByte(value);

    public void Bytes(byte[] value) => buffer.Write(value);

    public void UShort(ushort value) => Put(2, s => BinaryPrimitives.WriteUInt16LittleEndian(s, value));

    public void UShortBigEndian(ushort value) => Put(2, s => BinaryPrimitives.WriteUInt16BigEndian(s, value));

    public void Int(int value) => Put(4, s => BinaryPrimitives.WriteInt32LittleEndian(s, value));

    public void UInt(uint value) => Put(4, s => BinaryPrimitives.WriteUInt32LittleEndian(s, value));

    public void Long(long value) => Put(8, s => BinaryPrimitives.WriteInt64LittleEndian(s, value));

    public void ULong(ulong value) => Put(8, s => BinaryPrimitives.WriteUInt64LittleEndian(s, value));

    public void Double(double value) => Put(8, s => BinaryPrimitives.WriteDoubleLittleEndian(s, value));

    public void BVarChar(string value)
    {
        Byte((byte)value.Length);
        Bytes(Encoding.Unicode.GetBytes(value));
    }

    public void Done(byte token, ushort status, long rowCount)
    {
        Byte(token);
        UShort(status);
        UShort(0);
        Long(rowCount);
    }

    public void Error(string message)
    {
        const string server = "stand-in";
        Byte(0xAA);
        UShort((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        Int(50000);
        Byte(1);
        Byte(16);
        UShort((ushort)message.Length);
        Bytes(Encoding.Unicode.GetBytes(message));
        BVarChar(server);
        Byte(0);
        Int(0);
    }

    private void Put(int size, SpanAction write)
    {
        Span<byte> span = stackalloc byte[8];
        write(span);
        buffer.Write(span.Slice(0, size));
    }

    private delegate void SpanAction(Span<byte> span);
}
