// SQL Server stand-in: builds the TDS tokens of a response.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn
{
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
}
