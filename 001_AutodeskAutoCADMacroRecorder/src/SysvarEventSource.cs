using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Records a system variable the user sets outside any command. A change made by a command
    /// is played back by that command, so it is not recorded again.
    /// </summary>
    class SysvarEventSource : EventSource
    {
        public override void EnableLowLevelMonitor()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += m_SystemVariableChanged;
        }

        public override void DisableLowLevelMonitor()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged -= m_SystemVariableChanged;
        }

        void m_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            if (!e.Changed || !string.IsNullOrEmpty(Util.CurrentCommand()) || !IsDesirableEvent())
                return;
            RecordEventArgs args = new RecordEventArgs();
            args.Node = new SysvarNode(e.Name, Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(e.Name));
            FireRecordItem(args);
        }
    }
}
