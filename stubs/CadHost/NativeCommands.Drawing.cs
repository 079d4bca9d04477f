// Stand-in for the CAD host: its own LINE, CIRCLE and ERASE commands (asking through the editor's
// prompts, so that what they ask and are answered is reported as the host reports it), a system
// variable typed at the command line, and the point a pick at an entity is given by.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.PreviousInput;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Registers LINE, CIRCLE and ERASE (called when a drawing is opened).</summary>
        internal static void AddDrawingNatives()
        {
            AddNative("LINE", LineCommand);
            AddNative("CIRCLE", CircleCommand);
            AddNative("ERASE", EraseCommand);
            Commands["ERASE"].TakesPickfirst = true;
        }

        static Editor ActiveEditor { get { return Application.DocumentManager.MdiActiveDocument.Editor; } }

        static void Draw(Entity e)
        {
            ((BlockTableRecord)ActiveDatabase.CurrentSpaceId.Target).AppendEntity(e);
        }

        static void LineCommand()
        {
            var first = ActiveEditor.GetPoint("Specify first point: ");
            if (first.Status != PromptStatus.OK)
                return;
            Point3d from = first.Value;
            Application.SetSystemVariable("LASTPOINT", from);
            while (true)
            {
                var next = ActiveEditor.GetPoint(new PromptPointOptions("Specify next point or [Undo]: ") { UseBasePoint = true, BasePoint = from });
                if (next.Status != PromptStatus.OK)
                    return;
                Draw(new Line(from, next.Value));
                from = next.Value;
                Application.SetSystemVariable("LASTPOINT", from);
            }
        }

        static void CircleCommand()
        {
            var center = ActiveEditor.GetPoint("Specify center point for circle: ");
            if (center.Status != PromptStatus.OK)
                return;
            Application.SetSystemVariable("LASTPOINT", center.Value);
            var radius = ActiveEditor.GetDouble("Specify radius of circle: ");
            if (radius.Status != PromptStatus.OK || radius.Value <= 0)
                return;
            Draw(new Circle(center.Value, Vector3d.ZAxis, radius.Value));
        }

        static void EraseCommand()
        {
            var chosen = SelectObjects("Select objects: ");
            if (chosen.Status != PromptStatus.OK)
                return;
            foreach (var id in chosen.Value.GetObjectIds())
                ((Entity)id.Target).Erase();
        }

        /// <summary>Before a command that takes the pick-first set starts, the set that is there is reported.</summary>
        static void ReportPickfirst()
        {
            var implied = ActiveEditor.SelectImplied();
            if (implied.Status == PromptStatus.OK)
                CommandLineMonitorServices.Instance().GetCommandLineMonitor(ActiveEditor.Document).OnPickfirst(ActiveEditor, implied.Value);
        }

        /// <summary>
        /// The host's own selection: the pick-first set when one is set, which the command takes
        /// (and clears) instead of asking; else the editor's prompt, whose answers add to the
        /// selection until Enter.
        /// </summary>
        internal static PromptSelectionResult SelectObjects(string prompt)
        {
            var implied = ActiveEditor.SelectImplied();
            if (implied.Status != PromptStatus.OK)
                return ActiveEditor.GetSelection(new PromptSelectionOptions { MessageForAdding = prompt });
            ActiveEditor.SetImpliedSelection((ObjectId[])null);
            PreviousSelection = implied.Value.GetObjectIds().ToList();
            return implied;
        }

        /// <summary>
        /// A name typed at the command line that is a system variable's asks its new value and
        /// sets it, outside any command, as the host does. False when the name is no variable.
        /// </summary>
        internal static bool SetVariableTyped(string name)
        {
            object old = Application.GetSystemVariable(name);
            if (old == null)
                return false;
            string text = Ask("Enter new value for " + name.ToUpperInvariant() + " <" + Convert.ToString(old, CultureInfo.InvariantCulture) + ">: ");
            if (string.IsNullOrEmpty(text))
                return true;
            try
            {
                Application.SetSystemVariable(name, old is Point3d ? (object)ParsePoint(text) : Convert.ChangeType(text, old.GetType(), CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                Console.WriteLine("Invalid value \"" + text + "\".");
            }
            return true;
        }

        /// <summary>A point on the entity where a pick selects it: a line's middle, a point of a circle's edge, else its first point.</summary>
        internal static Point3d PickPoint(Entity e)
        {
            var line = e as Line;
            if (line != null)
                return new Point3d((line.StartPoint.X + line.EndPoint.X) / 2, (line.StartPoint.Y + line.EndPoint.Y) / 2, (line.StartPoint.Z + line.EndPoint.Z) / 2);
            var circle = e as Circle;
            if (circle != null)
                return circle.Center + new Vector3d(circle.Radius, 0, 0);
            return e.ListPoints().FirstOrDefault();
        }
    }
}
