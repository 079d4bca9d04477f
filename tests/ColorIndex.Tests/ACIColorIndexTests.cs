/*
 * Checks the colour index table both ways: index 12 is 189,0,0 and back again, pure red and white
 * give the low indices 1 and 7, and a colour not in the table throws KeyNotFoundException.
 */
using ColorIndex;
using Xunit;

namespace ColorIndex.Tests
{
    public class ACIColorIndexTests
    {
        [Fact]
        public void IndexAndRgbMapBothWays()
        {
            // The byte cast picks the one-index constructor.
            var fromIndex = new ACIColorIndex((byte)12);
            Assert.Equal(new byte[] { 189, 0, 0 }, fromIndex.RGB);
            Assert.Equal(12, new ACIColorIndex(189, 0, 0).ColorIndex);
        }

        [Fact]
        public void BasicIndexWinsOverItsDuplicate()
        {
            Assert.Equal(1, new ACIColorIndex(255, 0, 0).ColorIndex);
            Assert.Equal(7, new ACIColorIndex(255, 255, 255).ColorIndex);
        }

        [Fact]
        public void ColourOffThePaletteThrows()
        {
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => new ACIColorIndex(1, 2, 3));
        }
    }
}
