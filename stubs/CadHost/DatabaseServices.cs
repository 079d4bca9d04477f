// Stand-in for the CAD host: the drawing database (objects, ids, handles, tables, XData,
// transactions). One in-memory model; the COM view wraps these same objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
        ForNotify = 2
    }

    public partial struct Handle
    {
        public long Value;

        public Handle(long value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString("X");
        }
    }

    public partial struct ObjectId
    {
        internal DBObject Target;

        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        public static ObjectId Null { get { return new ObjectId(); } }
        public bool IsNull { get { return Target == null; } }
        public bool IsValid { get { return Target != null; } }
        public bool IsErased { get { return Target != null && Target.IsErased; } }
        public Handle Handle { get { return Target == null ? new Handle() : Target.Handle; } }
        public Database Database { get { return Target == null ? null : Target.Database; } }

        /// <summary>
        /// The mode is ignored and no transaction is needed, whereas AutoCAD throws when no
        /// transaction is active.
        /// </summary>
        public DBObject GetObject(OpenMode mode)
        {
            return Target;
        }

        public static bool operator ==(ObjectId a, ObjectId b) { return ReferenceEquals(a.Target, b.Target); }
        public static bool operator !=(ObjectId a, ObjectId b) { return !(a == b); }
        public override bool Equals(object o) { return o is ObjectId && this == (ObjectId)o; }
        public override int GetHashCode() { return Target == null ? 0 : Target.GetHashCode(); }
        public override string ToString() { return "(" + Handle + ")"; }
    }

    public partial class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] ids) : base(ids)
        {
        }
    }

    public enum DxfCode
    {
        Start = 0,
        Text = 1,
        LayerName = 8,
        ExtendedDataRegAppName = 1001,
        ExtendedDataAsciiString = 1000,
        ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003,
        ExtendedDataBinaryChunk = 1004,
        ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011,
        ExtendedDataReal = 1040,
        ExtendedDataDist = 1041,
        ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
        Operator = -4
    }

    public partial struct TypedValue
    {
        public short TypeCode { get; private set; }
        public object Value { get; private set; }

        public TypedValue(int typeCode, object value) : this()
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public TypedValue(int typeCode) : this(typeCode, null)
        {
        }

        public override string ToString()
        {
            return "(" + TypeCode + "," + Convert.ToString(Value, CultureInfo.InvariantCulture) + ")";
        }
    }

    public partial class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        readonly List<TypedValue> values = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            this.values.AddRange(values);
        }

        public void Add(TypedValue value)
        {
            values.Add(value);
        }

        public TypedValue[] AsArray()
        {
            return values.ToArray();
        }

        public IEnumerator<TypedValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }
        public void Dispose() { }
    }

    /// <summary>Any object of the drawing: its handle, owner database, erased flag and XData.</summary>
    public partial class DBObject : IDisposable
    {
        internal Dictionary<string, List<TypedValue>> xdata = new Dictionary<string, List<TypedValue>>(StringComparer.OrdinalIgnoreCase);

        public Database Database { get; internal set; }
        public Handle Handle { get; internal set; }
        public bool IsErased { get; internal set; }
        public ObjectId ObjectId { get { return Database == null ? ObjectId.Null : new ObjectId(this); } }
        public ObjectId Id { get { return ObjectId; } }
        public ObjectId OwnerId { get; internal set; }
        /// <summary>
        /// Always true here; in AutoCAD only an object opened for write reports true.
        /// </summary>
        public bool IsWriteEnabled { get { return true; } }

        internal object acadObject;

        /// <summary>The COM view of this object: one wrapper, made once and kept.</summary>
        public object AcadObject { get { return acadObject ?? (acadObject = global::AutoCAD.AcadObject.Wrap(this)); } }

        /// <summary>
        /// Open modes are not tracked, so these do nothing.
        /// </summary>
        public void UpgradeOpen() { }
        public void DowngradeOpen() { }
        public void Dispose() { }

        public virtual void Erase()
        {
            Erase(true);
        }

        public virtual void Erase(bool erasing)
        {
            IsErased = erasing;
        }

        /// <summary>All XData, each application's group led by its 1001 name.</summary>
        public ResultBuffer XData
        {
            get
            {
                if (xdata.Count == 0)
                    return null;
                var rb = new ResultBuffer();
                foreach (var app in xdata)
                {
                    rb.Add(new TypedValue(1001, app.Key));
                    foreach (var tv in app.Value)
                        rb.Add(tv);
                }
                return rb;
            }
            set
            {
                // Groups named in the buffer replace that application's XData; a group with only
                // its name removes it, as the host does.
                string app = null;
                // Application names are not checked against the RegAppTable here; AutoCAD throws
                // for an unregistered name.
                foreach (var tv in value)
                {
                    if (tv.TypeCode == 1001)
                    {
                        app = Convert.ToString(tv.Value);
                        xdata[app] = new List<TypedValue>();
                    }
                    else if (app != null)
                        xdata[app].Add(tv);
                }
                foreach (var key in xdata.Where(p => p.Value.Count == 0).Select(p => p.Key).ToList())
                    xdata.Remove(key);
            }
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            List<TypedValue> values;
            if (!xdata.TryGetValue(appName, out values))
                return null;
            var rb = new ResultBuffer(new TypedValue(1001, appName));
            foreach (var tv in values)
                rb.Add(tv);
            return rb;
        }
    }

    public partial class Transaction : IDisposable
    {
        /// <summary>
        /// The mode is ignored and erased objects are returned, whereas AutoCAD throws when an
        /// erased object is opened without openErased.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull)
                throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId);
            return id.Target;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            return GetObject(id, mode);
        }

        /// <summary>
        /// These do nothing and changes take effect at once, so Abort, or disposing without Commit,
        /// undoes nothing, unlike AutoCAD.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Abort() { }
        public void Dispose() { }
    }

    public partial class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }

        public Transaction StartOpenCloseTransaction()
        {
            return new Transaction();
        }

        /// <summary>
        /// Each call gives a fresh transaction, whereas AutoCAD returns null when none is active.
        /// </summary>
        public Transaction TopTransaction { get { return new Transaction(); } }
    }
}
