using System.IO;
using ObneVia;
using Xunit;

namespace Tests
{
    public class ObneViaTests
    {
        [Fact]
        public void TypedValuesWrittenThroughConnectionAccessReadBackInOrder()
        {
            MemoryStream stream = new MemoryStream();
            ConnectionAccess access = new ConnectionAccess(stream);
            access.Write(true, 100);
            access.Write((ushort)0xBEEF, 100);
            access.Write(-12345678, 100);
            access.Write(1.5f, 100);
            access.Write("hello", 100);
            access.Write(new byte[] { 1, 2, 3 }, 100);

            stream.Position = 0;
            Assert.True(access.ReadBoolean(100));
            Assert.Equal((ushort)0xBEEF, access.ReadUInt16(100));
            Assert.Equal(-12345678, access.ReadInt32(100));
            Assert.Equal(1.5f, access.ReadSingle(100));
            Assert.Equal("hello", access.ReadString(100));
            Assert.Equal(new byte[] { 1, 2, 3 }, access.ReadBytes(3, 100));
        }
    }
}
