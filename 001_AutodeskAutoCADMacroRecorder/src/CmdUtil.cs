/*
 * Runs AutoCAD commands from async code on the current document's editor. RunCommandAsync sends
 * every command: it awaits Editor.CommandAsync and turns an AutoCAD runtime exception into Cancel.
 * The pause helpers send a single backslash, as a pause for user input, inside a PauseStateHelper,
 * which sets OSMODE, DYNMODE and TEXTEVAL for the pause and restores them on dispose. The cancel
 * helpers send empty command calls, at most five times, while the command nesting depth is above
 * one.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using SM = Autodesk.AutoCAD.ApplicationServices.Core.SystemObjects;

namespace Autodesk.AutoCAD.MacroRecorder
{
    internal class CmdUtil
    {
        public static async Task<PromptStatus> PauseWhileCommandIsInProgressAsync(INode node, string cmdname)
        {
            // An empty command name is a caller error, so this throws instead of returning a
            // status.
            if (DebugUtil.Verify(!string.IsNullOrEmpty(cmdname)) == false)
                throw new ArgumentException("cmdname");
            Document doc = Util.curDoc();
            if (DebugUtil.Verify(doc != null) == false)
                return PromptStatus.Error;
            // If the command has already ended, this returns OK, so callers need not check first.
            if (Utils.IsCommandActive(cmdname) == false)
                return PromptStatus.OK;

            using (PauseStateHelper pane = new PauseStateHelper(node))
            {
                // Each pass answers one prompt, so a command that needs three inputs takes three
                // passes.
                while (Utils.IsCommandActive(cmdname))
                {
                    PromptStatus result = await RunCommandAsync("\\");
                    // Returning early still disposes the helper and restores the settings.
                    if (result == PromptStatus.Error || result == PromptStatus.Cancel)
                        return result;
                }
            }

            return PromptStatus.OK;
        }
        public static async Task<PromptStatus> PauseForInputAsync(INode node)
        {
            // Unlike the method above, this pauses just once, and only if some command is running.
            string cmdname = Util.CurrentCommand();
            if (string.IsNullOrEmpty(cmdname))
            {
                // nothing here -- we really shouldn't have been called
                return PromptStatus.Error;
            }

            using (PauseStateHelper pane = new PauseStateHelper(node))
            {
                return await RunCommandAsync("\\");
            }
        }

        public static async Task<PromptStatus> RunCommandAsync(params object[] items)
        {
            Document doc = Util.curDoc();
            Editor ed = (DebugUtil.Verify(doc != null) ? doc.Editor : null);
            // A missing document or editor gives Cancel here, not Error.
            if (DebugUtil.Verify(ed != null) == false)
                return PromptStatus.Cancel;

            try
            {
                await ed.CommandAsync(items);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // Only AutoCAD runtime exceptions become Cancel; other exception types reach the
                // caller.
                return PromptStatus.Cancel;
            }
            return PromptStatus.OK;
        }

        public static async Task CancelCommandAsync(string cmdname)
        {
            if (Util.curDoc() == null || DebugUtil.Verify(string.IsNullOrEmpty(cmdname) == false) == false)
                return;

            // The loop stops after five tries, once the depth falls to one, or once the named
            // command ends. For example, at depth 3 it sends at most five empty calls.
            for (int i = 0; i < 5 && Internal.PreviousInput.CommandLineMonitorServices.Instance().CommandNestedDepth() > 1 && Utils.IsCommandActive(cmdname); i++)
            {
                // the ESCape might actually be answering a nested command prompt...
                await RunCommandAsync((object[])null);
            }
        }

        public static async Task CancelCommandAsync(INode node)
        {
            await CancelCommandAsync(Util.GetNodeCommandNameGlobal(node));
        }

        /// <summary>
        /// Works like the loop above, but without checking any command name.
        /// </summary>
        public static async Task CancelAllNestedCommandsAsync()
        {
            if (Util.curDoc() == null)
                return;

            for (int i = 0; i < 5 && Internal.PreviousInput.CommandLineMonitorServices.Instance().CommandNestedDepth() > 1; i++)
            {
                // the ESCape might actually be answering a nested command prompt...
                await RunCommandAsync((object[])null);
            }
        }

    }

}
