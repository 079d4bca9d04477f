namespace SylaLiaDr
{
    /// <summary>
    /// The kind of window event a window event hook reports.
    /// </summary>
    internal enum WinEventType
    {
        None = 0
    }
}
