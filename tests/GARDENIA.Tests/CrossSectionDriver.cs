using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.AutoCAD.DatabaseServices;
using CadHost;
using GARDENIA.BIM;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>
    /// Works the cross-section commands as a user does at the host's command line, on a copy of
    /// Data/cross-sections.dxf (three stations, 100, 120 and 140) with the settings of
    /// Data/cross-sections-settings.xml: each typed line answers the next prompt or dialog.
    /// The drawing's AECCUTFILL XData, after the 1001 name: crust, subgrade and ground lines
    /// 1003 station, 1000 tag, 1040 first level, then the shoulder break and toe points (1010);
    /// the ground lines also hold their cut and fill areas as name/value pairs; closed regions
    /// and pavement layers 1003 station, 1000 name, 1040 area, 1000 side; the centre line its plan
    /// point as the ninth value; points CP/CG (1010) and gridCP (1040 grid level).
    /// </summary>
    internal sealed class CrossSectionDriver : IDisposable
    {
        static readonly string Data = PlanDriver.Data;
        static readonly string SettingsFile = Path.Combine(System.Windows.Forms.Application.UserAppDataPath, "AEC_CutFill_DimSettings.xml");
        readonly string savedSettings;
        public readonly string Folder;
        public readonly Database Db;

        public CrossSectionDriver() : this(Path.Combine(Data, "cross-sections.dxf"))
        {
        }

        /// <summary>Opens a copy of the drawing in a new folder, with the settings the user saved.</summary>
        public CrossSectionDriver(string drawing)
        {
            savedSettings = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
            File.Copy(Path.Combine(Data, "cross-sections-settings.xml"), SettingsFile, true);
            Folder = Path.Combine(Path.GetTempPath(), "gardenia-cs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            File.Copy(drawing, Path.Combine(Folder, Path.GetFileName(drawing)));
            Db = Host.Open(Path.Combine(Folder, Path.GetFileName(drawing))).Database;
            MenuCommands.IsBoundary = false;
            MenuCommands.ByPL = null;
        }

        public void Dispose()
        {
            if (savedSettings != null)
                File.WriteAllText(SettingsFile, savedSettings);
        }

        /// <summary>Types the lines at the command line; returns what the session printed.</summary>
        public string Type(params string[] lines)
        {
            string text = Session(lines);
            Assert.DoesNotContain("Done with errors", text);
            return text;
        }

        /// <summary>Runs the host's command line on the lines, dialogs answered from them too, in
        /// the invariant culture; returns what the session printed.</summary>
        public static string Session(string[] lines)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var console = Console.Out;
            var transcript = new StringWriter();
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Console.SetOut(transcript);
            Host.SetInput(new StringReader(string.Join("\n", lines) + "\nQUIT\n"));
            Host.AnswerDialogs(true);
            try
            {
                Host.Run();
            }
            finally
            {
                Host.AnswerDialogs(false);
                Console.SetOut(console);
                Thread.CurrentThread.CurrentCulture = culture;
            }
            string text = transcript.ToString();
            Assert.DoesNotContain(" failed: ", text);
            return text;
        }

        public IEnumerable<T> On<T>(string layer) where T : Entity
        {
            return Host.AllEntities(Db).OfType<T>().Where(e => e.Layer == layer);
        }

        /// <summary>The texts of the layer as "text@x,y", rounded to 3 places.</summary>
        public List<string> Texts(string layer)
        {
            return On<DBText>(layer).Select(t => t.TextString + "@" + Xy(t.Position.X, t.Position.Y)).ToList();
        }

        public static string Xy(double x, double y)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.###},{1:0.###}", x, y);
        }

        /// <summary>A polyline's vertices as "x,y" rounded to 3 places, separated by spaces.</summary>
        public static string Vertices(Polyline p)
        {
            return string.Join(" ", Enumerable.Range(0, p.NumberOfVertices).Select(i => Xy(p.GetPoint2dAt(i).X, p.GetPoint2dAt(i).Y)));
        }

        /// <summary>The AECCUTFILL tag (the first 1000 string) of the entity.</summary>
        public static string Tag(Entity e, string app = "AECCUTFILL")
        {
            var rb = e.GetXDataForApplication(app);
            return rb == null ? null : rb.AsArray().Where(v => v.TypeCode == 1000).Select(v => (string)v.Value).FirstOrDefault();
        }

        public T Tagged<T>(string tag, string layer) where T : Entity
        {
            return On<T>(layer).Single(e => Tag(e) == tag);
        }
    }
}
