namespace Autodesk.AutoCAD.Ribbon
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Windows.Data;

    using HostApplication = Autodesk.AutoCAD.ApplicationServices.Application;
    using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    /// <summary>
    /// The layers a new hatch and the selected hatch go on.
    /// </summary>
    internal static class HatchUtil
    {
        /// <summary>
        /// The layer named by HPLAYER; "." or a missing layer means the current layer.
        /// </summary>
        internal static ObjectId GetHPLayer()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            if (db == null)
            {
                return ObjectId.Null;
            }
            string name = CoreApplication.GetSystemVariable("HPLAYER") as string;
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                LayerTable layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!string.IsNullOrEmpty(name) && name != "." && layers.Has(name))
                {
                    return layers[name];
                }
            }
            return db.Clayer;
        }

        /// <summary>
        /// The layer of the first selected hatch; with no hatch selected, the new hatch layer.
        /// </summary>
        internal static ObjectId GetHatchLayer()
        {
            foreach (IDataItem item in HostApplication.UIBindings.Collections.Selection)
            {
                if (item.ObjectId.IsNull || item.ObjectId.Database == null)
                {
                    continue;
                }
                using (Transaction tr = item.ObjectId.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    Hatch hatch = tr.GetObject(item.ObjectId, OpenMode.ForRead) as Hatch;
                    if (hatch != null)
                    {
                        return hatch.LayerId;
                    }
                }
            }
            return GetHPLayer();
        }
    }
}
