/*
 * Validates a name typed into a WPF binding. Blank or whitespace-only input fails as Empty. After
 * trimming, text over 255 characters fails as ExceedMaxChars, and text containing any listed
 * character fails as InvalidCharacters. Each failure's ValidationErrorEventArgs, which holds a
 * resource message and an error type, is carried as the ValidationResult's error content.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace Autodesk.AutoCAD.UserControls
{
    public class ValidCharactersRule : ValidationRule
    {
        public ValidCharactersRule() : base()
        {
        }

        /// <summary>
        /// Builds a fresh list of the 13 rejected characters on each read, and the error message
        /// lists them in this same order.
        /// </summary>
        public List<char> InvalidChars
        {
            get
            {
                return new List<char>()
                {
                    '<', '>', '/', '\\', '\"', ':', ';', '?', '*', '|', ',', '=', '`'
                };
            }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var text = value as string;

            var handle = new ValidationErrorEventArgs();

            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                handle.Message = Windows.ResxResource.GetString("LayoutSwitch_EmptyName");
                handle.ErrorType = ValidationErrorEventArgs.ValidCharacterErrorType.Empty;
                return new ValidationResult(false, handle);
            }

            // Trimming first means surrounding spaces neither count toward the 255 limit nor get
            // checked as characters.
            text = text.Trim();

            try
            {
                bool result = ParseInputStringForInvalid(text, out handle);
                if (result == true)
                {
                    return new ValidationResult(true, handle);
                }
                else
                {
                    return new ValidationResult(false, handle);
                }
            }
            catch (System.Exception ex)
            {
                handle.Message = ex.Message;
                return new ValidationResult(false, handle);
            }
        }

        private bool ParseInputStringForInvalid(string input, out ValidationErrorEventArgs output)
        {
            output = new ValidationErrorEventArgs();

            // This has to limit to 255 chars since file name must be less than 255 chars.
            if (input.Length > 255)
            {
                output.Message = Windows.ResxResource.GetString("LayoutSwitch_NameTooLong");
                output.ErrorType = ValidationErrorEventArgs.ValidCharacterErrorType.ExceedMaxChars;
                return false;
            }

            if (input.IndexOfAny(InvalidChars.ToArray()) != -1)
            {
                output.Message = Windows.ResxResource.GetString("LayoutSwitch_NameUnsupportedCharacters");
                output.ErrorType = ValidationErrorEventArgs.ValidCharacterErrorType.InvalidCharacters;
                // Appends each rejected character after a space, so the message ends with the
                // characters < > / and so on, each preceded by a space.
                foreach (var c in InvalidChars)
                {
                    output.Message = output.Message + @" " + c;
                }
                return false;
            }
            return true;
        }
    }
}
