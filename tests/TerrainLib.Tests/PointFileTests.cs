/*
 * BL.WriteFile appends one line per call, and ImportPointsFromFile parses the lines with the given
 * column format and separator. It returns points with X as easting and Y as northing, plus the
 * lowest and highest elevation through out parameters.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TerrainLib;
using Xunit;

namespace TerrainLib.Tests
{
    [Collection("BL state")]
    public class PointFileTests
    {
        [Fact]
        public void PointsWrittenLineByLineAreReadBackAsEastingNorthingLevel()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string file = Path.GetTempFileName();
            // Removed first, so the three WriteFile calls leave exactly three lines.
            File.Delete(file);
            double min, max;
            try
            {
                BL.WriteFile(file, "Northing,Easting,Elevation");
                BL.WriteFile(file, "1000.5,2000.25,12.5");
                BL.WriteFile(file, "1010,2010,8");

                var points = BL.ImportPointsFromFile(file, "NEZ", ',', new BackgroundWorker(), out min, out max);

                // The header does not parse and is skipped.
                Assert.Equal(new[] { "2000.25,1000.5,12.5", "2010,1010,8" }, points.Select(p => p.X + "," + p.Y + "," + p.Z));
                // Taken from the elevations 12.5 and 8.
                Assert.Equal(8, min);
                Assert.Equal(12.5, max);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PointNumberColumnIsSkippedInThePnezFormat()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string file = Path.GetTempFileName();
            double min, max;
            try
            {
                // The doubled space in the second line still parses: its values come out as
                // 210,110,6, and the leading point number is ignored.
                File.WriteAllLines(file, new[] { "1 100 200 5", "2  110 210 6" });

                var points = BL.ImportPointsFromFile(file, "PNEZ", ' ', new BackgroundWorker(), out min, out max);

                Assert.Equal(new[] { "200,100,5", "210,110,6" }, points.Select(p => p.X + "," + p.Y + "," + p.Z));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
