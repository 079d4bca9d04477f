using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Records each command as a node that holds its input: a saved macro run as a command
    /// becomes a nested macro node, a LISP-defined command a LISP command node.
    /// </summary>
    class CommandEventSource : EventSource
    {
        readonly Stack<RecordEventArgs> m_commands = new Stack<RecordEventArgs>();
        readonly Stack<RecordEventArgs> m_lispCommands = new Stack<RecordEventArgs>();

        public override void EnableLowLevelMonitor()
        {
            m_doc.CommandWillStart += m_doc_CommandWillStart;
            m_doc.CommandEnded += m_doc_CommandEnded;
            m_doc.CommandCancelled += m_doc_CommandEnded;
            m_doc.CommandFailed += m_doc_CommandEnded;
            m_doc.LispWillStart += m_doc_LispWillStart;
            m_doc.LispEnded += m_doc_LispEnded;
            m_doc.LispCancelled += m_doc_LispEnded;
        }

        public override void DisableLowLevelMonitor()
        {
            m_doc.CommandWillStart -= m_doc_CommandWillStart;
            m_doc.CommandEnded -= m_doc_CommandEnded;
            m_doc.CommandCancelled -= m_doc_CommandEnded;
            m_doc.CommandFailed -= m_doc_CommandEnded;
            m_doc.LispWillStart -= m_doc_LispWillStart;
            m_doc.LispEnded -= m_doc_LispEnded;
            m_doc.LispCancelled -= m_doc_LispEnded;
            m_commands.Clear();
            m_lispCommands.Clear();
        }

        void m_doc_CommandWillStart(object sender, CommandEventArgs e)
        {
            if (!IsDesirableEvent())
                return;
            RecordEventArgs args = new RecordEventArgs();
            m_commands.Push(args);
            // The base point command is recorded as the base point node it asks for.
            if (Util.IsCurrentCommand(GetBasePointNode.SylaLiaBasePoint))
                return;
            if (RecorderServices.Instance().Macros.HasMacro(e.GlobalCommandName))
                args.Node = new MacroCommandNode(e.GlobalCommandName);
            else
                args.Node = new CommandNode(e.GlobalCommandName, 0, CommandFlags.Modal);
            FireRecordStart(args);
        }

        /// <summary>
        /// Ends the newest open command node; a command that started before recording has none.
        /// </summary>
        void m_doc_CommandEnded(object sender, CommandEventArgs e)
        {
            if (m_commands.Count == 0)
                return;
            RecordEventArgs args = m_commands.Pop();
            if (args.Node != null)
                FireRecordEnd(args);
        }

        /// <summary>
        /// Only a call of a LISP-defined command, "(C:NAME)", is recorded.
        /// </summary>
        void m_doc_LispWillStart(object sender, LispWillStartEventArgs e)
        {
            if (!IsDesirableEvent())
                return;
            string call = e.FirstLine.Trim().TrimStart('(').TrimEnd(')').Trim();
            if (!call.StartsWith("C:", StringComparison.OrdinalIgnoreCase))
                return;
            RecordEventArgs args = new RecordEventArgs();
            args.Node = new LispCommandNode(call.Substring(2), 0, CommandFlags.Modal);
            m_lispCommands.Push(args);
            FireRecordStart(args);
        }

        void m_doc_LispEnded(object sender, EventArgs e)
        {
            if (m_lispCommands.Count == 0)
                return;
            FireRecordEnd(m_lispCommands.Pop());
        }
    }
}
