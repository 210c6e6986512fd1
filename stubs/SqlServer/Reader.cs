// SQL Server stand-in: reads the values of a TDS request.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn
{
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
}
