/*
 * Drives a console run of TerrainLib's BL jobs. Main reads the arguments and fills Shapes and
 * Closed with polyline roles, taken either from a file or from fractions of the points' extents.
 * It then opens the host document and calls Run once per job name. Each job case draws what it
 * needs with Draw, queues its prompt answers with Answer just before the BL call that asks for
 * them, and reports its output files through Write and Show. Jobs share BL's static state, so most
 * call Imported first, and later jobs see what earlier ones added to BL.dsTerrainData and to the
 * drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AutoCAD;
using TerrainLib;
using Point = AEC.DelaunayTriangulator.Point;

namespace TerrainLibExample
{
    /// <summary>
    /// TerrainLibExample points.csv [polylines.txt] [job ...]
    ///
    /// Runs TerrainLib's jobs through BL in the order given (all of them, in the order of AllJobs,
    /// when none is given) on a survey points file (Point,Northing,Easting,Elevation,Description)
    /// and on the polylines of polylines.txt (or polylines made from the points' extents), in the
    /// CAD host stand-in's drawing. It answers the prompts the jobs ask (selections, points) and the message boxes,
    /// writes the files the jobs make to a folder under the temporary folder, and at the end prints
    /// the host's entity listing.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The default run order: import comes first so later jobs find points loaded, and
        /// contourpoints comes after terrain, whose contour polylines it selects.
        /// </summary>
        static readonly string[] AllJobs = { "import", "read", "write", "terrain", "sections", "profile", "pad", "footing", "crop", "delete", "elevations", "grid", "contourpoints", "helpers" };
        /// <summary>
        /// One worker is handed to every BL call; nothing in this program starts it, it only
        /// carries the progress and cancellation flags.
        /// </summary>
        static readonly BackgroundWorker Worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        /// <summary>
        /// Role name to a flat coordinate list of x,y pairs (x,y,z for a breakline), filled once
        /// before any job runs.
        /// </summary>
        static readonly Dictionary<string, double[]> Shapes = new Dictionary<string, double[]>();
        static readonly HashSet<string> Closed = new HashSet<string>();
        /// <summary>
        /// The polyline already added to model space for each role, so a later job reuses the one
        /// an earlier job drew.
        /// </summary>
        static readonly Dictionary<string, AcadLWPolyline> Drawn = new Dictionary<string, AcadLWPolyline>();
        /// <summary>
        /// Group names that ImportPoints and GenerateTerrain fill through ref; the import job
        /// prints them as strings.
        /// </summary>
        static ArrayList groups = new ArrayList();
        static string pointsFile;
        static string outDir;

        /// <summary>
        /// Main runs in a single-threaded apartment, as the Windows Forms timer and the COM objects
        /// made on this thread expect.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Any parsing or formatting that uses the current culture, here or in the library,
            // then reads and writes a dot decimal point whatever the machine's settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            if (args.Length == 0 || !File.Exists(args[0]))
            {
                Console.WriteLine("Usage: TerrainLibExample points.csv [polylines.txt] [job ...]");
                Console.WriteLine("Jobs: " + string.Join(" ", AllJobs));
                return 1;
            }
            pointsFile = args[0];
            var jobs = args.Skip(1).ToList();
            // A second argument that names an existing file is the polylines file; anything else
            // is taken as a job name, and the roles then come from the points' extents.
            if (jobs.Count > 0 && File.Exists(jobs[0]))
            {
                ReadPolylines(jobs[0]);
                jobs.RemoveAt(0);
            }
            else
                MakePolylines();
            if (jobs.Count == 0)
                jobs.AddRange(AllJobs);
            outDir = Path.Combine(Path.GetTempPath(), "TerrainLibExample");
            // Each run reuses the same folder: CreateDirectory does nothing when it already
            // exists, and Write deletes each file before the job remakes it.
            Directory.CreateDirectory(outDir);
            Console.WriteLine("Files go to " + outDir);

            // The example is the caller: it makes the host's document, then the library reaches
            // the host through its COM view.
            CadHost.Host.Open(null);
            BL.LoadACAD();
            MessageBoxes.AnswerAll();

            foreach (string job in jobs)
            {
                Console.WriteLine();
                Console.WriteLine("== " + job);
                // A prompt that the job asks beyond the answers given below gets none: it is
                // cancelled, and nothing waits for the console.
                CadHost.Host.SetInput(new StringReader(""));
                // A failing job is printed with its stack trace and the loop goes on to the next;
                // the exit code stays 0 either way, and only a missing points file gives 1.
                try
                {
                    Run(job);
                }
                catch (Exception e)
                {
                    Console.WriteLine(job + " failed: " + e);
                }
            }
            Console.WriteLine();
            CadHost.Host.List(Console.Out);
            return 0;
        }

        static void Run(string job)
        {
            switch (job)
            {
                case "import":
                    // "PNEZD" and ',' match the Point,Northing,Easting,Elevation,Description
                    // columns of the points file; Imported runs this case whenever
                    // BL.htPointsGroup is still null.
                    BL.ImportPoints(ref groups, "PNEZD", ',', new[] { pointsFile }, Worker);
                    Console.WriteLine("Groups " + string.Join(", ", groups.Cast<string>()) + ": " + BL.PointsList.Count + " points, levels " + BL.MinLevel + " to " + BL.MaxLevel + ", " + BL.TriangleList.Count + " triangles");
                    break;
                case "read":
                    double min, max;
                    // Reads the file into a separate list with its level range; Imported does not
                    // look at this list, so it does not count as an import.
                    List<Point> read = BL.ImportPointsFromFile(pointsFile, "PNEZD", ',', Worker, out min, out max);
                    Console.WriteLine(read.Count + " points read, levels " + min + " to " + max);
                    break;
                case "write":
                    Imported();
                    Show(Write("points.nez", f => BL.WritePointsFile(BL.PointsList, f)));
                    Show(Write("points.nezd", f => BL.WritePointsFileWithPointDescription(BL.PointsList, f)));
                    // Point numbers are simply 1 to Count, in list order.
                    Show(Write("points.pnezd", f => BL.WritePointsFileWithPointDescriptionandPointNo(BL.PointsList, f, Enumerable.Range(1, BL.PointsList.Count).ToArray())));
                    break;
                case "terrain":
                    Imported();
                    foreach (var shape in Shapes.Where(s => s.Key.StartsWith("breakline")))
                        BL.dsTerrainData.BreakLines.Rows.Add(shape.Key, string.Join(",", shape.Value.Select(v => v.ToString(CultureInfo.InvariantCulture))), false);
                    BL.GenerateTerrain(ref groups, true, BL.ExistingSuface, "Terrain", 1, Worker);
                    // The contour levels are read back from layer names: a layer named "Contours
                    // 102.5" gives 102.5.
                    Console.WriteLine(BL.TriangleList.Count + " triangles; contour levels " + string.Join(", ", Layers("Contours ")));
                    break;
                case "pad":
                    Imported();
                    AcadLWPolyline pad = Draw("pad");
                    // CutBoundaries levels every outline on this layer.
                    pad.Layer = "TAEC_Boundary";
                    // The handle is queued before SelectBoundaries so that its selection prompt
                    // reads it.
                    Answer(pad.Handle);
                    BL.SelectBoundaries();
                    // The row for this pad, the newest if several share its handle; Last throws,
                    // failing the job, when there is none.
                    TerrainData.BoundaryRow boundary = BL.dsTerrainData.Boundary.Rows.Cast<TerrainData.BoundaryRow>().Last(r => r.H == pad.Handle);
                    Console.WriteLine("Boundary " + boundary.Boundary + ": ground " + boundary.MinLevel.ToString("0.000") + " to " + boundary.MaxLevel.ToString("0.000") + ", area " + boundary.Area.ToString("0.000"));
                    // CutBoundaries levels the pad at the row's level: here halfway up the ground under it.
                    boundary.Level = Math.Round((boundary.MinLevel + boundary.MaxLevel) / 2, 3);
                    Console.WriteLine("Pad level " + boundary.Level.ToString("0.000"));
                    // LevelPad draws on this layer; "sections" clears it, so it is only added here.
                    BL.objACAD.ActiveDocument.Layers.Add("CrossSections");
                    // The point that CutBoundaries asks for: 40 units right of the pad's extents,
                    // at their lowest y.
                    Answer(Offset(pad, 40, 0));
                    BL.CutBoundaries(ref pad, boundary, true);
                    double cut = 0, fill = 0;
                    // Rows named CS_Slope... are added up, and every other section is printed on
                    // its own; their areas are stored as strings, hence the invariant parse.
                    foreach (System.Data.DataRow row in BL.dsTerrainData.CrossSection.Rows)
                    {
                        if (!((string)row["CS"]).StartsWith("CS_Slope"))
                            Console.WriteLine(row["CS"] + ": cut area " + row["CutArea"] + ", fill area " + row["FillArea"]);
                        else
                        {
                            cut += double.Parse((string)row["CutArea"], CultureInfo.InvariantCulture);
                            fill += double.Parse((string)row["FillArea"], CultureInfo.InvariantCulture);
                        }
                    }
                    Console.WriteLine("Slope sections: cut areas " + cut.ToString("0.000") + ", fill areas " + fill.ToString("0.000"));
                    BL.TerrainModal(BL.TriangleList, BL.ScanRadius, false, BL.LevelPadSurface, "Level Pad", 1, Worker);
                    break;
                case "footing":
                    Imported();
                    AcadLWPolyline footing = Draw("footing");
                    // The row's level is the lowest terrain z under the footing's vertices; if
                    // none of them lies on the terrain, GroundMin gives double.MaxValue.
                    BL.dsTerrainData.FoundationBoundary.Rows.Add("F1", footing.Handle, GroundMin(footing), 1.5, 0.5, 0.0);
                    BL.FootingExcavation(Worker);
                    foreach (TerrainData.FoundationBoundaryRow row in BL.dsTerrainData.FoundationBoundary.Rows)
                        Console.WriteLine("Foundation " + row.Boundary + ": volume " + row.Vol.ToString("0.000"));
                    break;
                case "profile":
                    Imported();
                    AcadLWPolyline profile = Draw("profile");
                    BL.dsTerrainData.ProfilesBoundary.Rows.Add("P1", profile.Handle, 10.0, 0.0, 2.0, 1.0, "Nodes & Interval");
                    // Each GetProfiles call prompts for a placement point, and each Answer
                    // replaces the previous input, so it is set just before its call; the second
                    // point is 60 units lower, keeping the two drawings apart.
                    Answer(Offset(profile, 20, -60));
                    Show(Write("profile.csv", f => BL.GetProfiles(Worker, f)));
                    Answer(Offset(profile, 20, -120));
                    Show(Write("profile-points.csv", f => BL.GetProfiles2(Worker, f)));
                    break;
                case "sections":
                    Imported();
                    double[] path = Shapes["path"];
                    Draw("path");
                    // The elevations array holds one zero per vertex (path.Length / 2, as the path
                    // is x,y pairs); the point passed lies 150 units below the path's first
                    // vertex, at z 0.
                    Show(Write("sections.csv", f => BL.CrossSectionsAlongthePathFromTerrain(Worker, path, new double[path.Length / 2], 20, MathFunctions.PointsMode.NodesInterval, 20, 2, 1, 1, 3, 5, f, new[] { path[0], path[1] - 150, 0 }, "Standard", 0)));
                    break;
                case "crop":
                case "delete":
                    Imported();
                    Answer(Draw("crop").Handle);
                    // Crop and delete share this case: job == "delete" chooses the mode and also
                    // names the output file.
                    Show(Write(job + ".nez", f => BL.CropOrDeletePoints(job == "delete", f)));
                    break;
                case "elevations":
                    Imported();
                    Answer(Draw("crop").Handle);
                    Show(Write("elevations.pnezd", f => BL.EditElevations(0, 0, 0, 95, true, true, f)));
                    break;
                case "grid":
                    Imported();
                    double[] crop = Shapes["crop"];
                    // Even indices are x and odd indices are y; the crop [0,0, 10,0, 10,8, 0,8]
                    // gives the answers "0,8" (top left) and "10,0" (bottom right).
                    double[] xs = crop.Where((v, i) => i % 2 == 0).ToArray(), ys = crop.Where((v, i) => i % 2 == 1).ToArray();
                    Answer(Xy(xs.Min(), ys.Max()), Xy(xs.Max(), ys.Min()));
                    Show(Write("grid.nez", f => BL.GetGridPoints(5, 5, f)));
                    break;
                case "contourpoints":
                    // This case does not call Imported. It selects the POLYLINE entities on
                    // "Contours ..." layers, so it finds some only after terrain has drawn them;
                    // with none, the answer is an empty line.
                    var db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                    Answer(string.Join(" ", CadHost.Host.AllEntities(db).Where(e => e.DxfName == "POLYLINE" && (e.Layer ?? "").StartsWith("Contours ")).Select(e => e.Handle.ToString())));
                    Show(Write("contours.nez", f => BL.GetPointsFromContours(f)));
                    break;
                case "helpers":
                    Helpers();
                    break;
                default:
                    Console.WriteLine("Unknown job; the jobs are: " + string.Join(" ", AllJobs));
                    break;
            }
        }

        /// <summary>The drawing helpers: a layer, marks, polyline conversion and reversal, views.</summary>
        static void Helpers()
        {
            AcadAcCmColor magenta = BL.GetAcadAcCmColor(255, 0, 255);
            BL.ManagerLayer("Marks", magenta);
            double[] path = Shapes["path"];
            // The marks go at the path's first vertex, at z 0.
            double[] at = { path[0], path[1], 0 };
            BL.MakeCircleBlock(at, 1.5, magenta);
            BL.MakeCrossLineBlock(at, 4, Math.PI / 4, magenta);
            BL.MakeCrossMarkBlock(at, 2, 0, magenta);
            // The path is reversed, turned into a 3D polyline, reversed again and turned back, so
            // the two listings show the vertex order after one reversal and after two.
            AcadLWPolyline reversed = BL.Reverse2DPolyline(Draw("path"));
            Acad3DPolyline poly3d = BL.ConvertLWPolylineto3DPolyLine(reversed);
            Acad3DPolyline back3d = BL.Reverse3DPolyline(poly3d);
            AcadLWPolyline back = BL.Convert3DPolylinetoLWPolyLine(back3d);
            Console.WriteLine("Path reversed: " + Xy((double[])reversed.Coordinates) + "; as 3D and back: " + Xy((double[])back.Coordinates));
            // The printed direction is the one left by Top_View, the last view set.
            BL.SW_View();
            BL.Top_View();
            Console.WriteLine("View direction " + Xy((double[])BL.objACAD.ActiveDocument.ActiveViewport.Direction));
        }

        /// <summary>The answers to the host's next prompts, one a line.</summary>
        static void Answer(params string[] lines)
        {
            CadHost.Host.SetInput(new StringReader(string.Join("\n", lines) + "\n"));
        }

        /// <summary>The job runs on the imported points: import first if nothing is imported yet.</summary>
        static void Imported()
        {
            if (BL.htPointsGroup == null)
                Run("import");
        }

        /// <summary>The polyline of that role in the drawing, drawn anew if a job erased it.</summary>
        static AcadLWPolyline Draw(string name)
        {
            AcadLWPolyline pl;
            if (Drawn.TryGetValue(name, out pl))
            {
                try
                {
                    // HandleToObject throws COMException when the entity is no longer in the
                    // drawing; the polyline is then drawn again from Shapes.
                    BL.objACAD.ActiveDocument.HandleToObject(pl.Handle);
                    return pl;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
            }
            // Throws KeyNotFoundException when the polylines file had no line for this role, which
            // fails the job.
            double[] xyz = Shapes[name];
            pl = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(xyz);
            pl.Closed = Closed.Contains(name);
            // Layer 0 is the default here; the pad case moves its polyline to TAEC_Boundary
            // afterwards.
            pl.Layer = "0";
            Drawn[name] = pl;
            return pl;
        }

        static string Write(string name, Action<string> job)
        {
            string file = Path.Combine(outDir, name);
            // Deleting first makes Show report a job that wrote nothing, rather than showing a
            // file from an earlier run; File.Delete does nothing when the file is missing.
            File.Delete(file);
            job(file);
            return file;
        }

        static void Show(string file)
        {
            if (!File.Exists(file))
            {
                Console.WriteLine(file + ": not written");
                return;
            }
            string[] lines = File.ReadAllLines(file);
            Console.WriteLine(file + ": " + lines.Length + " lines");
            // Only the line count and the first four lines are shown.
            foreach (string line in lines.Take(4))
                Console.WriteLine("  " + line);
        }

        static IEnumerable<string> Layers(string prefix)
        {
            // Layer names are returned with the prefix cut off, so only names that start with it
            // are returned.
            return BL.objACAD.ActiveDocument.Layers.Cast<AcadLayer>().Select(l => l.Name).Where(n => n.StartsWith(prefix)).Select(n => n.Substring(prefix.Length));
        }

        /// <summary>The lowest ground level under the polyline's vertices.</summary>
        static double GroundMin(AcadLWPolyline pl)
        {
            double[] xy = (double[])pl.Coordinates;
            double min = double.MaxValue;
            // Steps over x,y pairs; the i + 1 < Length test skips a dangling odd value.
            for (int i = 0; i + 1 < xy.Length; i += 2)
            {
                double[] p = { xy[i], xy[i + 1], 0 };
                // A vertex counts only when GetPlaneInnerPoint returns true, and its level is then
                // read from p[2]; when no vertex counts, the result stays double.MaxValue.
                if (MathFunctions.GetPlaneInnerPoint(ref p, BL.TriangleList, BL.ScanRadius))
                    min = Math.Min(min, p[2]);
            }
            return min;
        }

        /// <summary>A point beside the polyline's extents, where a job draws its sections.</summary>
        static string Offset(AcadLWPolyline pl, double dx, double dy)
        {
            object low, high;
            pl.GetBoundingBox(out low, out high);
            // For extents (10,20)-(50,60) with dx 40 and dy 0, the answer is "90,20".
            return Xy(((double[])high)[0] + dx, ((double[])low)[1] + dy);
        }

        static string Xy(params double[] values)
        {
            // Values are rounded to three places in invariant form: 12.34567 becomes "12.346".
            return string.Join(",", values.Select(v => Math.Round(v, 3).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// One polyline a line: its role (pad, footing, profile, path, crop, breakline...), "closed"
        /// for a closed one, then its vertices x,y (a breakline's x,y,z).
        /// </summary>
        static void ReadPolylines(string file)
        {
            // Blank lines and lines starting with # are skipped.
            foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                string name = words[0];
                words.RemoveAt(0);
                // Every line needs at least one word after its role, or words[0] throws.
                if (words[0] == "closed")
                {
                    Closed.Add(name);
                    words.RemoveAt(0);
                }
                // For example, "pad closed 0,0 10,0 10,5" gives Shapes["pad"] = 0,0,10,0,10,5 and
                // adds pad to Closed; a repeated role keeps the last line's vertices.
                Shapes[name] = words.SelectMany(w => w.Split(',')).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            }
        }

        /// <summary>Polylines made from the points' extents, at the same places as in polylines.txt.</summary>
        static void MakePolylines()
        {
            double min, max;
            List<Point> points = BL.ImportPointsFromFile(pointsFile, "PNEZD", ',', new BackgroundWorker(), out min, out max);
            double x0 = points.Min(p => p.X), y0 = points.Min(p => p.Y), w = points.Max(p => p.X) - x0, h = points.Max(p => p.Y) - y0;
            // Even entries are fractions of the width and odd entries fractions of the height:
            // with x from 1000 to 1200 and y from 500 to 600, the pair 0.38,0.38 becomes 1076,538.
            Func<double[], double[]> at = f => f.Select((v, i) => i % 2 == 0 ? x0 + v * w : y0 + v * h).ToArray();
            Shapes["pad"] = at(new[] { 0.38, 0.38, 0.62, 0.38, 0.62, 0.58, 0.38, 0.58 });
            Shapes["footing"] = at(new[] { 0.72, 0.22, 0.78, 0.22, 0.78, 0.28, 0.72, 0.28 });
            Shapes["profile"] = at(new[] { 0.05, 0.15, 0.5, 0.3, 0.95, 0.7 });
            Shapes["path"] = at(new[] { 0.1, 0.85, 0.5, 0.8, 0.9, 0.88 });
            Shapes["crop"] = at(new[] { 0.08, 0.08, 0.32, 0.08, 0.32, 0.3, 0.08, 0.3 });
            // The profile and path stay open polylines.
            Closed.UnionWith(new[] { "pad", "footing", "crop" });
        }
    }
}
