// Stand-in for the CAD host: plug-in entry points and command registration attributes.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        NoPerspective = 8,
        NoMultiple = 16,
        NoTileMode = 32,
        NoPaperSpace = 64,
        NoOem = 256,
        Undefined = 512,
        InProgress = 1024,
        Defun = 2048,
        NoNewStack = 65536,
        NoInternalLock = 131072,
        DocReadLock = 524288,
        DocExclusiveLock = 1048576,
        Session = 2097152,
        Interruptible = 4194304,
        NoHistory = 8388608,
        NoUndoMarker = 16777216,
        NoBlockEditor = 33554432,
        NoActionRecording = 67108864,
        ActionMacro = 134217728,
        NoInferConstraint = 1073741824
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class CommandMethodAttribute : Attribute
    {
        public string GroupName { get; private set; }
        public string GlobalName { get; private set; }
        public string LocalizedNameId { get; private set; }
        public CommandFlags Flags { get; private set; }

        public CommandMethodAttribute(string globalName) : this(null, globalName, null, CommandFlags.Modal)
        {
        }

        public CommandMethodAttribute(string globalName, CommandFlags flags) : this(null, globalName, null, flags)
        {
        }

        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(groupName, globalName, null, flags)
        {
        }

        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
        {
            GroupName = groupName;
            GlobalName = globalName;
            LocalizedNameId = localizedNameId;
            Flags = flags;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public Type Type { get; private set; }

        public ExtensionApplicationAttribute(Type type)
        {
            Type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class CommandClassAttribute : Attribute
    {
        public Type Type { get; private set; }

        public CommandClassAttribute(Type type)
        {
            Type = type;
        }
    }

    public enum ErrorStatus
    {
        OK = 0,
        InvalidInput = 5,
        NotApplicable = 3,
        KeyNotFound = 52,
        WasErased = 84,
        NullObjectId = 92,
        InvalidObjectId = 93,
        UserBreak = 138
    }

    public partial class Exception : System.Exception
    {
        public ErrorStatus ErrorStatus { get; private set; }

        public Exception(ErrorStatus status) : base(status.ToString())
        {
            ErrorStatus = status;
        }

        public Exception(ErrorStatus status, string message) : base(message)
        {
            ErrorStatus = status;
        }
    }
}
