// SQL Server stand-in: reads the RPC parameters that the site sends.
using System.Buffers.Binary;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Reads one RPC parameter's TYPE_INFO and value.</summary>
    public static class ParameterReader
    {
        public static object Read(Reader r)
        {
            byte type = r.Byte();
            // Only NULL, INTN, DATETIMN, NUMERICN, varchar and nvarchar parameters are read; any
            // other type, DECIMALN included, throws here, while SQL Server accepts every TDS type.
            switch (type)
            {
                case 0x1F: // NULL
                    return null;
                case 0x26: // INTN
                case 0x6F: // DATETIMN
                {
                    r.Byte();
                    int length = r.Byte();
                    return length == 0 ? null : Fixed(type, length, r.Take(length));
                }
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
                case 0xE7: // NVARCHAR
                {
                    ushort maxLength = r.UShort();
                    r.Skip(5); // collation
                    byte[] bytes = maxLength == 0xFFFF ? ReadPlp(r) : ReadShort(r);
                    if (bytes == null)
                        return null;
                    // Varchar bytes are decoded as Latin-1 whatever collation came with them,
                    // whereas SQL Server uses the collation's code page.
                    return type == 0xE7 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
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
                    return length == 4 ? (object)BinaryPrimitives.ReadInt32LittleEndian(b) : BinaryPrimitives.ReadInt64LittleEndian(b);
                default:
                    return ResultWriter.SqlEpoch.AddDays(BinaryPrimitives.ReadInt32LittleEndian(b))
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
}
