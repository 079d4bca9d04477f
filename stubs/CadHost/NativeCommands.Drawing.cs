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

        /// <summary>
        /// The host's own selection prompt: answers (all, last, previous, handles or a point on an
        /// entity) add to the selection until Enter; each is reported as a selection operation.
        /// </summary>
        internal static PromptSelectionResult SelectObjects(string prompt)
        {
            var ed = ActiveEditor;
            var options = new PromptSelectionOptions { MessageForAdding = prompt };
            ed.SelectionStarting(options);
            var monitor = CommandLineMonitorServices.Instance().GetCommandLineMonitor(ed.Document);
            var ids = new List<ObjectId>();
            while (true)
            {
                string line = AskPrompt(prompt);
                if (line == null)
                    return ed.SelectionEnded(null, new PromptSelectionResult { Status = PromptStatus.Cancel });
                if (line.Length == 0)
                    break;
                var picked = Select(ActiveDatabase, line, null);
                monitor.OnSelectOperation(line, picked);
                ids.AddRange(picked.Where(i => !ids.Contains(i)));
                Console.WriteLine(picked.Count + " found, " + ids.Count + " total");
            }
            if (ids.Count == 0)
                return ed.SelectionEnded(null, new PromptSelectionResult { Status = PromptStatus.Error });
            PreviousSelection = ids;
            return ed.SelectionEnded(null, new PromptSelectionResult { Status = PromptStatus.OK, Value = new SelectionSet(ids) });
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
