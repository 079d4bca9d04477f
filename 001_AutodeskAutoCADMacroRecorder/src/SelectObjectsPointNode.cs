using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.PreviousInput;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// A point given at a selection prompt (a pick or a window corner), or the Enter that ends
    /// the selection.
    /// </summary>
    [Serializable]
    class SelectObjectsPointNode : GetPointNode
    {
        public SelectObjectsPointNode()
        {
        }

        public SelectObjectsPointNode(CommandLineMonitor monitor, GetInputEventArgs e)
            : base(monitor, e)
        {
        }

        public SelectObjectsPointNode(CommandLineMonitor monitor, Point3d pt)
            : base(pt, true)
        {
        }

        protected SelectObjectsPointNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
