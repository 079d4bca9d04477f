/*
 * Wraps a parameterless action and an optional validator as a WPF ICommand. CanExecute asks the
 * validator, keeps its last answer, and raises CanExecuteChanged only when that answer flips.
 * Without a validator the cached true is returned unchanged. Execute ignores its parameter.
 */
using System;
using System.Windows.Input;

namespace Autodesk.AutoCAD.ViewModel.HWTuner
{
    public class DelegateCommand : ICommand
    {
        private readonly Action m_action;
        private readonly Func<Object, Boolean> m_validator;

        public event EventHandler CanExecuteChanged;
        /// <summary>
        /// Last validator answer; starting at true keeps a command with no validator enabled.
        /// </summary>
        private bool m_bCanExecute = true;

        public DelegateCommand(Action action, Func<Object, Boolean> validator = null)
        {
            m_action = action;
            m_validator = validator;
        }

        public bool CanExecute(object parameter)
        {
            if (m_validator != null)
            {
                var bCanExecute = m_validator(parameter);
                // Raising only on a change matters because listeners re-query CanExecute on the
                // event; that repeat call finds the cached value equal and raises nothing more.
                if (bCanExecute != m_bCanExecute)
                {
                    m_bCanExecute = bCanExecute;
                    if (CanExecuteChanged != null)
                        CanExecuteChanged(this, new EventArgs());
                }
            }
            return m_bCanExecute;
        }

        public void Execute(object parameter)
        {
            if (null != m_action)
                m_action();
        }
    }
}
