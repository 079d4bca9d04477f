namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// What happened to a layout.
    /// </summary>
    public enum LayoutEventType
    {
        Created,
        Switched,
        Removed,
        Copied,
        Renamed
    }
}
