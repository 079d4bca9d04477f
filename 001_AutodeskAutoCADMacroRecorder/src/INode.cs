using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// A node of a macro tree: its parent, its children and its saved properties.
    /// </summary>
    public interface INode
    {
        event NodeModifiedEventHandler NodeModified;

        INode Parent { get; }
        IList<INode> Children { get; }
        PropertyBag Properties { get; }
        bool Visible { get; }
        string NodeId { get; }
    }

    /// <summary>
    /// Result of playing back a node. Continue is what the user chose after an error: skip this
    /// step and go on.
    /// </summary>
    public enum InvokeStatus
    {
        OK,
        Cancel,
        Continue,
        Interact
    }

    /// <summary>
    /// A node that can play back.
    /// </summary>
    public interface IInvokable
    {
        bool CanInvoke { get; }
        Task<InvokeStatus> InvokeAsync();
        void PreInvoke();
    }

    public class NodeModifiedEventArgs : EventArgs
    {
        public enum EventId
        {
            Modified,
            ChildAdded,
            ChildRemoved,
            BeforeInvoked,
            Invoked,
            SilentInvoke
        }

        public NodeModifiedEventArgs(INode node, EventId id)
        {
            Node = node;
            Id = id;
        }

        public INode Node { get; private set; }
        public EventId Id { get; private set; }
    }

    public delegate void NodeModifiedEventHandler(object senderNode, NodeModifiedEventArgs ea);

    public interface ICommandLineNode : INode
    {
        object Data { get; set; }
    }

    public interface ICommandNode : INode
    {
        string CommandNameLocal { get; }
        string CommandNameGlobal { get; }
        string CommandNameDisplay { get; }
        int CommandVersion { get; }
        CommandFlags CommandFlags { get; }
        ExtendedCommandFlags ExtendedCommandFlags { get; }
        bool PlaybackInput { get; }
    }

    public interface IPausable
    {
        bool CanPause { get; }
        bool Paused { get; set; }
    }

    public interface IGetInputNode : ICommandLineNode, IPausable
    {
        string Prompt { get; }
        object DefaultValue { get; }
        string DefaultValueDisplay { get; }
        bool IsEnter { get; }
        bool IsCancel { get; }
        bool IsEditable { get; }
        bool ConvertToDefaultValueNode();
        void SetValue(object newValue);
    }

    public interface IGetPointNode : IGetInputNode
    {
    }

    public interface IGetBasePointNode : IGetPointNode
    {
    }

    public interface IGetDistanceNode : IGetInputNode
    {
    }

    public interface ISelectObjectsNode : IGetInputNode
    {
        bool UseInferredSelection { get; set; }
        bool UsePlaybackPickfirst { get; set; }
    }

    /// <summary>
    /// A selection made before the command (pick first); it plays back as the recorder's own
    /// select command.
    /// </summary>
    public interface IPickfirstNode : ISelectObjectsNode, ICommandNode
    {
    }

    public interface IModalDialogNode : INode, IPausable
    {
        bool CanAutomated { get; }
    }

    /// <summary>
    /// A node that is recorded even inside a session command.
    /// </summary>
    public interface ISessionNode : INode
    {
    }

    /// <summary>
    /// A node that groups played-back commands: a macro or a macro run inside another.
    /// </summary>
    public interface IMacroBaseNode : INode
    {
        string Name { get; }
        Handle LastEntity { get; }
    }

    public interface IMacroNode : IMacroBaseNode
    {
        SelectionSet InitialImplied { get; }
    }

    public interface ISysvarNode : INode
    {
        string Name { get; }
        object Value { get; }
    }

    public interface IUserMessageNode : INode
    {
        string Message { get; set; }
    }

    public interface ILayoutEventNode : INode
    {
        string Name { get; }
        LayoutEventType EventType { get; }
    }

    public interface IInPlaceEditNode : INode, IPausable
    {
        string InPlaceEditString { get; }
    }

    public interface IPropertyPaletteNode : INode
    {
        bool IsZeroSelection { get; set; }
    }

    public interface IPropertyInspectorNode : INode
    {
        object Host { get; }
        object Value { get; set; }
        string Name { get; }
    }

    public interface IOPMObjectFilterNode : INode
    {
        Guid EntityCLSID { get; }
        string EntityName { get; }
    }

    public interface IToolPaletteItemNode : INode
    {
        Guid Id { get; }
        string Name { get; }
    }
}
