/*
 * Converts a bound text into display text for a multi-binding: it takes the text, a delegate, a
 * maximum width and a bold flag, and when the delegate returns string it calls it with those
 * values packed into a TextOperationParameters, otherwise it shows the text unchanged. ConvertBack
 * copies the edited value to every source.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Autodesk.AutoCAD.UserControls
{
    public class TextOperationParameters
    {
        public string OriginalText { get; set; }
        public double MaxWidth { get; set; }
        public FontWeight FontWeightValue { get; set; }

        public TextOperationParameters(string text, double maxWdith)
        {
            OriginalText = text;
            MaxWidth = maxWdith;
        }

        public TextOperationParameters(string text, double maxWdith, FontWeight weight)
        {
            OriginalText = text;
            MaxWidth = maxWdith;
            FontWeightValue = weight;
        }
    }
    public class TruncatedTextConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any binding source has not produced a value yet, show an empty string rather than
            // reach the casts below with an unset placeholder.
            foreach (var value in values)
            {
                if (value == DependencyProperty.UnsetValue)
                    return "";
            }

            // Values are read by position: the text, the delegate, the width (which must be a
            // double) and the bold flag (which must be a bool).
            string text = values[0] as string;
            Delegate displayText = values[1] as Delegate;
            double maxWidth = (double)values[2];
            bool isBold = (bool)values[3];

            if (string.IsNullOrEmpty(text))
                return "";

            // check at runtime, I don't trust declarative code for delegate signature checking
            if (displayText != null &&
                typeof(string) == displayText.Method.ReturnType)
            {
                var fontWeightValue = FontWeights.Normal;
                if (isBold)
                    fontWeightValue = FontWeights.Bold;

                // The delegate is invoked with exactly one argument, so a delegate whose method
                // takes a different parameter list makes Invoke throw at run time.
                object[] parms = { new TextOperationParameters(text, maxWidth, fontWeightValue) };
                return displayText.Method.Invoke(displayText.Target, parms) as string;
            }
            else
            {
                return text;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Array.ConvertAll(targetTypes, t => value);
        }
    }
}
