// Stand-in for the CAD host: the line type table (CONTINUOUS and the BYLAYER/BYBLOCK pseudo types
// from the start; others once loaded by name) and a layer's line type.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LinetypeTable : SymbolTable
    {
    }

    public partial class LinetypeTableRecord : SymbolTableRecord
    {
    }

    public partial class Database
    {
        public ObjectId LinetypeTableId
        {
            get
            {
                var table = Objects.OfType<LinetypeTable>().FirstOrDefault();
                if (table == null)
                {
                    table = Register(new LinetypeTable());
                    foreach (var name in new[] { "ByBlock", "ByLayer", "Continuous" })
                        table.Add(new LinetypeTableRecord { Name = name });
                }
                return table.ObjectId;
            }
        }
    }

    public partial class LayerTableRecord
    {
        public ObjectId LinetypeObjectId { get; set; }
    }
}
