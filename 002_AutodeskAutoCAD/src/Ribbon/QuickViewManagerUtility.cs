/*
 * Static helpers for the layout quick views, plus a listener that tracks layout changes.
 * GetLayouts reads the drawing's layout dictionary and sorts it by TabOrder, and that sorted
 * position is the index that QuickViewData items, ActivateLayout and UpdateQVDataForLayoutImages
 * all share. The indexes stay aligned only while the layouts are unchanged.
 * QuickViewLayoutEventsListener records such changes for one database until ResetState is called,
 * and UnsubscribeLayoutEvents detaches it. Commands go through Util.RunCommand on a given or the
 * active document.
 */
namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.UserControls;
    using Autodesk.AutoCAD.Windows;

    using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    /// <summary>
    /// What the quick views do with the drawing: the thumbnails of its layouts, switching,
    /// renaming, plotting and publishing a layout, and running a command.
    /// </summary>
    internal static class QuickViewManagerUtility
    {
        /// <summary>
        /// Both item buttons get this same image.
        /// </summary>
        const string ButtonImageUri = "/AcWindows;component/Resources/Images/Blank.png";

        public static void RunCommand(Document doc, string command, string commandName, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Util.RunCommand(doc, command, commandName, activate, wrapUpInactiveDoc, echoCommand);
        }

        public static BitmapSource CreateBitmapSourceFromBitmap(Bitmap bitmap)
        {
            return RibbonUtil.CreateBitmapSourceFromBitmap(bitmap);
        }

        /// <summary>
        /// One item for each layout of the drawing, in tab order: model space under its local
        /// name, the paper layouts renamable; the buttons plot and publish.
        /// </summary>
        public static void AddQVDataForLayoutImages(List<QuickViewData> list, Document doc, int level)
        {
            // A null list or document adds nothing.
            if (list == null || doc == null)
            {
                return;
            }
            int index = 0;
            foreach (Layout layout in GetLayouts(doc))
            {
                QuickViewData data = new QuickViewData(level, index++);
                // TabOrder 0 is model space. It is shown under the localized reserved name and
                // cannot be renamed in place.
                bool isModel = layout.TabOrder == 0;
                data.ImageName = isModel ? Utilities.GetReservedString(ReservedStringEnumType.Model, true) : layout.LayoutName;
                data.IsImageNameEditable = !isModel;
                data.HasChild = false;
                data.Image = GetLayoutImage(doc, layout.LayoutName, isModel);
                // Each item gets its own BitmapImage for each of its two buttons.
                data.LeftButtonImage = new BitmapImage(new Uri(ButtonImageUri, UriKind.Relative));
                data.RightButtonImage = new BitmapImage(new Uri(ButtonImageUri, UriKind.Relative));
                list.Add(data);
            }
        }

        /// <summary>
        /// Takes the thumbnails again: of every layout with regenAll, else of the current one.
        /// </summary>
        public static void UpdateQVDataForLayoutImages(List<QuickViewData> list, Document doc, bool regenAll)
        {
            if (list == null || doc == null)
            {
                return;
            }
            // Each item's Index is assumed to be its position in this sorted list, as
            // AddQVDataForLayoutImages assigned it.
            List<Layout> layouts = GetLayouts(doc);
            string current = LayoutManager.Current.CurrentLayout;
            foreach (QuickViewData data in list)
            {
                // Items past the end are skipped. For example, after a layout is deleted, a list
                // of 3 items against 2 layouts skips item 2.
                if (data.Index < 0 || data.Index >= layouts.Count)
                {
                    continue;
                }
                Layout layout = layouts[data.Index];
                // Names are compared case-insensitively. With regenAll false, only the item of the
                // current layout gets a new image.
                if (regenAll || string.Equals(layout.LayoutName, current, StringComparison.OrdinalIgnoreCase))
                {
                    data.Image = GetLayoutImage(doc, layout.LayoutName, layout.TabOrder == 0);
                }
            }
        }

        public static void ActivateLayout(List<QuickViewData> list, int index)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The index is checked against the list, but the layout is looked up again in the
            // active drawing's sorted layouts.
            if (list == null || index < 0 || index >= list.Count || doc == null)
            {
                return;
            }
            List<Layout> layouts = GetLayouts(doc);
            // The index can be valid for the list but past the end of the layouts if a layout was
            // removed in the meantime.
            if (index < layouts.Count)
            {
                Util.ActivateLayout(doc, layouts[index].LayoutName);
            }
        }

        public static void Plot()
        {
            // Runs on the active drawing, so callers activate the right drawing and layout first.
            RunCommand(Application.DocumentManager.MdiActiveDocument, "_plot", "PLOT", false, true, false);
        }

        public static void Publish()
        {
            RunCommand(Application.DocumentManager.MdiActiveDocument, "_publish", "PUBLISH", true, false, true);
        }

        /// <summary>
        /// Renames the layout of an item; an invalid or taken name is reported and nothing
        /// changes.
        /// </summary>
        public static void RenameLayout(IntPtr owner, List<QuickViewData> list, int index, string oldName, string newName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null || list == null || index < 0 || index >= list.Count)
            {
                return;
            }
            System.Windows.Controls.ValidationResult result = new ValidCharactersRule().Validate(newName, System.Globalization.CultureInfo.CurrentCulture);
            if (!result.IsValid)
            {
                ValidationErrorEventArgs error = result.ErrorContent as ValidationErrorEventArgs;
                // Shows the validator's message when ErrorContent carries one, and otherwise the
                // rejected name itself.
                Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog(error != null ? error.Message : newName);
                return;
            }
            // The clash check uses the trimmed name, so " Layout1 " is refused when a layout named
            // "Layout1" exists.
            if (!LayoutManager.Current.GetLayoutId(newName.Trim()).IsNull)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog(ResxResource.GetString("QV_LayoutNameExists"));
                return;
            }
            try
            {
                // The lock is taken because the rename changes the database from a UI event and
                // not from inside a command.
                using (doc.LockDocument())
                {
                    LayoutManager.Current.RenameLayout(oldName, newName.Trim());
                }
                // The item's name changes only after the rename succeeds. A runtime exception
                // skips this line, and the item keeps its old name.
                list[index].ImageName = newName.Trim();
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }
        }

        /// <summary>
        /// Reports to usage reporting that the layouts quick view opened pinned or unpinned.
        /// </summary>
        public static void CIPQVLayoutOpenedStateLog(string state)
        {
            // Nothing is reported when usage reporting is not operational.
            if (CipUtils.Instance().IsOperational())
            {
                CipUtils.Instance().WaypointReachedWithStringAtt(
                    CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_QUICKVIEW_LAYOUT_OPENED"),
                    CipUtils.Instance().getMacroString("ACCIP_STATE_QUICKVIEW_LAYOUT_OPENED"),
                    CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_QUICKVIEW_PIN_STATE"),
                    state);
            }
        }

        static List<Layout> GetLayouts(Document doc)
        {
            List<Layout> layouts = new List<Layout>();
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                DBDictionary dictionary = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in dictionary)
                {
                    layouts.Add((Layout)tr.GetObject(entry.Value, OpenMode.ForRead));
                }
            }
            // The dictionary's own order is not tab order, so the layouts are sorted by TabOrder,
            // which puts model space (0) first.
            return layouts.OrderBy(l => l.TabOrder).ToList();
        }

        static BitmapSource GetLayoutImage(Document doc, string name, bool isModel)
        {
            Bitmap image = Utils.GetLayoutThumbnail(doc, name);
            if (image == null)
            {
                // Falls back to the default model or layout image when the layout has no
                // thumbnail. With no image at all, the result is null.
                image = Util.GetDefaultImageBitmap(isModel ? DefaultImageType.eModel : DefaultImageType.eLayout);
            }
            BitmapSource source = image == null ? null : RibbonUtil.CreateBitmapSourceFromBitmap(image);
            if (source != null)
            {
                // Freezing makes the bitmap immutable, so WPF can share it across threads.
                source.Freeze();
            }
            return source;
        }
    }

    /// <summary>
    /// The levels of lists each quick view shows; show motion has sequences and their shots.
    /// </summary>
    internal enum QuickViewManagerMode
    {
        QVSM_ShowMotion = 2
    }

    /// <summary>
    /// eLayoutDictionaryModified outranks eLayoutModified, and the listener never lowers the state
    /// until ResetState is called.
    /// </summary>
    internal enum QuickViewLayoutUpdateState
    {
        eNone,
        eLayoutModified,
        eLayoutDictionaryModified
    }

    /// <summary>
    /// Notes what changed in the layouts of one drawing since the last idle: a layout switched
    /// (its thumbnail may be new), or layouts added, removed, renamed, copied or reordered.
    /// </summary>
    internal class QuickViewLayoutEventsListener
    {
        readonly Database mDatabase;

        public QuickViewLayoutEventsListener(Database db)
        {
            mDatabase = db;
            LayoutManager manager = LayoutManager.Current;
            // These are events of the one current LayoutManager for every drawing, so each handler
            // filters by mDatabase.
            manager.LayoutSwitched += LayoutModified;
            manager.LayoutCreated += LayoutDictionaryModified;
            manager.LayoutRemoved += LayoutDictionaryModified;
            manager.LayoutCopied += LayoutDictionaryModified;
            manager.LayoutRenamed += LayoutDictionaryModified;
            manager.LayoutsReordered += LayoutsReordered;
        }

        public QuickViewLayoutUpdateState State { get; private set; }

        public void ResetState()
        {
            State = QuickViewLayoutUpdateState.eNone;
        }

        /// <summary>
        /// Must be called to release the listener, because the manager's events keep references to
        /// its handlers.
        /// </summary>
        public void UnsubscribeLayoutEvents()
        {
            LayoutManager manager = LayoutManager.Current;
            manager.LayoutSwitched -= LayoutModified;
            manager.LayoutCreated -= LayoutDictionaryModified;
            manager.LayoutRemoved -= LayoutDictionaryModified;
            manager.LayoutCopied -= LayoutDictionaryModified;
            manager.LayoutRenamed -= LayoutDictionaryModified;
            manager.LayoutsReordered -= LayoutsReordered;
        }

        void LayoutModified(object sender, LayoutEventArgs e)
        {
            // A layout switch is recorded only while nothing else is recorded, so it never hides a
            // dictionary change.
            if (e.Id.Database == mDatabase && State == QuickViewLayoutUpdateState.eNone)
            {
                State = QuickViewLayoutUpdateState.eLayoutModified;
            }
        }

        void LayoutDictionaryModified(object sender, LayoutEventArgs e)
        {
            if (e.Id.Database == mDatabase)
            {
                State = QuickViewLayoutUpdateState.eLayoutDictionaryModified;
            }
        }

        void LayoutsReordered(object sender, EventArgs e)
        {
            // The reorder event carries no layout id, so the active document's database stands in
            // for the drawing that changed.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc != null && doc.Database == mDatabase)
            {
                State = QuickViewLayoutUpdateState.eLayoutDictionaryModified;
            }
        }
    }
}
