// Stand-in for the CAD host: its FLATTEN command, which puts the chosen objects flat on the plan
// (every Z set to 0), with its prompts answered from the input lines.
using System;
using Autodesk.AutoCAD.Geometry;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Registers FLATTEN (called when a drawing is opened).</summary>
        internal static void AddFlattenNative()
        {
            AddNative("FLATTEN", Flatten);
            Commands["FLATTEN"].TakesPickfirst = true;
        }

        static void Flatten()
        {
            Console.WriteLine("Select objects to convert to 2d...");
            var chosen = ReadSelection("Select objects: ");
            if (chosen == null || Ask("Remove hidden lines? <No>: ") == null)
                return;
            foreach (var e in chosen)
                global::AutoCAD.ComGeometry.Transform(e, p => new Point3d(p.X, p.Y, 0), 0, false, 1);
            Console.WriteLine(chosen.Count + " object(s) flattened.");
        }
    }
}
