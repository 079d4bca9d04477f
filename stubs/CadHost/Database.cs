// Stand-in for the CAD host: the database and its symbol tables, in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database : IDisposable
    {
        long nextHandle = 0x20;
        readonly TransactionManager transactionManager = new TransactionManager();

        public Database() : this(true, true)
        {
        }

        /// <summary>
        /// Both flags are ignored here: every database gets model space, paper space and layer 0,
        /// whereas AutoCAD builds an empty database when buildDefaultDrawing is false.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            var blocks = Register(new BlockTable());
            var layers = Register(new LayerTable());
            Register(new RegAppTable());
            BlockTableId = blocks.ObjectId;
            LayerTableId = layers.ObjectId;
            var model = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            blocks.Add(model);
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            var zero = new LayerTableRecord { Name = "0" };
            layers.Add(zero);
            Clayer = zero.ObjectId;
            CurrentSpaceId = model.ObjectId;
        }

        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId RegAppTableId { get { return Objects.OfType<RegAppTable>().First().ObjectId; } }
        public ObjectId Clayer { get; set; }
        public ObjectId CurrentSpaceId { get; set; }
        public string Filename { get; internal set; }
        public TransactionManager TransactionManager { get { return transactionManager; } }

        /// <summary>Every object of this database in the order it was made.</summary>
        internal List<DBObject> Objects = new List<DBObject>();

        internal T Register<T>(T obj) where T : DBObject
        {
            obj.Database = this;
            if (obj.Handle.Value == 0)
                obj.Handle = new Handle(nextHandle++);
            else
                nextHandle = Math.Max(nextHandle, obj.Handle.Value + 1);
            Objects.Add(obj);
            return obj;
        }

        public BlockTableRecord ModelSpaceRecord
        {
            get { return (BlockTableRecord)((BlockTable)BlockTableId.Target)[BlockTableRecord.ModelSpace].Target; }
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int reserved)
        {
            var obj = Objects.FirstOrDefault(o => o.Handle.Value == handle.Value);
            if (obj == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound);
            return obj.ObjectId;
        }

        /// <summary>
        /// Disposing does nothing in this stub; in AutoCAD it frees the database.
        /// </summary>
        public void Dispose() { }
    }

    public partial class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public partial class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly List<SymbolTableRecord> Records = new List<SymbolTableRecord>();

        public bool Has(string name)
        {
            return Find(name) != null;
        }

        public bool Has(ObjectId id)
        {
            return Records.Any(r => r.ObjectId == id);
        }

        public ObjectId this[string name]
        {
            get
            {
                var r = Find(name);
                if (r == null)
                    throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound);
                return r.ObjectId;
            }
        }

        internal SymbolTableRecord Find(string name)
        {
            return Records.FirstOrDefault(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ObjectId Add(SymbolTableRecord record)
        {
            Database.Register(record);
            record.OwnerId = ObjectId;
            Records.Add(record);
            (record as BlockTableRecord)?.AppendPending();
            return record.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            // Erased records are left out here, while AutoCAD's symbol table enumeration includes
            // them, so callers there check IsErased.
            return Records.Where(r => !r.IsErased).Select(r => r.ObjectId).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class BlockTable : SymbolTable
    {
    }

    public partial class LayerTable : SymbolTable
    {
    }

    public partial class RegAppTable : SymbolTable
    {
    }

    public partial class RegAppTableRecord : SymbolTableRecord
    {
    }

    public partial class LayerTableRecord : SymbolTableRecord
    {
        public LayerTableRecord()
        {
            Color = Color.FromColorIndex(ColorMethod.ByAci, 7);
        }

        public Color Color { get; set; }
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
    }

    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";

        internal readonly List<Entity> Entities = new List<Entity>();

        public ObjectId AppendEntity(Entity entity)
        {
            // A block not yet in a database keeps the entity until it is added (AppendPending).
            if (Database == null)
            {
                // AutoCAD throws when the block is not in a database; this stub holds the entity
                // instead.
                Entities.Add(entity);
                return ObjectId.Null;
            }
            Database.Register(entity);
            entity.OwnerId = ObjectId;
            if (entity.Layer == null)
                entity.Layer = ((LayerTableRecord)Database.Clayer.Target).Name;
            Entities.Add(entity);
            Database.OnObjectAppended(entity);
            return entity.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return Entities.Where(e => !e.IsErased).Select(e => e.ObjectId).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 192,
        ByBlock = 193,
        ByColor = 194,
        ByAci = 195,
        None = 200
    }

    public partial class Color
    {
        public ColorMethod ColorMethod { get; private set; }
        public short ColorIndex { get; private set; }

        public static Color FromColorIndex(ColorMethod method, short index)
        {
            return new Color { ColorMethod = method, ColorIndex = index };
        }
    }
}
