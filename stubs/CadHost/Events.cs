// Stand-in for the CAD host: the events of the document collection and of the database that the
// plug-ins handle.
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class DocumentCollectionEventArgs : EventArgs
    {
        public Document Document { get; internal set; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class DocumentDestroyedEventArgs : EventArgs
    {
        public string FileName { get; internal set; }
    }

    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);

    /// <summary>The stand-in holds one document for the whole session: it is never switched or closed.</summary>
    public partial class DocumentCollection
    {
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentDestroyedEventHandler DocumentDestroyed;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class ObjectEventArgs : EventArgs
    {
        public DBObject DBObject { get; internal set; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public partial class Database
    {
        /// <summary>Raised for each entity added to a block of this database.</summary>
        public event ObjectEventHandler ObjectAppended;

        internal void OnObjectAppended(DBObject obj)
        {
            if (ObjectAppended != null)
                ObjectAppended(this, new ObjectEventArgs { DBObject = obj });
        }
    }
}
