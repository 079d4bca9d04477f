// Stand-in for the CAD host: further members of the COM view that the plug-ins call (the
// document's path, commands sent to the command line, saving, purging, erasing, entity line type
// scale, thickness and normal, text alignment, new documents), on the one in-memory drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    public enum AcRegenType
    {
        acActiveViewport = 0,
        acAllViewports = 1
    }

    public enum AcHorizontalAlignment
    {
        acHorizontalAlignmentLeft = 0,
        acHorizontalAlignmentCenter = 1,
        acHorizontalAlignmentRight = 2,
        acHorizontalAlignmentAligned = 3,
        acHorizontalAlignmentMiddle = 4,
        acHorizontalAlignmentFit = 5,
        acHorizontalAlignFit = 5
    }

    public enum AcLineWeight
    {
        acLnWtByLayer = -1
    }

    public partial interface IAcadEntity
    {
    }

    public partial interface IAcadLayer
    {
        string Name { get; set; }
        bool LayerOn { get; set; }
    }

    public partial interface IAcadLWPolyline
    {
        double Area { get; }
        void GetXData(string appName, out object xdataType, out object xdataValue);
    }

    public partial interface IAcadSelectionSet : IEnumerable
    {
        int Count { get; }
        AcadEntity Item(object index);
        void Delete();
        void Select(AcSelect mode, object point1, object point2, object filterType, object filterData);
    }

    public partial interface IAcadSelectionSets
    {
        AcadSelectionSet Item(object index);
        AcadSelectionSet Add(string name);
    }

    public partial class AcadEntity : IAcadEntity
    {
    }

    public partial class AcadLayer : IAcadLayer
    {
        public string PlotStyleName { get; set; } = "Normal";
    }

    public partial class AcadLWPolyline : IAcadLWPolyline
    {
    }

    public partial class AcadSelectionSet : IAcadSelectionSet
    {
        /// <summary>Selects the entities passing through the point (within a pick box), filter applied.</summary>
        public void SelectAtPoint(object point, object filterType, object filterData)
        {
            var p = AcadObject.ToPoint(point);
            var filter = ComSelection.Filter(filterType, filterData);
            Add(CadHost.Host.AllEntities(document.Database).Where(e => ComPick.Near(e, p) && (filter == null || CadHost.SelectionRules.Matches(e, filter))).Take(1));
        }
    }

    public partial class AcadSelectionSets : IAcadSelectionSets
    {
    }

    /// <summary>Which entity a picked point touches.</summary>
    internal static class ComPick
    {
        const double PickBox = 0.01;

        internal static bool Near(Entity e, Point3d p)
        {
            foreach (var piece in ComGeometry.Shape(e))
            {
                if (piece.IsArc)
                {
                    double angle = Math.Atan2(p.Y - piece.Center.Y, p.X - piece.Center.X);
                    double d = Math.Sqrt((p.X - piece.Center.X) * (p.X - piece.Center.X) + (p.Y - piece.Center.Y) * (p.Y - piece.Center.Y));
                    if (Math.Abs(d - piece.Radius) <= PickBox && piece.OnArc(angle))
                        return true;
                    continue;
                }
                double dx = piece.B.X - piece.A.X, dy = piece.B.Y - piece.A.Y, l2 = dx * dx + dy * dy;
                double t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - piece.A.X) * dx + (p.Y - piece.A.Y) * dy) / l2));
                double fx = piece.A.X + t * dx - p.X, fy = piece.A.Y + t * dy - p.Y;
                if (Math.Sqrt(fx * fx + fy * fy) <= PickBox)
                    return true;
            }
            return false;
        }
    }

    public partial class AcadObject
    {
        /// <summary>
        /// The XData of one application (all of them for ""): the group codes and their values,
        /// each group led by its 1001 application name; points come back as x,y,z arrays. An
        /// entity without that XData gives nothing (null), as the host does.
        /// </summary>
        public void GetXData(string appName, out object xdataType, out object xdataValue)
        {
            var rb = string.IsNullOrEmpty(appName) ? Target.XData : Target.GetXDataForApplication(appName);
            var values = rb == null ? new TypedValue[0] : rb.AsArray();
            xdataType = rb == null ? null : values.Select(v => v.TypeCode).ToArray();
            xdataValue = rb == null ? null : values.Select(v => v.Value is Point3d ? ((Point3d)v.Value).ToArray() : v.Value).ToArray();
        }

        /// <summary>
        /// Sets the XData given as group codes and values, led by the 1001 application name; a new
        /// application name is registered, as the COM interface does.
        /// </summary>
        public void SetXData(object xdataType, object xdataValue)
        {
            var codes = ((Array)xdataType).Cast<object>().Select(Convert.ToInt32).ToArray();
            var values = ((Array)xdataValue).Cast<object>().ToArray();
            var rb = new ResultBuffer();
            for (int i = 0; i < codes.Length; i++)
            {
                object value = values[i];
                if (codes[i] == 1001)
                {
                    var apps = (RegAppTable)Target.Database.RegAppTableId.Target;
                    if (!apps.Has(Convert.ToString(value)))
                        apps.Add(new RegAppTableRecord { Name = Convert.ToString(value) });
                }
                else if (codes[i] >= 1010 && codes[i] <= 1013)
                    value = ToPoint(value);
                else if (codes[i] >= 1040 && codes[i] <= 1042)
                    value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                rb.Add(new TypedValue(codes[i], value));
            }
            Target.XData = rb;
        }

        public virtual void Erase()
        {
            Target.Erase();
        }
    }

    public partial class AcadEntity
    {
        double thickness;
        double[] normal = { 0, 0, 1 };

        public double LinetypeScale
        {
            get { return Entity.LinetypeScale; }
            set { Entity.LinetypeScale = value; }
        }

        public string PlotStyleName { get; set; } = "ByLayer";

        public double Thickness
        {
            get { return thickness; }
            set { thickness = value; }
        }

        public object Normal
        {
            get { return normal.ToArray(); }
            set { normal = ToArray(value).ToArray(); }
        }
    }

    public partial class AcadText
    {
        public AcHorizontalAlignment HorizontalAlignment { get; set; }
    }

    public partial class AcadArc
    {
        public double TotalAngle { get { return ((Arc)Target).TotalAngle; } }

        /// <summary>A concentric copy over the same angles: a positive distance makes it larger.</summary>
        public object Offset(double distance)
        {
            var a = (Arc)Target;
            return new object[] { Append(new Arc(a.Center, a.Radius + distance, a.StartAngle, a.EndAngle)) };
        }
    }

    public partial class AcadXline
    {
        /// <summary>A parallel construction line at the distance (to the left of its direction for a positive one).</summary>
        public object Offset(double distance)
        {
            var x = (Xline)Target;
            var shift = new Vector3d(-x.UnitDir.Y, x.UnitDir.X, 0) * distance;
            return new object[] { Append(new Xline { BasePoint = x.BasePoint + shift, UnitDir = x.UnitDir }) };
        }
    }

    public partial class AcadBlockReference
    {
        /// <summary>The insert's attribute references, in their order.</summary>
        public object GetAttributes()
        {
            return ((BlockReference)Target).Attributes.Where(a => !a.IsErased).Select(a => (object)Wrap(a)).ToArray();
        }
    }

    public partial class AcadDocument
    {
        /// <summary>The folder of the drawing file; for a drawing not yet saved, the documents folder.</summary>
        public string Path
        {
            get
            {
                string file = Database.Filename;
                return string.IsNullOrEmpty(file) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
            }
        }

        /// <summary>Runs the text as typed at the command line: a return or space ends each input.</summary>
        public void SendCommand(string command)
        {
            CadHost.Host.RunTyped(command.Replace("\r", "\n"));
        }

        /// <summary>Saves under the new name: the file gets the drawing's entity listing as text.</summary>
        public void SaveAs(string fullFileName, object saveAsType, object securityParams)
        {
            Database.Filename = fullFileName;
            if (Document != null)
                Document.Name = fullFileName;
            using (var writer = new StreamWriter(fullFileName))
                foreach (var e in CadHost.Host.AllEntities(Database))
                    writer.WriteLine(CadHost.Host.Describe(e));
        }

        /// <summary>Removes the block definitions and layers that nothing uses.</summary>
        public void PurgeAll()
        {
            var blocks = (BlockTable)Database.BlockTableId.Target;
            foreach (BlockTableRecord record in blocks.Records.OfType<BlockTableRecord>().Where(r => !r.IsErased && !r.Name.StartsWith("*")).ToList())
                if (!Database.Objects.OfType<BlockReference>().Any(r => !r.IsErased && r.BlockTableRecord.Target == record))
                    record.Erase();
            var layers = (LayerTable)Database.LayerTableId.Target;
            foreach (LayerTableRecord layer in layers.Records.OfType<LayerTableRecord>().Where(l => !l.IsErased && l.Name != "0").ToList())
                if (layer.ObjectId != Database.Clayer && !Database.Objects.OfType<Entity>().Any(e => !e.IsErased && string.Equals(e.Layer, layer.Name, StringComparison.OrdinalIgnoreCase)))
                    layer.Erase();
        }

        public void Regen(AcRegenType which) { }
    }

    public partial class AcadApplication
    {
        public void ZoomPrevious() { }

        public AcadDocuments Documents { get { return new AcadDocuments(); } }
    }

    /// <summary>The open documents; a new one becomes the active document.</summary>
    public partial class AcadDocuments : IEnumerable
    {
        public int Count { get { return Application.DocumentManager.Count; } }

        public AcadDocument Add(object templateName)
        {
            return AcadDocument.Of(CadHost.Host.Open(null));
        }

        public IEnumerator GetEnumerator()
        {
            return Application.DocumentManager.Documents.Select(AcadDocument.Of).ToList().GetEnumerator();
        }
    }
}
