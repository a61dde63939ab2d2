/*
 * Checks BinUtil's conversions between bytes, hex text, streams, images and serialized objects,
 * and its search for a byte sequence in a stream. Each test runs a value through a conversion and
 * its inverse and compares the result with where it started, so a change to either direction shows
 * up as a mismatch.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Galnevel.Utils;
using Xunit;

namespace Galnevel.Tests
{
    public class BinUtilTests
    {
        [Fact]
        public void HexStringsRoundTrip()
        {
            Assert.Equal("000AFF", BinUtil.BytesToString(new byte[] { 0, 10, 255 }));
            Assert.Equal(new byte[] { 0, 10, 255 }, BinUtil.StringToBytes("000AFF"));
            // GetBytes is expected to give UTF-8: "é" becomes the two bytes C3 A9, and that hex
            // survives the trip through a stream unchanged.
            Assert.Equal("C3A9", BinUtil.StreamToString(BinUtil.StringToStream(BinUtil.BytesToString(BinUtil.GetBytes("é")))));
            Assert.Equal("é", BinUtil.GetString(BinUtil.ReadBytesFromStream(new MemoryStream(new byte[] { 0xC3, 0xA9 }))));
        }

        [Fact]
        public void ImagesRoundTripThroughBytesAndHex()
        {
            var image = new Bitmap(2, 2);
            image.SetPixel(1, 0, Color.Red);

            var fromBytes = (Bitmap)BinUtil.BytesToImage(BinUtil.ImageToBytes(image));
            Assert.Equal(Color.Red.ToArgb(), fromBytes.GetPixel(1, 0).ToArgb());
            var fromHex = (Bitmap)BinUtil.StringToImage(BinUtil.ImageToString(image));
            Assert.Equal(new Size(2, 2), fromHex.Size);
            Assert.Equal(Color.Red.ToArgb(), fromHex.GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void ObjectsRoundTripThroughHex()
        {
            var hex = BinUtil.ObjectToString(new List<string> { "a", "b" });
            Assert.Matches("^[0-9A-F]+$", hex);
            Assert.Equal(new List<string> { "a", "b" }, BinUtil.StringToObject<List<string>>(hex));
        }

        [Fact]
        public void FindsAndSeeksSequenceInOpenStream()
        {
            var stream = new MemoryStream(new byte[] { 1, 2, 1, 2, 3, 4 });
            // FindPosition returns the index where the whole sequence starts: the 1,2 at index 0
            // is a partial match broken by the second 1, so the answer is 2.
            Assert.Equal(2, BinUtil.FindPosition(stream, new byte[] { 1, 2, 3 }));
            stream.Position = 0;
            Assert.Equal(2, BinUtil.SeekPosition(stream, new byte[] { 1, 2, 3 }));
            // After SeekPosition the next byte read is expected to be 1, the first byte of the
            // match.
            Assert.Equal(1, stream.ReadByte());

            stream.Position = 0;
            // With no match FindPosition gives -1, while SeekPosition with no match returns 6, the
            // stream's length, not -1.
            Assert.Equal(-1, BinUtil.FindPosition(stream, new byte[] { 4, 1 }));
            Assert.Equal(6, BinUtil.SeekPosition(stream, new byte[] { 9 }));
        }
    }
}
