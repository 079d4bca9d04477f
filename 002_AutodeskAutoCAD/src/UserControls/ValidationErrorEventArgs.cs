/*
 * Carries a validation failure: a message, an error kind (empty, too long or bad characters) and
 * an optional new value. The constructors differ only in which of these they set, leaving the rest
 * null or at the first enum member, Empty.
 */
using System;

namespace Autodesk.AutoCAD.UserControls
{
    public class ValidationErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public string NewValue { get; set; }
        public ValidCharacterErrorType ErrorType { get; set; }

        public enum ValidCharacterErrorType
        {
            Empty,
            ExceedMaxChars,
            InvalidCharacters
        }

        public ValidationErrorEventArgs()
        { }

        public ValidationErrorEventArgs(string msg, ValidCharacterErrorType type)
        {
            ErrorType = type;
            Message = msg;
        }

        public ValidationErrorEventArgs(string msg, ValidCharacterErrorType type, string newValue)
        {
            ErrorType = type;
            Message = msg;
            NewValue = newValue;
        }
    }
}
