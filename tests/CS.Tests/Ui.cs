using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CS;

namespace CS.Tests
{
    /// <summary>
    /// Drives the program as a user would: opens a project window on a fresh settings folder,
    /// answers the dialogs it opens, and reaches its handlers and controls by name.
    /// </summary>
    internal static class Ui
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cs-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A main window on a new project "road" in its own folder, loaded as Form1_Load and the
        /// wizard do it, with the shipped settings seed.
        /// </summary>
        public static frmCrossSec NewProjectWindow()
        {
            string dir = NewFolder();
            System.IO.File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CSData.xml"), Path.Combine(dir, "CSData.xml"));
            frmCrossSec.AppDataPath = dir;
            frmCrossSec.dsApplicationSettings = new CSData();
            CallStatic(typeof(frmCrossSec), "LoadAppData");
            frmCrossSec form = new frmCrossSec();
            FirstPage wizard = new FirstPage();
            Field<TextBox>(wizard, "txtName").Text = "road";
            Field<TextBox>(wizard, "txtLocation").Text = dir;
            Call(wizard, "btnCreate_Click", null, EventArgs.Empty);
            frmCrossSec.drProj = frmCrossSec.dsCSData.Project[0];
            Call(form, "FormControlsSettings");
            return form;
        }

        public static T Field<T>(object owner, string name)
        {
            return Field<T>(owner, owner.GetType(), name);
        }

        public static T Field<T>(object owner, Type type, string name)
        {
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object CallStatic(Type type, string name, params object[] args)
        {
            return Invoke(type, null, name, args);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return Invoke(owner.GetType(), owner, name, args);
        }

        private static object Invoke(Type type, object owner, string name, object[] args)
        {
            MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == name && x.GetParameters().Length == (args == null ? 0 : args.Length));
            try
            {
                return m.Invoke(owner, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Runs 'act' while answering, in order, the modal dialogs it opens: each answer gets the
        /// dialog form once it is up (a message box, a file dialog, an input box...).
        /// </summary>
        public static void Answering(Action act, params Action<Form>[] answers)
        {
            int next = 0;
            Form seen = null;
            Timer timer = new Timer();
            timer.Interval = 50;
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
                act();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            if (next != answers.Length)
                throw new InvalidOperationException(next + " of " + answers.Length + " dialogs came up");
        }

        /// <summary>
        /// Starts the process with the Start Process dialog set by 'options', waits for the run and
        /// answers its closing message; returns the lines of the CSV. Append Drains stays ticked
        /// as the dialog opens, though no chainage has a drain template.
        /// </summary>
        public static string[] StartProcess(frmCrossSec form, Action<Form> options)
        {
            BackgroundWorker worker = Ui.Field<BackgroundWorker>(form, "bgWorkerCSGeneration");
            Ui.Answering(() =>
            {
                Ui.Call(form, "startProcessToolStripMenuItem_Click", null, EventArgs.Empty);
                while (worker.IsBusy)
                    Application.DoEvents();
            }, f =>
            {
                Ui.Field<CheckBox>(f, "chkSBPRoundingRequired").Checked = false;
                options(f);
                Ui.Field<Button>(f, "btnStart").PerformClick();
            }, Ui.Click("OK"));
            return System.IO.File.ReadAllLines(Path.Combine(frmCrossSec.ProjectLocation, "road.csv"));
        }

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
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

        /// <summary>Clicks the dialog button whose text, without its '&amp;', is 'text'.</summary>
        public static Action<Form> Click(string text)
        {
            return f => Find<Button>(f, b => b.Text.Replace("&", "") == text).PerformClick();
        }

        /// <summary>Types 'path' as the file name of a file dialog and confirms it.</summary>
        public static Action<Form> File(string path)
        {
            return f =>
            {
                Find<ComboBox>(f, c => c.DropDownStyle != ComboBoxStyle.DropDownList && c.Visible).Text = path;
                Find<Button>(f, b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            };
        }

        /// <summary>Types 'text' into an input box and clicks OK.</summary>
        public static Action<Form> Type(string text)
        {
            return f =>
            {
                Find<TextBox>(f, t => true).Text = text;
                Click("OK")(f);
            };
        }
    }
}
