using System;

using Autodesk.AutoCAD.MacroRecorder;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Sets temporary drawing settings for a pause in playback and puts them back when disposed, so
    /// always use it in a using block around the wait for input.
    /// </summary>
    internal class PauseStateHelper : IDisposable
    {
        public PauseStateHelper() :
            this(null)
        {
        }
        State mState = new State();

        public PauseStateHelper(INode node)
        {
            // Object snaps off and TEXTEVAL on while paused; the false flag is passed to every
            // sysvar and the view, with true only for the view.
            mState.Add(new SysvarState("OSMODE", (short)0, false));
            mState.Add(new SysvarState("TEXTEVAL", (short)1, false));
            mState.Add(new SysvarState("DYNMODE", Util.GetNegativeDynmode(), false));
            mState.Add(new ViewState((SerializableSlimView)null, true));

            // don't care about state recording -- we might be stepping and want to
            // record our stepping

            mState.GetAt(StateFlag.Playback);

            // if we were passed a node, we want to set states to node playback time
            // and then reset them so it looks like this was recorded

            if (node != null)
            {
                MacroNode node2 = Util.GetMacroNode(node) as MacroNode;
                if (DebugUtil.Verify(node2 != null))
                {
                    // A node without a State object keeps the defaults above rather than its
                    // recorded snaps, dynamic input and view.
                    if (DebugUtil.Verify(node2.State as State != null))
                    {
                        State nodeState = (node2.State as State);
                        // Remembered so Dispose only restores the view when it was changed here.
                        mbRestoreMacroView = node2.RestoreViewAtInput;
                        if (mbRestoreMacroView)
                            nodeState.RestoreItem<ViewState>(StateFlag.Playback);
                        nodeState.RestoreItem("OSMODE", StateFlag.Playback);
                        nodeState.RestoreItem("DYNMODE", StateFlag.Playback);
                    }
                }
            }

            // now restore right back to recording

            mState.RestoreItem("TEXTEVAL", StateFlag.Recording);
        }
        bool mbRestoreMacroView = false;
        public void Dispose()
        {
            if (mbRestoreMacroView)
                mState.RestoreItem<ViewState>(StateFlag.Playback);
            // Order matters little, but every item set in the constructor must be put back here,
            // or the user's settings stay changed after playback.
            mState.RestoreItem("OSMODE", StateFlag.Playback);
            mState.RestoreItem("DYNMODE", StateFlag.Playback);
            mState.RestoreItem("TEXTEVAL", StateFlag.Playback);
        }
    }
}
