/*
 * Reads the layout names of a drawing once, sorted by tab order, and then steps through them the
 * way an enumerator does. Each thumbnail is fetched from the host only when Thumbnail is read.
 * MoveNext must be called before LayoutName or Thumbnail is read.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// Walks the layouts of a drawing in tab order (index 0 is model space) with their stored
    /// thumbnails; a layout with none gives a null Thumbnail.
    /// </summary>
    internal class LayoutThumbnailEnumerator
    {
        public enum ThumbnailCaptureFlags
        {
            None = 0
        }

        readonly Document mDoc;
        readonly List<string> mNames;
        /// <summary>
        /// Starts at -1 so that the first MoveNext lands on index 0. Reading LayoutName before that
        /// indexes the list at -1, which throws.
        /// </summary>
        int mIndex = -1;

        LayoutThumbnailEnumerator(Document doc, List<string> names)
        {
            mDoc = doc;
            mNames = names;
        }

        public static LayoutThumbnailEnumerator EnumerateLayoutThumbnails(Document doc, ThumbnailCaptureFlags flags)
        {
            List<string> names = new List<string>();
            Database db = doc.Database;
            // Layouts are opened read-only and only their names are kept, so the list is still
            // usable after the transaction ends.
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                DBDictionary layouts = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                List<Layout> list = new List<Layout>();
                foreach (DBDictionaryEntry entry in layouts)
                {
                    list.Add((Layout)tr.GetObject(entry.Value, OpenMode.ForRead));
                }
                // OrderBy is stable. For example, tab orders Model 0, Layout2 2 and Layout1 1 give
                // Model, Layout1, Layout2.
                names.AddRange(list.OrderBy(l => l.TabOrder).Select(l => l.LayoutName));
            }
            return new LayoutThumbnailEnumerator(doc, names);
        }

        public int Index
        {
            get { return mIndex; }
        }

        public string LayoutName
        {
            get { return mNames[mIndex]; }
        }

        public Bitmap Thumbnail
        {
            // Not cached: each read asks the host again.
            get { return Autodesk.AutoCAD.Internal.Utils.GetLayoutThumbnail(mDoc, LayoutName); }
        }

        public bool MoveNext()
        {
            // With 3 names the index goes 0, 1, 2. The next call sees 3 >= 3 and returns false,
            // and the index stays 2.
            if (mIndex + 1 >= mNames.Count)
            {
                return false;
            }
            mIndex++;
            return true;
        }
    }
}
