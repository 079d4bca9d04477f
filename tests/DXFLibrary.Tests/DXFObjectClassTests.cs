/*
 * Builds entities through DXFObjectClass, writes them to a temporary .dxf and compares its
 * ENTITIES section, flattened to pipe-joined group code and value pairs, with an exact expected
 * string. The constructor switches the thread to the invariant culture and Dispose puts the saved
 * culture back and deletes the written file, so each test starts from the same culture and leaves
 * no file behind.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using DXFLibrary;
using Xunit;

namespace DXFLibrary.Tests
{
    public class DXFObjectClassTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor changes the culture, so Dispose can restore it even when
        /// a test sets another culture.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Base path without extension: CreateFile is given this, and the file read back and
        /// deleted is this plus ".dxf".
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "dxftest" + Guid.NewGuid().ToString("N"));

        public DXFObjectClassTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            File.Delete(_path + ".dxf");
        }

        // Writes the file and returns its ENTITIES section as "code|value|code|value|...".
        private string Entities(DXFObjectClass dxf)
        {
            dxf.CreateFile(_path);
            string text = string.Join("|", File.ReadAllLines(_path + ".dxf"));
            // Start lands just after "2|ENTITIES|", so for
            // "...|2|ENTITIES|0|LINE|...|0|ENDSEC|..." the result begins at "0|LINE" and ends with
            // the "|" before "0|ENDSEC".
            int start = text.IndexOf("2|ENTITIES|") + "2|ENTITIES|".Length;
            return text.Substring(start, text.IndexOf("0|ENDSEC", start) - start);
        }

        [Fact]
        public void CreateFileWritesEachEntityKindWithItsGroupCodes()
        {
            var dxf = new DXFObjectClass();
            dxf.AddEntity(new DXFLineClass(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }));
            // Only the point sets a layer and a colour; the other entities show the defaults 8|0
            // and 62|256.
            dxf.AddEntity(new DXFPointClass(new double[] { 7, 8, 9 }) { LayerName = "P", ACIColorIndex = 3 });
            var pl2 = new DXF2dPolylineClass(new double[] { 0, 0, 10, 0.5 }) { IsClosed = true };
            // The first vertex writes 42|0.25 and the second a bulge of 0, and IsClosed shows as
            // 70|1 on the polyline header.
            pl2.Vertex[0].Bulge = 0.25;
            dxf.AddEntity(pl2);
            dxf.AddEntity(new DXF3dPolylineClass(new double[] { 1, 1, 1, 2, 2, 2 }));
            var tx = new DXFTextClass(new double[] { 1, 2, 0 }, "CH", 2.5) { Rotation = 90 };
            tx.TextAlignment = TextAlignmentOptions.TopLeft;
            tx.AlignmentPoint = new double[] { 3, 4, 0 };
            dxf.AddEntity(tx);
            var face = new DXF3DFaceClass(new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 1, 1, 0 }, new double[] { 0, 1, 1 });
            face.VisibilityEdge2 = false;
            face.VisibilityEdge4 = false;
            dxf.AddEntity(face);

            // The face's flag 70|10 is the DXF invisible-edge bits for edge 2 (2) and edge 4 (8);
            // TopLeft text writes 72|0 and 73|3 followed by the alignment point in 11/21/31.
            Assert.Equal(
                "0|LINE|100|AcDbLine|8|0|62|256|10|1|20|2|30|3|11|4|21|5|31|6|" +
                "0|POINT|100|AcDbPoint|8|P|62|3|10|7|20|8|30|9|" +
                "0|POLYLINE|100|AcDb2dPolyline|8|0|62|256|38|0|66|1|70|1|" +
                "0|VERTEX|8|0|10|0|20|0|30|0|42|0.25|0|VERTEX|8|0|10|10|20|0.5|30|0|42|0|0|SEQEND|" +
                "0|POLYLINE|100|AcDb3dPolyline|8|0|62|256|66|1|70|8|" +
                "0|VERTEX|8|0|10|1|20|1|30|1|70|32|0|VERTEX|8|0|10|2|20|2|30|2|70|32|0|SEQEND|" +
                "0|TEXT|100|AcDbText|8|0|62|256|10|1|20|2|30|0|1|CH|40|2.5|41|1|7|STANDARD|50|90|51|0|72|0|73|3|11|3|21|4|31|0|" +
                "0|3DFACE|100|AcDbFace|8|0|62|256|10|0|20|0|30|0|11|1|21|0|31|0|12|1|22|1|32|0|13|0|23|1|33|1|70|10|",
                Entities(dxf));
        }

        [Fact]
        public void LineWritesItsEndPointsBeforeItsXData()
        {
            var dxf = new DXFObjectClass();
            var line = new DXFLineClass(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 });
            line.XData.Add("tag");
            line.XData.Add("layer@OLD");
            line.XData.Add("scale@2");
            line.XData.Add(1.5);
            line.XData.Add(new double[] { 7, 8, 9 });
            dxf.AddEntity(line);

            // XData comes after the geometry inside an AECCutFILL brace pair: "layer@" strings go
            // out as 1003, "scale@" strings as 1042, other strings as 1000, doubles as 1040 and
            // arrays as 1010/1020/1030.
            Assert.Equal(
                "0|LINE|100|AcDbLine|8|0|62|256|10|1|20|2|30|3|11|4|21|5|31|6|" +
                "1001|AECCutFILL|1002|{|1000|tag|1003|OLD|1042|2|1040|1.5|1010|7|1020|8|1030|9|1002|}|",
                Entities(dxf));
        }

        [Fact]
        public void NumbersTakeADecimalPointInACultureWithADecimalComma()
        {
            // Overrides the constructor's invariant culture for this test only; CreateFile must
            // still write "1.5", not "1,5".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var dxf = new DXFObjectClass();
            var line = new DXFLineClass(new double[] { 1.5, 2, 0 }, new double[] { 4, 5.25, 0 });
            line.XData.Add(0.5);
            dxf.AddEntity(line);

            Assert.Equal(
                "0|LINE|100|AcDbLine|8|0|62|256|10|1.5|20|2|30|0|11|4|21|5.25|31|0|" +
                "1001|AECCutFILL|1002|{|1040|0.5|1002|}|",
                Entities(dxf));
            // The caller's culture is given back.
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
        }

        [Fact]
        public void LeftAlignedTextWritesNoAlignmentGroups()
        {
            var dxf = new DXFObjectClass();
            dxf.AddEntity(new DXFTextClass(new double[] { 1, 2, 0 }, "LEFT", 1));

            // Default alignment stops after the oblique group 51, with no 72/73 or second point.
            Assert.EndsWith("|51|0|", Entities(dxf));
        }

        [Fact]
        public void RemoveEntityRemovesTheOneAtTheIndex()
        {
            var dxf = new DXFObjectClass();
            var a = new DXFPointClass(new double[] { 0, 0, 0 });
            var b = new DXFPointClass(new double[] { 1, 1, 1 });
            dxf.AddEntity(a);
            dxf.AddEntity(b);
            dxf.AddEntity(a);

            // Index 2 is the second reference to a, so the first a stays and the list keeps a, b.
            dxf.RemoveEntity(2);

            Assert.Equal(new Entity[] { a, b }, dxf.Entity);
        }
    }
}
