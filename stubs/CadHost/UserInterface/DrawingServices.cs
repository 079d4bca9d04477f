// Stand-in for the CAD host: what the file tabs, layout tabs, quick views and command line hints
// read of a drawing: its dictionaries (layouts, visual styles), its dimension styles, the order
// and selection of its layout tabs, its named views' categories, and the events of documents,
// databases and plotting. The console draws nothing, so thumbnails are empty, and a drawing is
// never partially opened or read-only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public ObjectId Value { get; private set; }

        public static explicit operator DictionaryEntry(DBDictionaryEntry entry)
        {
            return new DictionaryEntry(entry.Key, entry.Value);
        }
    }

    /// <summary>A named dictionary of the drawing: its entries by name, in order.</summary>
    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        readonly Func<IEnumerable<DBDictionaryEntry>> entries;

        internal DBDictionary(string name, Func<IEnumerable<DBDictionaryEntry>> entries)
        {
            Name = name;
            this.entries = entries;
        }

        internal string Name { get; private set; }

        public int Count
        {
            get { return entries().Count(); }
        }

        public ObjectId GetAt(string key)
        {
            foreach (DBDictionaryEntry entry in entries())
            {
                if (string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase))
                    return entry.Value;
            }
            throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound);
        }

        public bool Contains(string key)
        {
            return entries().Any(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(ObjectId id)
        {
            return entries().Any(e => e.Value == id);
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            return entries().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A visual style: how a viewport shades the drawing.</summary>
    public partial class DBVisualStyle : DBObject
    {
        public string Name { get; set; }
    }

    public partial class DimStyleTable : SymbolTable
    {
    }

    public partial class DimStyleTableRecord : SymbolTableRecord
    {
    }

    public partial class ObjectErasedEventArgs : EventArgs
    {
        public DBObject DBObject { get; internal set; }
        public bool Erased { get; internal set; }
    }

    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public class DatabaseIOEventArgs : EventArgs
    {
        public DatabaseIOEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public partial class Database
    {
        readonly List<ObjectId> layoutOrder = new List<ObjectId>();

        /// <summary>Raised after the drawing was saved; the stand-in writes no drawing files, so never.</summary>
        public event DatabaseIOEventHandler SaveComplete;

        /// <summary>Raised when an object changes or is erased; the stand-in does not watch objects, so never.</summary>
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;

        public bool IsPartiallyOpened
        {
            get { return false; }
        }

        public bool IsDisposed
        {
            get { return false; }
        }

        /// <summary>The layouts by name; the entries follow the drawing's layouts.</summary>
        public ObjectId LayoutDictionaryId
        {
            get { return NamedDictionary("LAYOUTS", () => Layouts.Select(l => new DBDictionaryEntry(l.LayoutName, l.ObjectId))); }
        }

        /// <summary>The visual styles of a new drawing.</summary>
        public ObjectId VisualStyleDictionaryId
        {
            get
            {
                DBDictionary styles = Objects.OfType<DBDictionary>().FirstOrDefault(d => d.Name == "VISUALSTYLES");
                if (styles != null)
                    return styles.ObjectId;
                List<DBDictionaryEntry> entries = new List<DBDictionaryEntry>();
                foreach (string name in new[] { "2dWireframe", "Conceptual", "Hidden", "Realistic", "Shaded", "Wireframe" })
                    entries.Add(new DBDictionaryEntry(name, Register(new DBVisualStyle { Name = name }).ObjectId));
                return NamedDictionary("VISUALSTYLES", () => entries);
            }
        }

        public ObjectId DimStyleTableId
        {
            get
            {
                DimStyleTable table = Objects.OfType<DimStyleTable>().FirstOrDefault();
                if (table == null)
                {
                    table = Register(new DimStyleTable());
                    table.Add(new DimStyleTableRecord { Name = "Standard" });
                }
                return table.ObjectId;
            }
        }

        ObjectId NamedDictionary(string name, Func<IEnumerable<DBDictionaryEntry>> entries)
        {
            DBDictionary dictionary = Objects.OfType<DBDictionary>().FirstOrDefault(d => d.Name == name);
            if (dictionary == null)
                dictionary = Register(new DBDictionary(name, entries));
            return dictionary.ObjectId;
        }

        /// <summary>The tab position of a layout: model space is 0, then the layouts as they were made or moved.</summary>
        internal int LayoutTabOrder(Layout layout)
        {
            List<Layout> layouts = Layouts;
            List<Layout> ordered = layouts.Where(l => l.ModelType).ToList();
            ordered.AddRange(layoutOrder.Select(id => layouts.FirstOrDefault(l => l.ObjectId == id)).Where(l => l != null && !l.ModelType));
            ordered.AddRange(layouts.Where(l => !l.ModelType && !layoutOrder.Contains(l.ObjectId)));
            return ordered.IndexOf(layout);
        }

        /// <summary>Moves the selected paper layouts, in their order, to a tab position.</summary>
        internal void MoveSelectedLayouts(int tabIndex)
        {
            List<Layout> paper = Layouts.Where(l => !l.ModelType).OrderBy(l => l.TabOrder).ToList();
            List<Layout> moved = paper.Where(l => l.TabSelected).ToList();
            if (moved.Count == 0)
                return;
            List<Layout> rest = paper.Except(moved).ToList();
            int before = paper.Take(Math.Max(tabIndex - 1, 0)).Count(l => !l.TabSelected);
            rest.InsertRange(Math.Min(before, rest.Count), moved);
            layoutOrder.Clear();
            layoutOrder.AddRange(rest.Select(l => l.ObjectId));
            LayoutManager.Current.OnLayoutsReordered();
        }
    }

    public partial class Layout
    {
        public int TabOrder
        {
            get { return Database == null ? 0 : Database.LayoutTabOrder(this); }
        }

        public bool TabSelected { get; set; }

        /// <summary>The console captures no thumbnails.</summary>
        public Bitmap Thumbnail
        {
            get { return null; }
        }
    }

    public partial class LayoutEventArgs
    {
        public ObjectId Id
        {
            get { return LayoutId; }
        }
    }

    public partial class LayoutManager
    {
        static EventHandler layoutsRefresh;

        /// <summary>Raised when the layouts are read again; the stand-in never reads them again.</summary>
        public event EventHandler LayoutsRefresh { add { layoutsRefresh += value; } remove { layoutsRefresh -= value; } }

        public void RenameLayout(string oldName, string newName)
        {
            Layout layout = Db.Layouts.FirstOrDefault(l => string.Equals(l.LayoutName, oldName, StringComparison.OrdinalIgnoreCase));
            if (layout == null || layout.ModelType)
                throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound);
            if (!GetLayoutId(newName).IsNull)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Duplicate layout name " + newName);
            layout.LayoutName = newName;
            if (string.Equals(Db.CurrentLayout, oldName, StringComparison.OrdinalIgnoreCase))
                Db.CurrentLayout = newName;
            if (layoutRenamed != null)
                layoutRenamed(this, new LayoutRenamedEventArgs { Name = oldName, NewName = newName, LayoutId = layout.ObjectId });
        }

        internal void OnLayoutsReordered()
        {
            if (layoutsReordered != null)
                layoutsReordered(this, EventArgs.Empty);
        }
    }

    public partial class ViewTableRecord
    {
        /// <summary>The show motion sequence the view belongs to; empty for none.</summary>
        public string CategoryName { get; set; } = "";

        public Bitmap Thumbnail { get; set; }
    }

    public partial struct ObjectId
    {
        public DBObject Open(OpenMode mode)
        {
            if (Target == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound);
            return Target;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentBeginCloseEventArgs : EventArgs
    {
        public void Veto()
        {
            Vetoed = true;
        }

        internal bool Vetoed { get; private set; }
    }

    public delegate void DocumentBeginCloseEventHandler(object sender, DocumentBeginCloseEventArgs e);

    public partial class Document
    {
        /// <summary>Raised before the document closes and when its view changes; the stand-in's one document is never closed and has no view.</summary>
        public event DocumentBeginCloseEventHandler BeginDocumentClose;
        public event EventHandler ViewChanged;

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsDisposed
        {
            get { return false; }
        }
    }

    public partial class DocumentCollection
    {
        public Document CurrentDocument
        {
            get { return MdiActiveDocument; }
        }
    }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    public enum PlotType
    {
        Plot,
        Preview,
        BackgroundPackaging,
        BackgroundPlot
    }

    public class BeginPlotEventArgs : EventArgs
    {
        public BeginPlotEventArgs(PlotType plotType)
        {
            PlotType = plotType;
        }

        public PlotType PlotType { get; private set; }
    }

    public class EndPlotEventArgs : EventArgs
    {
    }

    public delegate void BeginPlotEventHandler(object sender, BeginPlotEventArgs e);
    public delegate void EndPlotEventHandler(object sender, EndPlotEventArgs e);

    /// <summary>The host's plot events; the stand-in's plot engine raises none.</summary>
    public class PlotReactorManager
    {
        public event BeginPlotEventHandler BeginPlot;
        public event EndPlotEventHandler EndPlot;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DBObject
    {
        /// <summary>Ends an Open; objects stay in memory, so there is nothing to write back.</summary>
        public void Close()
        {
        }
    }
}
