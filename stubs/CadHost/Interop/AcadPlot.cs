// Stand-in for the CAD host: the COM view of layouts, paper space viewports, plotting and the
// preferences. Nothing is sent to a device: a plot writes what it plots to the named file as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    public enum AcPlotRotation
    {
        ac0degrees = 0,
        ac90degrees = 1,
        ac180degrees = 2,
        ac270degrees = 3
    }

    public enum AcPlotPaperUnits
    {
        acInches = 0,
        acMillimeters = 1,
        acPixels = 2
    }

    public enum AcActiveSpace
    {
        acPaperSpace = 0,
        acModelSpace = 1
    }

    public partial class AcadDocument
    {
        public AcadLayouts Layouts { get { return new AcadLayouts(Database); } }

        public AcadLayout ActiveLayout
        {
            get { return (AcadLayout)AcadObject.Wrap(Database.Layouts.First(l => l.LayoutName == Database.CurrentLayout)); }
            set { Database.CurrentLayout = value.Name; }
        }

        /// <summary>
        /// ActiveSpace and MSpace only keep the value they are given. In the host, setting
        /// ActiveSpace switches between model space and a paper space layout, and MSpace switches
        /// editing between paper space and the model inside a viewport.
        /// </summary>
        public AcActiveSpace ActiveSpace { get; set; } = AcActiveSpace.acModelSpace;
        public bool MSpace { get; set; }
        /// <summary>
        /// Each read of Plot makes a new AcadPlot, so a list given to SetLayoutsToPlot through one
        /// read is not seen by PlotToFile called through another, which then plots only the active
        /// layout. In the host, the document's Plot keeps its layout list between reads.
        /// </summary>
        public AcadPlot Plot { get { return new AcadPlot(this); } }
        public AcadDatabasePreferences Preferences { get { return preferences; } }

        readonly AcadDatabasePreferences preferences = new AcadDatabasePreferences();

        public AcadPaperSpace PaperSpace
        {
            get
            {
                var blocks = (BlockTable)Database.BlockTableId.Target;
                return (AcadPaperSpace)AcadObject.Wrap(blocks.Find(BlockTableRecord.PaperSpace));
            }
        }
    }

    public partial class AcadLayouts : IEnumerable
    {
        readonly Database db;

        internal AcadLayouts(Database db)
        {
            this.db = db;
        }

        public int Count { get { return db.Layouts.Count; } }

        public AcadLayout Add(string name)
        {
            if (db.Layouts.Any(l => string.Equals(l.LayoutName, name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("Duplicate record name");
            var layouts = db.Layouts;
            return (AcadLayout)AcadObject.Wrap(db.Register(new Layout { LayoutName = name }));
        }

        public AcadLayout Item(object index)
        {
            return (AcadLayout)AcadObject.Wrap(ComCollection.Item(db.Layouts, index, l => l.LayoutName));
        }

        public IEnumerator GetEnumerator()
        {
            return db.Layouts.Select(AcadObject.Wrap).ToList().GetEnumerator();
        }
    }

    /// <summary>A layout and its page setup; the paper sizes are those of the named media.</summary>
    public partial class AcadLayout : AcadObject
    {
        Layout Layout { get { return (Layout)Target; } }

        public override string ObjectName { get { return "AcDbLayout"; } }
        public string Name { get { return Layout.LayoutName; } set { Layout.LayoutName = value; } }

        public string ConfigName
        {
            get { return Layout.PlotConfigurationName; }
            set { Layout.PlotConfigurationName = value; }
        }

        public string CanonicalMediaName
        {
            get { return Layout.CanonicalMediaName; }
            set { Layout.CanonicalMediaName = value; }
        }

        public bool CenterPlot { get; set; }
        public AcPlotRotation PlotRotation { get; set; }
        public AcPlotPaperUnits PaperUnits { get; set; } = AcPlotPaperUnits.acMillimeters;
        public bool PlotViewportBorders { get; set; }
        public bool PlotWithLineweights { get; set; }
        public bool PlotWithPlotStyles { get; set; }
        public double CustomScaleNumerator { get; private set; } = 1;
        public double CustomScaleDenominator { get; private set; } = 1;

        public void SetCustomScale(double numerator, double denominator)
        {
            CustomScaleNumerator = numerator;
            CustomScaleDenominator = denominator;
        }

        /// <summary>
        /// The body is empty here; in the host, this call refreshes the layout's plot device and
        /// media information.
        /// </summary>
        public void RefreshPlotDeviceInfo() { }

        /// <summary>The sheet size in millimetres read from a media name such as "ISO_A3_(420.00_x_297.00_MM)"; A4 when it has none.</summary>
        public void GetPaperSize(out double width, out double height)
        {
            var numbers = System.Text.RegularExpressions.Regex.Matches(CanonicalMediaName ?? "", @"\d+(\.\d+)?").Cast<System.Text.RegularExpressions.Match>()
                .Select(m => double.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            width = numbers.Count >= 2 ? numbers[numbers.Count - 2] : 297;
            height = numbers.Count >= 2 ? numbers[numbers.Count - 1] : 210;
        }

        /// <summary>The model layout cannot be deleted, as in the host.</summary>
        public override void Delete()
        {
            if (Layout.ModelType)
                throw new COMException("Cannot delete the model layout");
            if (Layout.Database.CurrentLayout == Layout.LayoutName)
                Layout.Database.CurrentLayout = "Model";
            base.Delete();
        }
    }

    public partial class AcadPaperSpace : AcadBlock
    {
        /// <summary>A viewport on the sheet, centred on the point.</summary>
        public AcadPViewport AddPViewport(object center, double width, double height)
        {
            var viewport = new Viewport { CenterPoint = ToPoint(center), Width = width, Height = height };
            Record.AppendEntity(viewport);
            return (AcadPViewport)Wrap(viewport);
        }
    }

    public partial class AcadPViewport : AcadEntity
    {
        public override string ObjectName { get { return "AcDbViewport"; } }
        public bool ViewportOn { get; set; }

        /// <summary>Views on screen are not rebuilt: the viewport only keeps whether it is on.</summary>
        public void Display(bool on)
        {
            ViewportOn = on;
        }
    }

    public partial class AcadObject
    {
        static AcadObject CreateSheetObject(DBObject target)
        {
            if (target is Layout)
                return new AcadLayout();
            if (target is Viewport)
                return new AcadPViewport();
            if (target is BlockTableRecord && ((BlockTableRecord)target).Name == BlockTableRecord.PaperSpace)
                return new AcadPaperSpace();
            return null;
        }
    }

    /// <summary>Plots layouts to files: each file gets the layout's name and the entities on its layers that are on.</summary>
    public partial class AcadPlot
    {
        readonly AcadDocument document;
        string[] layouts;

        internal AcadPlot(AcadDocument document)
        {
            this.document = document;
        }

        public void SetLayoutsToPlot(object layoutList)
        {
            layouts = ((Array)layoutList).Cast<object>().Select(Convert.ToString).ToArray();
        }

        /// <summary>
        /// plotConfig is ignored here; in the host, a named plot configuration given here is used
        /// instead of the layout's own.
        /// </summary>
        public bool PlotToFile(string plotFile, object plotConfig)
        {
            var names = layouts ?? new[] { document.ActiveLayout.Name };
            using (var writer = new StreamWriter(plotFile))
                foreach (var name in names)
                    Autodesk.AutoCAD.PlottingServices.PlotText.Write(writer, document.Database, name);
            layouts = null;
            return true;
        }
    }

    public partial class AcadApplication
    {
        static readonly AcadPreferences preferences = new AcadPreferences();

        public AcadPreferences Preferences { get { return preferences; } }
    }

    public partial class AcadPreferences
    {
        public AcadPreferencesOutput Output { get; } = new AcadPreferencesOutput();
        public AcadPreferencesDisplay Display { get; } = new AcadPreferencesDisplay();
    }

    public partial class AcadPreferencesOutput
    {
        public string DefaultPlotStyleTable { get; set; } = "";
    }

    public partial class AcadPreferencesDisplay
    {
        public bool LayoutCreateViewport { get; set; } = true;
    }

    public partial class AcadDatabasePreferences
    {
        public bool LineWeightDisplay { get; set; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A paper space viewport onto model space.</summary>
    public partial class Viewport : Entity
    {
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public override string DxfName { get { return "VIEWPORT"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { CenterPoint }; }
    }
}
