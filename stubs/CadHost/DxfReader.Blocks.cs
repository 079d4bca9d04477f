// Stand-in for the CAD host: more of the DXF reading: block definitions (BLOCKS section), the
// attributes of inserts (ATTRIB after an INSERT) and of blocks (ATTDEF), ELLIPSE, XLINE and HATCH.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadHost
{
    public static partial class DxfReader
    {
        /// <summary>BLOCK starts a definition (its entities follow), ENDBLK ends it.</summary>
        static bool ReadBlock(Database db, List<Group> record, string type, ref BlockTableRecord block)
        {
            if (type == "ENDBLK")
            {
                block = null;
                return true;
            }
            if (type != "BLOCK")
                return false;
            block = Block(db, Value(record, 2));
            block.Origin = Point(record, 10);
            return true;
        }

        /// <summary>The named block: the one already read or inserted, else a new one.</summary>
        static BlockTableRecord Block(Database db, string name)
        {
            var blocks = (BlockTable)db.BlockTableId.Target;
            var found = blocks.Find(name) as BlockTableRecord;
            if (found == null)
                blocks.Add(found = new BlockTableRecord { Name = name });
            return found;
        }

        static Entity CreateMore(List<Group> record, string type)
        {
            switch (type)
            {
                case "ELLIPSE":
                    return new Ellipse { Center = Point(record, 10), MajorAxis = Point3d.Origin.GetVectorTo(Point(record, 11)), RadiusRatio = Number(record, 40, 1), StartAngle = Number(record, 41, 0), EndAngle = Number(record, 42, 2 * Math.PI) };
                case "XLINE":
                    return new Xline { BasePoint = Point(record, 10), UnitDir = Point3d.Origin.GetVectorTo(Point(record, 11)).GetNormal() };
                case "HATCH":
                    return new Hatch { PatternName = Value(record, 2) ?? "", PatternScale = Number(record, 41, 1), PatternAngle = Number(record, 52, 0) * Math.PI / 180 };
                case "ATTDEF":
                    return new AttributeDefinition { Position = Point(record, 10), Height = Number(record, 40, 1), TextString = Value(record, 1) ?? "", Tag = Value(record, 2), Prompt = Value(record, 3), Rotation = Number(record, 50, 0) * Math.PI / 180 };
                case "ATTRIB":
                    return new AttributeReference { Position = Point(record, 10), Height = Number(record, 40, 1), TextString = Value(record, 1) ?? "", Tag = Value(record, 2), Rotation = Number(record, 50, 0) * Math.PI / 180 };
                default:
                    return null;
            }
        }

        /// <summary>An ATTRIB goes on the insert read last; true when the entity was taken so.</summary>
        static bool Attach(Entity e, ref BlockReference lastInsert)
        {
            if (e is BlockReference)
                lastInsert = (BlockReference)e;
            if (!(e is AttributeReference) || lastInsert == null)
                return false;
            lastInsert.AppendAttribute((AttributeReference)e);
            return true;
        }
    }
}
