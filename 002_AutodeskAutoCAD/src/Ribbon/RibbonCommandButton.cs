namespace Autodesk.AutoCAD.Ribbon
{
    using Autodesk.Windows;

    /// <summary>
    /// A ribbon button that runs a command macro of a customization file. Converters also use it
    /// to carry the index of a split-button entry in UserData.
    /// </summary>
    public class RibbonCommandButton : RibbonButton
    {
        public RibbonCommandButton()
        {
        }

        public RibbonCommandButton(object userData)
        {
            UserData = userData;
        }

        public object UserData { get; set; }

        /// <summary>
        /// The command text the button sends.
        /// </summary>
        public string Macro { get; set; }

        /// <summary>
        /// The element id of the button's macro in its menu group.
        /// </summary>
        public string MenuMacroId { get; set; }

        /// <summary>
        /// A system variable value the button sets instead of running its macro.
        /// </summary>
        public object SystemVariableValue { get; set; }
    }
}
