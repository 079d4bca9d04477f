// Stand-in for the CAD host: task dialogs read from a task dialog file, an XML file of
// <TaskDialog Id="..."> elements with WindowTitle, MainInstruction and ContentText, where
// %Name% is replaced by the value given for Name. The dialog is shown on the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Windows
{
    public partial class TaskDialog
    {
        /// <summary>The dialog with the given id, or null when the file or the id is missing.</summary>
        public static TaskDialog CreateFromFile(string fileName, string id, Dictionary<string, string> replacements)
        {
            if (!File.Exists(fileName))
                return null;
            XElement element = XDocument.Load(fileName).Descendants("TaskDialog").FirstOrDefault(e => (string)e.Attribute("Id") == id);
            if (element == null)
                return null;
            Func<string, string> text = name =>
            {
                string value = (string)element.Element(name) ?? "";
                if (replacements != null)
                {
                    foreach (KeyValuePair<string, string> pair in replacements)
                        value = value.Replace("%" + pair.Key + "%", pair.Value);
                }
                return value;
            };
            return new TaskDialog { WindowTitle = text("WindowTitle"), MainInstruction = text("MainInstruction"), ContentText = text("ContentText") };
        }

        /// <summary>Shows the dialog over a window of the host (the console has none).</summary>
        public int Show(IntPtr owner)
        {
            return Show();
        }
    }
}
