// Stand-in for the CAD host: the application, its documents and their editor.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        static readonly DocumentCollection documents = new DocumentCollection();
        static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static DocumentCollection DocumentManager { get { return documents; } }

        /// <summary>The COM view of the application (the same one that new AcadApplicationClass() reaches).</summary>
        public static object AcadApplication { get { return global::AutoCAD.AcadApplication.Instance; } }

        public static object GetSystemVariable(string name)
        {
            object value;
            return systemVariables.TryGetValue(name, out value) ? value : SystemVariableDefault(name);
        }

        public static void SetSystemVariable(string name, object value)
        {
            systemVariables[name] = SystemVariableValue(name, value);
            OnSystemVariableChanged(name, true);
        }

        /// <summary>
        /// This stub writes the message to the console and returns at once, unlike AutoCAD, which
        /// shows a modal alert dialog.
        /// </summary>
        public static void ShowAlertDialog(string message)
        {
            Console.WriteLine("** " + message);
        }
    }

    public partial class DocumentCollection : IEnumerable
    {
        internal readonly List<Document> Documents = new List<Document>();

        public Document MdiActiveDocument { get; set; }
        public int Count { get { return Documents.Count; } }

        internal Document Add(Database db, string name)
        {
            var doc = new Document(db, name);
            Documents.Add(doc);
            MdiActiveDocument = doc;
            return doc;
        }

        public IEnumerator GetEnumerator() { return Documents.GetEnumerator(); }
    }

    public partial class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }

    public partial class Document
    {
        internal Document(Database db, string name)
        {
            Database = db;
            Name = name;
            Editor = new Editor(this);
            UserData = new Hashtable();
        }

        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
        public string Name { get; internal set; }
        public Hashtable UserData { get; private set; }
        public TransactionManager TransactionManager { get { return Database.TransactionManager; } }

        /// <summary>
        /// The lock this stub returns locks nothing and does nothing on Dispose, unlike AutoCAD,
        /// which keeps the document locked until the lock is disposed.
        /// </summary>
        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }

        /// <summary>Queues the string as typed input: each space or newline is an Enter.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            CadHost.Host.Send(command);
        }
    }
}
