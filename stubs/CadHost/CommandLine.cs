// Stand-in for the CAD host: the command stack and its events, commands added at run time, and
// Editor.CommandAsync. A command that CommandAsync starts runs on its own thread; it and its
// caller take turns: the command runs until it asks for input or ends, then the caller goes on
// and its next CommandAsync answers the prompt ("\\" lets the user answer, null cancels).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>A command that is running: its name, flags and how it ended.</summary>
        internal class CommandFrame
        {
            public string Name;
            public CommandFlags Flags;
            public bool Transparent;
            public bool Cancelled;
            public bool Failed;
        }

        /// <summary>A command started by CommandAsync, on its own thread.</summary>
        class DrivenCommand
        {
            public readonly SemaphoreSlim Resume = new SemaphoreSlim(0);
            public readonly SemaphoreSlim Yielded = new SemaphoreSlim(0);
            public string Input;
            public bool UserAnswers;
            public bool Finished;
            public bool Cancelled;
            public bool Failed;
        }

        /// <summary>The running commands, innermost last.</summary>
        internal static readonly List<CommandFrame> CommandStack = new List<CommandFrame>();

        /// <summary>The commands added at run time (not by a [CommandMethod]), with their flags.</summary>
        internal static readonly Dictionary<string, CommandFlags> AddedCommands = new Dictionary<string, CommandFlags>(StringComparer.OrdinalIgnoreCase);

        [ThreadStatic]
        static DrivenCommand drivenHere;
        [ThreadStatic]
        static DrivenCommand waitingChild;
        [ThreadStatic]
        static bool askingUser;
        [ThreadStatic]
        static int editorPrompt;
        [ThreadStatic]
        static bool lastCommandFailed;

        /// <summary>The key a command is registered under: no leading _ . ' and any case.</summary>
        internal static string CommandKey(string name)
        {
            return (name ?? "").TrimStart('_', '.', '\'').ToUpperInvariant();
        }

        internal static bool SameCommand(string a, string b)
        {
            return CommandKey(a) == CommandKey(b);
        }

        static bool IsCommand(string name)
        {
            string key = CommandKey(name);
            return Commands.ContainsKey(key) || Commands.ContainsKey(key.TrimStart('-'));
        }

        /// <summary>Adds a command at run time, as a plug-in's macro command; a failure of it is reported, not thrown.</summary>
        internal static void AddCommand(string name, CommandFlags flags, Action action)
        {
            AddedCommands[CommandKey(name)] = flags;
            AddNative(CommandKey(name), () =>
            {
                try
                {
                    action();
                }
                catch (System.Exception e)
                {
                    if (CommandStack.Count > 0)
                        CommandStack[CommandStack.Count - 1].Failed = true;
                    Console.WriteLine("Command " + CommandKey(name) + " failed: " + e.Message);
                }
            });
        }

        internal static void RemoveCommand(string name)
        {
            if (AddedCommands.Remove(CommandKey(name)))
                Commands.Remove(CommandKey(name));
        }

        /// <summary>Puts the command on the stack and raises CommandWillStart.</summary>
        static CommandFrame BeginCommand(string typed, string key, Command command)
        {
            CommandFlags flags;
            if (command.Attribute != null)
                flags = command.Attribute.Flags;
            else
                AddedCommands.TryGetValue(CommandKey(key), out flags);
            var frame = new CommandFrame { Name = CommandKey(key), Flags = flags, Transparent = typed.StartsWith("'") };
            CommandStack.Add(frame);
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc != null)
                doc.OnCommandEvent(doc.CommandWillStartHandlers, frame.Name);
            return frame;
        }

        /// <summary>Takes the command off the stack and raises CommandEnded, CommandCancelled or CommandFailed.</summary>
        static void EndCommand(CommandFrame frame)
        {
            CommandStack.Remove(frame);
            lastCommandFailed = frame.Failed;
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc != null)
                doc.OnCommandEvent(frame.Failed ? doc.CommandFailedHandlers : frame.Cancelled ? doc.CommandCancelledHandlers : doc.CommandEndedHandlers, frame.Name);
        }

        /// <summary>
        /// An answer of Ask: a cancel marks the running command cancelled. An answer to a prompt
        /// of a command that is not one of the editor's (which report their own kind of input) is
        /// reported to the command-line monitor as typed text.
        /// </summary>
        static string Answered(string prompt, string line)
        {
            if (line == null)
            {
                if (CommandStack.Count > 0)
                    CommandStack[CommandStack.Count - 1].Cancelled = true;
                if (drivenHere != null)
                    drivenHere.Cancelled = true;
            }
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (editorPrompt == 0 && !askingUser && CommandStack.Count > 0 && prompt != "Command: " && doc != null)
            {
                var status = line == null ? PromptStatus.Cancel : line.Length == 0 ? PromptStatus.None : PromptStatus.OK;
                Autodesk.AutoCAD.Internal.PreviousInput.CommandLineMonitorServices.Instance().GetCommandLineMonitor(doc)
                    .OnGetInput(Autodesk.AutoCAD.Internal.PreviousInput.InputModes.eGetString, prompt, null, status, line, line);
            }
            return line;
        }

        /// <summary>Ask for one of the editor's prompts, which reports its answer itself.</summary>
        internal static string AskPrompt(string prompt)
        {
            editorPrompt++;
            try
            {
                return Ask(prompt);
            }
            finally
            {
                editorPrompt--;
            }
        }

        /// <summary>Asks the user, never the CommandAsync that drives this command (a dialog's question).</summary>
        public static string AskUser(string prompt)
        {
            askingUser = true;
            try
            {
                return Ask(prompt);
            }
            finally
            {
                askingUser = false;
            }
        }

        /// <summary>
        /// In a command that CommandAsync drives, a prompt gives the turn back to the caller and
        /// waits for its next input. False when the user answers instead.
        /// </summary>
        static bool TryDrivenInput(string prompt, out string line)
        {
            line = null;
            var driven = drivenHere;
            if (driven == null || askingUser)
                return false;
            driven.Yielded.Release();
            driven.Resume.Wait();
            if (driven.UserAnswers)
                return false;
            line = driven.Input;
            Console.Write(prompt);
            Console.WriteLine(line ?? "*Cancel*");
            return true;
        }

        /// <summary>The text an item of CommandAsync is typed as; null cancels, "\\" lets the user answer.</summary>
        static string Token(object item)
        {
            if (item == null)
                return null;
            if (item is Point3d)
            {
                var p = (Point3d)item;
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.X, p.Y, p.Z);
            }
            if (item is Point2d)
            {
                var p = (Point2d)item;
                return string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y);
            }
            if (item is SelectionSet)
                return string.Join(" ", ((SelectionSet)item).GetObjectIds().Select(i => i.Handle.ToString()));
            if (item is IEnumerable<ObjectId>)
                return string.Join(" ", ((IEnumerable<ObjectId>)item).Select(i => i.Handle.ToString()));
            if (item is ObjectId)
                return ((ObjectId)item).Handle.ToString();
            return Convert.ToString(item, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Types the items one after the other: each answers the prompt of the command this caller
        /// started, or, when none waits, starts a command. Returns when the command asks again or
        /// ends; throws when it was cancelled or failed, or the name is no command.
        /// </summary>
        internal static void CommandAsync(object[] items)
        {
            foreach (var item in items ?? new object[] { null })
            {
                string token = Token(item);
                var child = waitingChild;
                if (child == null)
                {
                    if (token == "\\")
                        token = Ask("Command: ");
                    if (string.IsNullOrEmpty(token))
                        continue;
                    if (!IsCommand(token))
                    {
                        Console.WriteLine("Unknown command \"" + token.ToUpperInvariant() + "\".");
                        throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "Unknown command " + token);
                    }
                    Console.WriteLine("Command: " + token);
                    child = new DrivenCommand();
                    var started = child;
                    var thread = new Thread(() =>
                    {
                        drivenHere = started;
                        AnswerDialogs(true);
                        try
                        {
                            Execute(token);
                            started.Failed = lastCommandFailed;
                        }
                        finally
                        {
                            AnswerDialogs(false);
                            started.Finished = true;
                            started.Yielded.Release();
                        }
                    });
                    thread.IsBackground = true;
                    thread.Start();
                }
                else
                {
                    child.UserAnswers = token == "\\";
                    child.Input = token;
                    child.Resume.Release();
                }
                child.Yielded.Wait();
                waitingChild = child.Finished ? null : child;
                if (child.Cancelled || child.Failed)
                {
                    bool cancelled = child.Cancelled;
                    child.Cancelled = child.Failed = false;
                    throw new Autodesk.AutoCAD.Runtime.Exception(cancelled ? ErrorStatus.UserBreak : ErrorStatus.InvalidInput);
                }
            }
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public delegate void CommandCallback();
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class CommandEventArgs : EventArgs
    {
        public string GlobalCommandName { get; internal set; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public partial class LispWillStartEventArgs : EventArgs
    {
        public string FirstLine { get; internal set; }
    }

    public delegate void LispWillStartEventHandler(object sender, LispWillStartEventArgs e);

    public partial class Document
    {
        internal CommandEventHandler CommandWillStartHandlers;
        internal CommandEventHandler CommandEndedHandlers;
        internal CommandEventHandler CommandCancelledHandlers;
        internal CommandEventHandler CommandFailedHandlers;

        public event CommandEventHandler CommandWillStart { add { CommandWillStartHandlers += value; } remove { CommandWillStartHandlers -= value; } }
        public event CommandEventHandler CommandEnded { add { CommandEndedHandlers += value; } remove { CommandEndedHandlers -= value; } }
        public event CommandEventHandler CommandCancelled { add { CommandCancelledHandlers += value; } remove { CommandCancelledHandlers -= value; } }
        public event CommandEventHandler CommandFailed { add { CommandFailedHandlers += value; } remove { CommandFailedHandlers -= value; } }

        /// <summary>The console has no LISP, so these are never raised.</summary>
        public event LispWillStartEventHandler LispWillStart;
        public event EventHandler LispEnded;
        public event EventHandler LispCancelled;

        /// <summary>The innermost running command, or "".</summary>
        public string CommandInProgress
        {
            get { return CadHost.Host.CommandStack.Count == 0 ? "" : CadHost.Host.CommandStack[CadHost.Host.CommandStack.Count - 1].Name; }
        }

        internal void OnCommandEvent(CommandEventHandler handlers, string name)
        {
            if (handlers != null)
                handlers(this, new CommandEventArgs { GlobalCommandName = name });
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        /// <summary>
        /// Types the items on the command line: a command name starts it, the next items answer
        /// its prompts. Done when the command asks for more input or ends.
        /// </summary>
        public Task CommandAsync(params object[] items)
        {
            CadHost.Host.CommandAsync(items);
            return Task.FromResult(0);
        }
    }
}
