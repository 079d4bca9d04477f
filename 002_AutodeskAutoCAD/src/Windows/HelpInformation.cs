using System;
using System.Windows;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// The help source and topic of what F1 was pressed on: a tooltip's content carries them as
    /// inherited help properties, a ribbon tooltip as its own.
    /// </summary>
    internal class HelpInformation
    {
        public HelpInformation(object sender)
        {
            object content = sender;
            Autodesk.Internal.Windows.ToolTip toolTip = sender as Autodesk.Internal.Windows.ToolTip;
            if (toolTip != null)
            {
                content = toolTip.Content;
            }

            RibbonToolTip ribbonToolTip = content as RibbonToolTip;
            if (ribbonToolTip != null)
            {
                Source = ribbonToolTip.HelpSource == null ? null : ribbonToolTip.HelpSource.ToString();
                Topic = ribbonToolTip.HelpTopic;
                return;
            }

            DependencyObject element = content as DependencyObject;
            if (element != null)
            {
                Uri source = ToolTipHelpService.GetHelpSource(element);
                Source = source == null ? null : source.ToString();
                Topic = ToolTipHelpService.GetHelpTopic(element);
            }
        }

        public string Source { get; private set; }

        public string Topic { get; private set; }

        /// <summary>
        /// The command a macro runs, which is its help topic: "^C^C_.LINE " gives "LINE". Null when
        /// the macro names no command.
        /// </summary>
        public static string GetTopicFromMacro(string macro)
        {
            if (string.IsNullOrEmpty(macro))
            {
                return null;
            }
            string text = macro.Replace("^C", "").TrimStart(' ', '\'', '_', '.', '-', '+');
            int end = text.IndexOfAny(new char[] { ' ', ';', '\n', '\r', '^', '\\' });
            if (end >= 0)
            {
                text = text.Substring(0, end);
            }
            return text.Length == 0 ? null : text.ToUpperInvariant();
        }
    }
}
