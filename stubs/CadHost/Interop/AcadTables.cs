// Stand-in for the CAD host: the COM view of the drawing's named styles (text and dimension
// styles, line types) and groups. A new drawing has the Standard styles and the CONTINUOUS line
// type; line types are loaded by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD
{
    public partial class AcadDocument
    {
        readonly AcadNamedStyles<AcadTextStyle> textStyles = new AcadNamedStyles<AcadTextStyle>();
        readonly AcadNamedStyles<AcadDimStyle> dimStyles = new AcadNamedStyles<AcadDimStyle>();
        readonly AcadGroups groups = new AcadGroups();

        public AcadNamedStyles<AcadTextStyle> TextStyles { get { return textStyles; } }
        public AcadNamedStyles<AcadDimStyle> DimStyles { get { return dimStyles; } }
        public AcadLineTypes Linetypes { get { return new AcadLineTypes(Database); } }
        public AcadGroups Groups { get { return groups; } }
    }

    /// <summary>A style known by its name.</summary>
    public abstract partial class AcadNamedStyle
    {
        public string Name { get; internal set; }
    }

    public partial class AcadTextStyle : AcadNamedStyle
    {
    }

    public partial class AcadDimStyle : AcadNamedStyle
    {
    }

    /// <summary>The styles of one kind; Standard is there from the start.</summary>
    public partial class AcadNamedStyles<T> : IEnumerable where T : AcadNamedStyle, new()
    {
        readonly List<T> styles = new List<T> { new T { Name = "Standard" } };

        public int Count { get { return styles.Count; } }

        public T Item(object index)
        {
            return ComCollection.Item(styles, index, s => s.Name);
        }

        public T Add(string name)
        {
            var style = styles.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            if (style == null)
                styles.Add(style = new T { Name = name });
            return style;
        }

        public IEnumerator GetEnumerator() { return styles.ToList().GetEnumerator(); }
    }

    /// <summary>The line type table of the drawing.</summary>
    public partial class AcadLineTypes : IEnumerable
    {
        readonly Database db;

        internal AcadLineTypes(Database db)
        {
            this.db = db;
        }

        LinetypeTable Table { get { return (LinetypeTable)db.LinetypeTableId.Target; } }

        public int Count { get { return Table.Count(); } }

        /// <summary>Loads the named line type; one already loaded fails, as in the host.</summary>
        public void Load(string name, string fileName)
        {
            if (Table.Has(name))
                throw new COMException("Duplicate record name");
            Table.Add(new LinetypeTableRecord { Name = name });
        }

        public IEnumerator GetEnumerator()
        {
            return Table.Select(id => ((SymbolTableRecord)id.Target).Name).ToList().GetEnumerator();
        }
    }

    public partial class AcadGroups : IEnumerable
    {
        readonly List<AcadGroup> groups = new List<AcadGroup>();

        public int Count { get { return groups.Count; } }

        public AcadGroup Item(object index)
        {
            return ComCollection.Item(groups, index, g => g.Name);
        }

        public AcadGroup Add(string name)
        {
            if (groups.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("Duplicate record name");
            var group = new AcadGroup(this, name);
            groups.Add(group);
            return group;
        }

        internal void Remove(AcadGroup group)
        {
            groups.Remove(group);
        }

        public IEnumerator GetEnumerator() { return groups.ToList().GetEnumerator(); }
    }

    /// <summary>A named group of entities of the drawing.</summary>
    public partial class AcadGroup : IEnumerable
    {
        readonly AcadGroups owner;
        readonly List<AcadEntity> items = new List<AcadEntity>();

        internal AcadGroup(AcadGroups owner, string name)
        {
            this.owner = owner;
            Name = name;
        }

        public string Name { get; set; }
        public int Count { get { return items.Count(e => !e.Target.IsErased); } }

        public AcadEntity Item(object index)
        {
            return items.Where(e => !e.Target.IsErased).ElementAt(Convert.ToInt32(index));
        }

        public void AppendItems(object objects)
        {
            foreach (AcadEntity e in (Array)objects)
                if (!items.Contains(e))
                    items.Add(e);
        }

        public void Highlight(bool highlight) { }

        /// <summary>Removes the group; its entities stay in the drawing.</summary>
        public void Delete()
        {
            owner.Remove(this);
        }

        public IEnumerator GetEnumerator() { return items.Where(e => !e.Target.IsErased).ToList().GetEnumerator(); }
    }
}
