using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using CadHost;
using GARDENIA.BIM;

namespace GARDENIA.Tests
{
    /// <summary>
    /// Works GARDENIA as a user does: opens a copy of a drawing of Data/ in the host, runs CUTFILL
    /// first, types the prompt answers and answers the dialogs that a command opens, in order.
    /// </summary>
    internal static class PlanDriver
    {
        public static readonly string Data = FindData(AppDomain.CurrentDomain.BaseDirectory);

        static PlanDriver()
        {
            Host.Load(typeof(MenuCommands).Assembly);
        }

        static string FindData(string dir)
        {
            while (!System.IO.File.Exists(Path.Combine(dir, "Data", "TopDefPlan.dxf")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(dir, "Data");
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gardenia-plan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Opens a copy of the drawing (in a new folder) and runs CUTFILL on it.</summary>
        public static Database Open(string drawing)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string copy = Path.Combine(NewFolder(), drawing);
            System.IO.File.Copy(Path.Combine(Data, drawing), copy);
            var db = Host.Open(copy).Database;
            MenuCommands.IsBoundary = false;
            MenuCommands.ByPL = null;
            Host.SetInput(new StringReader(""));
            Host.Execute("CUTFILL");
            return db;
        }

        /// <summary>The lines that the user types at the prompts that follow.</summary>
        public static void Type(params string[] lines)
        {
            Host.SetInput(new StringReader(string.Join("\n", lines) + "\n"));
        }

        /// <summary>The handle of the entity of the layer, the n-th in drawing order.</summary>
        public static string Handle(Database db, string layer, int n = 0)
        {
            return Host.AllEntities(db).Where(e => e.Layer == layer).ElementAt(n).Handle.ToString();
        }

        /// <summary>Runs the command, answering in order the modal dialogs that it opens.</summary>
        public static void Run(string command, params Action<Form>[] answers)
        {
            int next = 0;
            Form seen = null;
            var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (top == null || top == seen || next >= answers.Length)
                    return;
                seen = top;
                answers[next++](top);
            };
            timer.Start();
            try
            {
                Host.Execute(command);
            }
            finally
            {
                timer.Dispose();
            }
            if (next != answers.Length)
                throw new InvalidOperationException(next + " of " + answers.Length + " dialogs came up");
        }

        static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T && match((T)c))
                    return (T)c;
                T found = Find(c, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Clicks the button of that text (Yes, No, OK...).</summary>
        public static Action<Form> Click(string text)
        {
            return f => Find<Button>(f, b => b.Text.Replace("&", "") == text).PerformClick();
        }

        /// <summary>Clicks OK the given number of times, on one message box after the other.</summary>
        public static Action<Form>[] Ok(int times)
        {
            return Enumerable.Repeat(Click("OK"), times).ToArray();
        }

        /// <summary>Types the file name into a file dialog and confirms it.</summary>
        public static Action<Form> File(string path)
        {
            return f =>
            {
                Find<ComboBox>(f, c => c.DropDownStyle != ComboBoxStyle.DropDownList && c.Visible).Text = path;
                Find<Button>(f, b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            };
        }

        /// <summary>Fills the text fields of a dialog, top to bottom, and clicks OK.</summary>
        public static Action<Form> Fields(params string[] texts)
        {
            return f =>
            {
                var boxes = f.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<TextBox>()).ToList();
                for (int i = 0; i < texts.Length; i++)
                    boxes[i].Text = texts[i];
                Click("OK")(f);
            };
        }

        public static Action<Form>[] Then(params object[] steps)
        {
            return steps.SelectMany(s => s as Action<Form>[] ?? new[] { (Action<Form>)s }).ToArray();
        }
    }
}
