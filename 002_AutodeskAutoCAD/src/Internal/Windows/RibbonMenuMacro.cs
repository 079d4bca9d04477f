using System.Windows.Media;
using Autodesk.AutoCAD.Customization;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// A command macro as the ribbon shows it: its text, its images and its tooltip.
    /// </summary>
    public class RibbonMenuMacro
    {
        public RibbonMenuMacro(MenuMacro macro)
        {
            ElementID = macro.ElementID;
            Name = macro.Name;
            Macro = macro.Command;
            ToolTipData = new CommandToolTipData();
            ToolTipData.Title = macro.Name;
            ToolTipData.BasicContent = macro.HelpString;
            ToolTipData.CLICommand = macro.CLICommand;
            ToolTipData.Macro = macro.Command;
            ToolTipData.EnableHelp = true;
        }

        public string ElementID { get; private set; }

        public string Name { get; private set; }

        public string Macro { get; private set; }

        public ImageSource SmallImage { get; set; }

        public ImageSource LargeImage { get; set; }

        public CommandToolTipData ToolTipData { get; private set; }
    }

    /// <summary>
    /// The tooltip of a command: title, command line name, help, shortcut and extended content.
    /// </summary>
    public class CommandToolTipData
    {
        public string Title { get; set; }

        public string CLICommand { get; set; }

        public string BasicContent { get; set; }

        public string Shortcut { get; set; }

        public string UserTag { get; set; }

        public bool EnableHelp { get; set; }

        public string HelpSource { get; set; }

        public string HelpTopic { get; set; }

        public string Macro { get; set; }

        public string ExtendedContentSource { get; set; }

        public string ExtendedContentKey { get; set; }
    }

    /// <summary>
    /// A search result that stands for a command macro.
    /// </summary>
    internal class MacroResultItem
    {
        public MacroResultItem(RibbonMenuMacro macro)
        {
            Macro = macro;
        }

        public RibbonMenuMacro Macro { get; private set; }
    }
}
