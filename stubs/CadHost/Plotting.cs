// Stand-in for the CAD host: layouts and plotting in the managed API. Nothing goes to a device:
// a plot writes what it plots (the drawing's entities, one line each) to the named file as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotType
    {
        Display = 0,
        Extents = 1,
        Limits = 2,
        View = 3,
        Window = 4,
        Layout = 5
    }

    public enum StdScaleType
    {
        ScaleToFit = 0
    }

    /// <summary>The settings of a plot: device, media, what is plotted and at which scale.</summary>
    public partial class PlotSettings : DBObject
    {
        protected PlotSettings()
        {
        }

        public PlotSettings(bool modelType)
        {
            ModelType = modelType;
        }

        public bool ModelType { get; internal set; }
        public string PlotConfigurationName { get; internal set; } = "None";
        public string CanonicalMediaName { get; internal set; } = "";
        public PlotType PlotType { get; internal set; } = PlotType.Layout;
        public bool UseStandardScale { get; internal set; }
        public StdScaleType StdScaleType { get; internal set; }
        public bool PlotCentered { get; internal set; }

        public void CopyFrom(DBObject other)
        {
            var source = (PlotSettings)other;
            ModelType = source.ModelType;
            PlotConfigurationName = source.PlotConfigurationName;
            CanonicalMediaName = source.CanonicalMediaName;
            PlotType = source.PlotType;
            UseStandardScale = source.UseStandardScale;
            StdScaleType = source.StdScaleType;
            PlotCentered = source.PlotCentered;
        }
    }

    /// <summary>A layout: the model tab or a paper sheet, with its plot settings.</summary>
    public partial class Layout : PlotSettings
    {
        public string LayoutName { get; set; }
    }

    public partial class Database
    {
        /// <summary>The layouts of the drawing: Model and Layout1 from the start.</summary>
        internal List<Layout> Layouts
        {
            get
            {
                var layouts = Objects.OfType<Layout>().Where(l => !l.IsErased).ToList();
                if (Objects.OfType<Layout>().Any())
                    return layouts;
                Register(new Layout { LayoutName = "Model", ModelType = true });
                Register(new Layout { LayoutName = "Layout1" });
                return Objects.OfType<Layout>().ToList();
            }
        }

        internal string CurrentLayout { get; set; } = "Model";
    }

    public partial class LayoutManager
    {
        public static LayoutManager Current { get { return new LayoutManager(); } }

        static Database Db { get { return ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; } }

        public string CurrentLayout
        {
            get { return Db.CurrentLayout; }
            set
            {
                Db.CurrentLayout = value;
                OnLayoutSwitched(value);
            }
        }

        public ObjectId GetLayoutId(string name)
        {
            var layout = Db.Layouts.FirstOrDefault(l => string.Equals(l.LayoutName, name, StringComparison.OrdinalIgnoreCase));
            return layout == null ? ObjectId.Null : layout.ObjectId;
        }
    }

    public partial class PlotSettingsValidator
    {
        public static PlotSettingsValidator Current { get { return new PlotSettingsValidator(); } }

        public void SetPlotType(PlotSettings settings, PlotType type) { settings.PlotType = type; }
        public void SetUseStandardScale(PlotSettings settings, bool use) { settings.UseStandardScale = use; }
        public void SetStdScaleType(PlotSettings settings, StdScaleType type) { settings.StdScaleType = type; }
        public void SetPlotCentered(PlotSettings settings, bool centered) { settings.PlotCentered = centered; }

        public void SetPlotConfigurationName(PlotSettings settings, string device, string media)
        {
            // Any device and media names are stored as given. The host checks them against its
            // plot configurations and throws for names it does not know.
            settings.PlotConfigurationName = device;
            settings.CanonicalMediaName = media;
        }
    }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    public enum MatchingPolicy
    {
        MatchDisabled = 1,
        MatchEnabled = 2,
        MatchEnabledCustom = 3,
        MatchEnabledTmpCustom = 4
    }

    public enum ProcessPlotState
    {
        NotPlotting = 0,
        ForegroundPlotting = 1,
        BackgroundPlotting = 2
    }

    public enum PlotMessageIndex
    {
        DialogTitle = 0,
        CancelJobButtonMessage = 1,
        CancelSheetButtonMessage = 2,
        SheetSetProgressCaption = 3,
        SheetProgressCaption = 4,
        Status = 5
    }

    public partial class PlotInfo : IDisposable
    {
        public ObjectId Layout { get; set; }
        public PlotSettings OverrideSettings { get; set; }
        public void Dispose() { }
    }

    public partial class PlotInfoValidator : IDisposable
    {
        public MatchingPolicy MediaMatchingPolicy { get; set; }

        public void Validate(PlotInfo info)
        {
            // Only a missing layout is checked, and MediaMatchingPolicy is never read. The host
            // also validates the device and media of the layout or its override settings.
            if (info.Layout.IsNull)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "No layout to plot");
        }

        public void Dispose() { }
    }

    public partial class PlotPageInfo : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>The progress dialog of a plot: not shown; it keeps its messages and ranges.</summary>
    public partial class PlotProgressDialog : IDisposable
    {
        readonly Dictionary<PlotMessageIndex, string> messages = new Dictionary<PlotMessageIndex, string>();

        public PlotProgressDialog(bool isPreview, int sheets, bool showCancelSheetButton)
        {
        }

        public void set_PlotMsgString(PlotMessageIndex index, string message) { messages[index] = message; }
        public int LowerPlotProgressRange { get; set; }
        public int UpperPlotProgressRange { get; set; }
        public int PlotProgressPos { get; set; }
        public int LowerSheetProgressRange { get; set; }
        public int UpperSheetProgressRange { get; set; }
        public int SheetProgressPos { get; set; }
        public bool IsVisible { get; set; }
        public void OnBeginPlot() { }
        public void OnEndPlot() { }
        public void OnBeginSheet() { }
        public void OnEndSheet() { }
        public void Dispose() { }
    }

    public static partial class PlotFactory
    {
        /// <summary>
        /// This is always NotPlotting, even while a PlotEngine is between BeginPlot and EndPlot.
        /// The host reports foreground or background plotting while a plot runs.
        /// </summary>
        public static ProcessPlotState ProcessPlotState { get { return ProcessPlotState.NotPlotting; } }

        public static PlotEngine CreatePublishEngine()
        {
            return new PlotEngine();
        }
    }

    /// <summary>Plots to a file: the document's entities, one line each, written as text.</summary>
    public partial class PlotEngine : IDisposable
    {
        string fileName;
        PlotInfo info;

        public void BeginPlot(PlotProgressDialog dialog, object parameters) { }

        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            info = plotInfo;
            // The number of copies and the document name are ignored. When plotToFile is false,
            // nothing is produced at all, and EndDocument returns without writing.
            this.fileName = plotToFile ? fileName : null;
        }

        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, bool lastPage, object parameters) { }
        public void BeginGenerateGraphics(object parameters) { }
        public void EndGenerateGraphics(object parameters) { }
        public void EndPage(object parameters) { }

        public void EndDocument(object parameters)
        {
            if (fileName == null)
                return;
            // Neither the layout's own settings nor info.OverrideSettings is read. The whole
            // drawing is written whatever the plot type, area, scale or device.
            var layout = (Layout)info.Layout.Target;
            using (var writer = new StreamWriter(fileName))
                PlotText.Write(writer, layout.Database, layout.LayoutName);
        }

        public void EndPlot(object parameters) { }
        public void Dispose() { }
    }

    /// <summary>What a plot writes: the layout plotted and the entities of the drawing shown on it.</summary>
    internal static class PlotText
    {
        internal static void Write(TextWriter writer, Database db, string layoutName)
        {
            writer.WriteLine("Plot of layout " + layoutName);
            var layers = (LayerTable)db.LayerTableId.Target;
            foreach (var e in CadHost.Host.AllEntities(db))
            {
                // Only entities on a layer that is off are left out, and an entity whose layer is
                // not found is still written. The host also leaves out frozen layers and layers
                // set not to plot.
                var layer = layers.Find(e.Layer) as LayerTableRecord;
                if (layer == null || !layer.IsOff)
                    writer.WriteLine(CadHost.Host.Describe(e));
            }
        }
    }
}
