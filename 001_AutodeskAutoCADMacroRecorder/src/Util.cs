using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.PreviousInput;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Helpers of the recorder: the active document, the command running in it, and searches
    /// of a macro tree. A tree is searched in recording order (a node before its children).
    /// </summary>
    static class Util
    {
        /// <summary>
        /// Sets a system variable back to its value at construction when disposed.
        /// </summary>
        internal class SysVarHelper<T> : IDisposable
        {
            readonly string m_name;
            readonly T m_value;

            public SysVarHelper(string name)
            {
                m_name = name;
                m_value = (T)Convert.ChangeType(AcadApp.GetSystemVariable(name), typeof(T));
            }

            public void Dispose()
            {
                AcadApp.SetSystemVariable(m_name, m_value);
            }
        }

        public static Document curDoc()
        {
            return AcadApp.DocumentManager.MdiActiveDocument;
        }

        public static Database curDb()
        {
            Document doc = curDoc();
            return doc == null ? null : doc.Database;
        }

        public static void print(string message)
        {
            if (curDoc() != null)
                curDoc().Editor.WriteMessage(message);
        }

        public static bool FuzzZero(double value)
        {
            return Math.Abs(value) < 1e-10;
        }

        /// <summary>
        /// DYNMODE turned off but remembered: the current value made negative.
        /// </summary>
        public static object GetNegativeDynmode()
        {
            short dynmode = Convert.ToInt16(AcadApp.GetSystemVariable("DYNMODE"));
            return (short)(dynmode > 0 ? -dynmode : dynmode);
        }

        // ---- the command line

        /// <summary>
        /// The innermost command running in the active document, or "".
        /// </summary>
        public static string CurrentCommand()
        {
            Document doc = curDoc();
            return doc == null || doc.CommandInProgress == null ? "" : doc.CommandInProgress;
        }

        public static bool IsCurrentCommand(string name)
        {
            return !string.IsNullOrEmpty(name) && string.Compare(CurrentCommand(), name, true) == 0;
        }

        static CommandLineMonitor Monitor
        {
            get { return curDoc() == null ? null : CommandLineMonitorServices.Instance().GetCommandLineMonitor(curDoc()); }
        }

        public static bool IsSelectionActive
        {
            get { return Monitor != null && Monitor.IsSelectionActive; }
        }

        public static bool IsEntSelActive
        {
            get { return Monitor != null && Monitor.IsEntSelActive; }
        }

        public static SelectionSet GetImplied()
        {
            if (curDoc() == null)
                return null;
            PromptSelectionResult psr = curDoc().Editor.SelectImplied();
            return psr.Status == PromptStatus.OK ? psr.Value : null;
        }

        public static bool GetSelection(ref ObjectIdCollection ids)
        {
            SelectionSet sset = GetImplied();
            if (sset == null || sset.Count == 0)
                return false;
            ids = new ObjectIdCollection(sset.GetObjectIds());
            return true;
        }

        public static void PostEntityToDatabase(Entity entity)
        {
            Database db = curDb();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                space.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
            }
        }

        /// <summary>
        /// Moves the view so that the points recorded under the node are in it.
        /// </summary>
        public static void ZoomForSelect(INode node)
        {
            if (curDoc() == null)
                return;
            List<Point3d> points = AllNodes(node).OfType<GetPointNode>().Where(p => p.Data is Point3d).Select(p => (Point3d)p.Data).ToList();
            if (points.Count == 0)
                return;
            ViewTableRecord view = curDoc().Editor.GetCurrentView();
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
            double minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            if (minX >= view.CenterPoint.X - view.Width / 2 && maxX <= view.CenterPoint.X + view.Width / 2
                && minY >= view.CenterPoint.Y - view.Height / 2 && maxY <= view.CenterPoint.Y + view.Height / 2)
                return;
            view.CenterPoint = new Point2d((minX + maxX) / 2, (minY + maxY) / 2);
            view.Width = Math.Max(view.Width, (maxX - minX) * 1.1);
            view.Height = Math.Max(view.Height, (maxY - minY) * 1.1);
            curDoc().Editor.SetCurrentView(view);
        }

        public static void DeleteFileToRecycleBin(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
            else
                File.Delete(path);
        }

        // ---- commands of the tree

        /// <summary>
        /// The command that holds the node (itself included): a command, a pick-first selection
        /// or the macro.
        /// </summary>
        public static INode GetCommandNode(INode node)
        {
            for (INode n = node; n != null; n = n.Parent)
                if (n is ICommandNode || n is IMacroNode)
                    return n;
            return null;
        }

        public static string GetNodeCommandNameGlobal(INode node)
        {
            INode cmdNode = GetCommandNode(node);
            if (cmdNode is ICommandNode)
                return ((ICommandNode)cmdNode).CommandNameGlobal;
            return cmdNode is IMacroNode ? ((IMacroNode)cmdNode).Name : "";
        }

        public static string GetNodeCommandNameDisplay(INode node)
        {
            INode cmdNode = GetCommandNode(node);
            if (cmdNode is ICommandNode)
                return ((ICommandNode)cmdNode).CommandNameDisplay;
            return cmdNode is IMacroNode ? ((IMacroNode)cmdNode).Name : "";
        }

        /// <summary>
        /// A command whose input is not played back: its recorded input is kept but not sent.
        /// </summary>
        public static bool IsNoPlaybackCommand(CommandNode node)
        {
            return string.Compare(node.CommandNameGlobal, "PROPERTIES", true) == 0;
        }

        /// <summary>
        /// The name under which a LISP command is registered while it plays back.
        /// </summary>
        public static string GetUniqueLispCommandName(string lispName)
        {
            return string.IsNullOrEmpty(lispName) ? lispName : "ACMRLISP_" + lispName.ToUpperInvariant();
        }

        // ---- the recorder

        /// <summary>
        /// The node the active document's recorder adds to now.
        /// </summary>
        public static INode GetActiveNode()
        {
            IDocumentData data = RecorderServices.Instance().GetDocumentData();
            return data == null ? null : data.MacroRecorder.ActiveNode;
        }

        /// <summary>
        /// Takes the node, and every node opened after it, off the recorder's stack.
        /// </summary>
        public static bool RemoveNodeFromList(List<INode> list, INode node)
        {
            int index = list.LastIndexOf(node);
            if (index < 0)
                return false;
            list.RemoveRange(index, list.Count - index);
            return true;
        }

        public static UcsNode CreateUcsNodeIfNeeded(Matrix3d ucs)
        {
            if (ucs == UcsNode.lastUcs)
                return null;
            return new UcsNode(ucs, string.IsNullOrEmpty(CurrentCommand()));
        }

        public static ViewNode CreateViewNodeIfNeeded()
        {
            MacroNode macro = GetMacroNode(GetActiveNode()) as MacroNode;
            if (macro == null || curDoc() == null)
                return null;
            if (macro.LastView != null && macro.LastView.Equals(new SerializableSlimView(curDoc().Editor.GetCurrentView())))
                return null;
            return new ViewNode();
        }

        // ---- the tree

        public static INode GetRootNode(INode node)
        {
            while (node != null && node.Parent != null)
                node = node.Parent;
            return node;
        }

        /// <summary>
        /// The macro that holds the node, itself included.
        /// </summary>
        public static INode GetMacroNode(INode node)
        {
            for (INode n = node; n != null; n = n.Parent)
                if (n is IMacroNode)
                    return n;
            return null;
        }

        public static T FindParentNode<T>(INode node) where T : class
        {
            for (INode n = node == null ? null : node.Parent; n != null; n = n.Parent)
                if (n is T)
                    return n as T;
            return null;
        }

        public static T FindChildNode<T>(INode node, bool recursive = true) where T : class
        {
            foreach (INode child in node.Children)
            {
                if (child is T)
                    return child as T;
                T found = recursive ? FindChildNode<T>(child, true) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The index of the child in its parent's list when it is below the node, or -1.
        /// </summary>
        public static int FindChildIndex(INode node, INode child, bool recursive)
        {
            int index = node.Children.IndexOf(child);
            if (index >= 0 || !recursive)
                return index;
            foreach (INode n in node.Children)
            {
                index = FindChildIndex(n, child, true);
                if (index >= 0)
                    return index;
            }
            return -1;
        }

        /// <summary>
        /// Whether parent is the node's parent (or, recursively, any node above it).
        /// </summary>
        public static bool IsParent(INode parent, INode node, bool recursive)
        {
            for (INode n = node == null ? null : node.Parent; n != null; n = recursive ? n.Parent : null)
                if (n == parent)
                    return true;
            return false;
        }

        public static INode FindPreviousSibling(INode node)
        {
            if (node == null || node.Parent == null)
                return null;
            int index = node.Parent.Children.IndexOf(node);
            return index > 0 ? node.Parent.Children[index - 1] : null;
        }

        public static T FindPreviousSibling<T>(INode node) where T : class
        {
            for (INode n = FindPreviousSibling(node); n != null; n = FindPreviousSibling(n))
                if (n is T)
                    return n as T;
            return null;
        }

        public static INode FindPausedChild(INode node)
        {
            return AllNodes(node).Skip(1).FirstOrDefault(n => n is IPausable && ((IPausable)n).Paused);
        }

        /// <summary>
        /// The last node of type T recorded below the node.
        /// </summary>
        public static T FindLastRecordedNode<T>(INode node) where T : class
        {
            return AllNodes(node).Skip(1).OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// The nearest node of type T recorded before the node (its parents included).
        /// </summary>
        public static T FindPreviousRecordedNode<T>(INode node) where T : class
        {
            List<INode> all = AllNodes(GetRootNode(node)).ToList();
            for (int i = all.IndexOf(node) - 1; i >= 0; i--)
                if (all[i] is T)
                    return all[i] as T;
            return null;
        }

        public static T FindNextRecordedNode<T>(INode node) where T : class
        {
            List<INode> all = AllNodes(GetRootNode(node)).ToList();
            for (int i = all.IndexOf(node) + 1; i > 0 && i < all.Count; i++)
                if (all[i] is T)
                    return all[i] as T;
            return null;
        }

        /// <summary>
        /// The node and everything below it, in recording order.
        /// </summary>
        static IEnumerable<INode> AllNodes(INode node)
        {
            yield return node;
            foreach (INode child in node.Children)
                foreach (INode n in AllNodes(child))
                    yield return n;
        }
    }
}
