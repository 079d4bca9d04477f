namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// How a playback error may be answered: a skippable step can be skipped, a user-correctable
    /// one can also be done by hand.
    /// </summary>
    public enum ErrorType
    {
        Skippable,
        UserCorrectable
    }

    public interface IErrorHandler
    {
        ErrorType ErrorType { get; }
        string MacroName { get; }
        string Description { get; set; }
        bool ShowCmdLineHistory { get; set; }
    }

    /// <summary>
    /// One playback error of a macro.
    /// </summary>
    class ErrorManager : IErrorHandler
    {
        public ErrorManager(ErrorType errorType, string macroName)
        {
            ErrorType = errorType;
            MacroName = macroName;
        }

        public ErrorType ErrorType { get; private set; }
        public string MacroName { get; private set; }
        public string Description { get; set; }
        public bool ShowCmdLineHistory { get; set; }
    }
}
