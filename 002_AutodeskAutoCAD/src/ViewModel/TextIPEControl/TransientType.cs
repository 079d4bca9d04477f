namespace Autodesk.AutoCAD.ViewModel.TextIPEControl
{
    /// <summary>
    /// The transient pop-ups of the text editor: after automatic numbering and after an
    /// automatic stack.
    /// </summary>
    public enum TransientType
    {
        AutoNumbering,
        AutoStack
    }
}
