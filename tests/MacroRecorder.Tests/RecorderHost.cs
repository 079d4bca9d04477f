using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.MacroRecorder;
using CadHost;

namespace MacroRecorder.Tests
{
    /// <summary>
    /// The host with part 001 loaded as the CAD host loads it, its macro folder a fresh temporary
    /// one that already holds one saved macro, a command PT that asks the editor for points until
    /// Enter, a command NAME that asks the host's own prompt for a name, and the tests' own commands.
    /// </summary>
    static class RecorderHost
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "macrorecorder-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly List<Point3d> Picked = new List<Point3d>();
        public static readonly List<string> Named = new List<string>();

        static RecorderHost()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(Folder);
            Host.Open(null);
            Application.SetSystemVariable("ACTRECPATH", Folder);
            using (var file = File.Create(Path.Combine(Folder, "HARVESTED.actm")))
                new MacroNode(null, "HARVESTED").Save(file);
            Host.Load(typeof(Commands).Assembly);
            Host.Load(typeof(RecorderHost).Assembly);
            Host.AddNative("PT", () =>
            {
                var ed = Application.DocumentManager.MdiActiveDocument.Editor;
                while (true)
                {
                    var r = ed.GetPoint("Point: ");
                    if (r.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        return;
                    Picked.Add(r.Value);
                }
            });
            Host.AddNative("NAME", () => Named.Add(Host.Ask("Name: ")));
        }

        public static MacroManager Macros
        {
            get { return (MacroManager)RecorderServices.Instance().Macros; }
        }

        public static IRecorder DocRecorder
        {
            get { return RecorderServices.Instance().GetDocumentData().MacroRecorder; }
        }

        /// <summary>Types the lines on the host's command line.</summary>
        public static void Run(string script)
        {
            Host.SetInput(new StringReader(script));
            Host.Run();
        }
    }
}
