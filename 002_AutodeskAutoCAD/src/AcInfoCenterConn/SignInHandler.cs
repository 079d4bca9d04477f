/*
 * A command that can always run; running it calls WSUtils.Login, then raises CanExecuteChanged so
 * bound controls query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace Autodesk.AutoCAD.AcInfoCenterConn
{
    public class SignInHandler : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            Autodesk.AutoCAD.Internal.WSUtils.Login();
            // The event is null when nothing has subscribed.
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, new EventArgs());
            }
        }
    }
}
