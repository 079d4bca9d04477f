namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Windows.Input;
    using Autodesk.Internal.Windows;
    using Autodesk.Windows;

    /// <summary>
    /// Runs ribbon, menu and quick access toolbar items: a command button sends its macro, any
    /// other item its command parameter text.
    /// </summary>
    internal class RibbonCommandHandler : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            RibbonCommandButton button = parameter as RibbonCommandButton;
            if (button != null && !string.IsNullOrEmpty(button.Macro))
            {
                RibbonUtil.SendStringToExecute(button.Macro, button, RibbonItemHost.Ribbon, true);
                return;
            }

            RibbonCommandItem item = parameter as RibbonCommandItem;
            string command = item != null ? item.CommandParameter as string : parameter as string;
            if (!string.IsNullOrEmpty(command))
            {
                RibbonUtil.SendStringToExecute(command, item, RibbonItemHost.Ribbon, true);
            }
        }
    }
}
