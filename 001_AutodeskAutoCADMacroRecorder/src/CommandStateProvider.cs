using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// What the recorder must know of a command beyond its name.
    /// </summary>
    [Flags]
    public enum ExtendedCommandFlags
    {
        None = 0,
        RespectsDynmode = 1,
        DisallowInferredSelection = 2,
        DisallowMacroPickfirstSelection = 4
    }

    /// <summary>
    /// Names the state provider classes that give a node type its state items.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class StateProvidersAttribute : Attribute
    {
        readonly Type[] m_providers;

        public StateProvidersAttribute(params Type[] providers)
        {
            m_providers = providers;
        }

        internal void Setup(CommonNode node)
        {
            foreach (Type provider in m_providers)
                ((CommandStateProvider)Activator.CreateInstance(provider)).Setup(node);
        }
    }

    /// <summary>
    /// Gives macros and commands the settings they were recorded with: object snaps, and for a
    /// macro also dynamic input and the view. Also knows the commands that need special care.
    /// </summary>
    public class CommandStateProvider
    {
        static readonly Dictionary<string, ExtendedCommandFlags> s_commandFlags = new Dictionary<string, ExtendedCommandFlags>(StringComparer.OrdinalIgnoreCase)
        {
            // Typed points after the first are relative while dynamic input is on.
            { "LINE", ExtendedCommandFlags.RespectsDynmode },
            { "PLINE", ExtendedCommandFlags.RespectsDynmode },
            { "MOVE", ExtendedCommandFlags.RespectsDynmode },
            { "COPY", ExtendedCommandFlags.RespectsDynmode },
            // The recorder's own selection command takes the selection it is given.
            { SelectObjectsNode.kSylaLiaSelect, ExtendedCommandFlags.DisallowInferredSelection | ExtendedCommandFlags.DisallowMacroPickfirstSelection }
        };

        public static ExtendedCommandFlags GetExtendedCommandFlags(string commandName)
        {
            ExtendedCommandFlags flags;
            if (string.IsNullOrEmpty(commandName) || !s_commandFlags.TryGetValue(commandName.TrimStart('_', '.', '-', '\''), out flags))
                return ExtendedCommandFlags.None;
            return flags;
        }

        internal void Setup(CommonNode node)
        {
            State state = (State)node.State;
            state.Add(new SysvarState("OSMODE", null, false));
            if (node is IMacroNode)
            {
                state.Add(new SysvarState("DYNMODE", null, false));
                state.Add(new ViewState(null, false));
            }
        }
    }
}
