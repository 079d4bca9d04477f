// Stand-in for the CAD host: its tool palettes. The console shows none, so no tool is picked,
// dragged or dropped and these events are never raised; a macro's tool steps only keep state.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Windows.ToolPalette
{
    public enum TPOperationFlag
    {
        TP_Pick = 0,
        TP_Drag = 1,
        TP_Context = 2
    }

    /// <summary>The tool item a palette event is about.</summary>
    public partial struct ToolItemInfo
    {
        public Guid ItemId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public delegate void ToolPickEventHandler(ValueType tool, uint keyState, TPOperationFlag operation, int index);

    public delegate void ToolDragEventHandler(ValueType tool, uint keyState, TPOperationFlag operation);

    public delegate void ToolDropPointEventHandler(Point3d point);

    public partial class ToolReactorManager
    {
        static readonly ToolReactorManager manager = new ToolReactorManager();

        public static ToolReactorManager Instance()
        {
            return manager;
        }

        public event ToolPickEventHandler Pick;
        public event ToolDragEventHandler Drag;
        public event ToolDropPointEventHandler DropPoint;

        internal Guid LastTool { get; private set; }

        public void invokeToolPick(Guid id, uint keyState)
        {
            LastTool = id;
        }

        public void invokeToolDrag(Guid id, uint keyState, Point3d dropPoint)
        {
            LastTool = id;
        }

        public void invokeToolContextMenu(Guid id, int index)
        {
            LastTool = id;
        }
    }
}
