// SQL Server stand-in: writes a MariaDB result set as TDS tokens.
using System.Data.Common;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Writes a result set as COLMETADATA and ROW tokens.</summary>
    public static class ResultWriter
    {
        public static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        // LCID 1033, case-insensitive: code page 1252 on the client side.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x00 };

        private enum Kind { Int, BigInt, Decimal, DateTime, Text }

        public static void Write(TokenWriter w, DbColumn[] columns, List<object[]> rows)
        {
            var kinds = columns.Select(KindOf).ToArray();
            w.Byte(0x81);
            w.UShort((ushort)columns.Length);
            for (int i = 0; i < columns.Length; i++)
            {
                w.UInt(0);
                w.UShort(0x0001); // nullable
                // Every column is declared nullable, and every .NET type other than long, int,
                // decimal and DateTime, such as short, double, bool or byte[], goes out as
                // nvarchar(max) text, whereas SQL Server sends each column in its own type.
                switch (kinds[i])
                {
                    case Kind.Int: w.Bytes(new byte[] { 0x26, 4 }); break;
                    case Kind.BigInt: w.Bytes(new byte[] { 0x26, 8 }); break;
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
            if (type == typeof(long)) return Kind.BigInt;
            if (type == typeof(int)) return Kind.Int;
            if (type == typeof(decimal)) return Kind.Decimal;
            if (type == typeof(DateTime)) return Kind.DateTime;
            return Kind.Text;
        }

        /// <summary>
        /// Scale is capped at 18 even though the column is declared with precision 38, whereas SQL
        /// Server keeps a column's own scale up to 38.
        /// </summary>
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
                    DateTime t = Convert.ToDateTime(value);
                    w.Byte(8);
                    w.Int((t.Date - SqlEpoch).Days);
                    w.UInt((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                }
            }
        }
    }
}
