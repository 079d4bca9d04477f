// Stand-in for the CAD host: live preview, which shows the effect of a value on the drawing
// before it is chosen. The console draws nothing, so a queued preview action runs at once and
// ending the preview only raises PreviewEnded.
using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class LivePreviewEventArgs : EventArgs
    {
        public LivePreviewEventArgs(Document document, object value)
        {
            Document = document;
            Value = value;
        }

        public Document Document { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>A method and its arguments, run as a preview step.</summary>
    public class LivePreviewAction
    {
        readonly Delegate method;
        readonly object[] arguments;

        public LivePreviewAction(Delegate method, params object[] arguments)
        {
            this.method = method;
            this.arguments = arguments;
        }

        internal void Run()
        {
            method.DynamicInvoke(arguments);
        }
    }

    public class LivePreview : IDisposable
    {
        static bool started;

        public static event EventHandler<LivePreviewEventArgs> PreviewEnded;

        readonly Document document;

        public LivePreview()
            : this(Application.DocumentManager.MdiActiveDocument)
        {
        }

        public LivePreview(Document document)
            : this(document, false)
        {
        }

        public LivePreview(Document document, bool endOnly)
        {
            this.document = document;
        }

        public static bool IsPreviewStarted()
        {
            return started;
        }

        public static bool IsPreviewStarted(Document document)
        {
            return started;
        }

        /// <summary>Runs the action now: a preview starts with its first action.</summary>
        public void QueueAction(LivePreviewAction action)
        {
            started = true;
            action.Run();
        }

        public void QueueAction(LivePreviewAction action, int delay)
        {
            QueueAction(action);
        }

        /// <summary>Drops the actions still queued; they have all run already.</summary>
        public void AbortAll()
        {
        }

        public void EndPreview()
        {
            EndPreview(0, true);
        }

        public void EndPreview(int reason, bool regen)
        {
            if (!started)
                return;
            started = false;
            if (PreviewEnded != null)
                PreviewEnded(null, new LivePreviewEventArgs(document, null));
        }

        public void Dispose()
        {
        }
    }
}
