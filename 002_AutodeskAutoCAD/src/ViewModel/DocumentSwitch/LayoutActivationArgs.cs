/*
 * Holds a requested but not yet applied layout switch: the target layout name and whether it is a
 * quick switch. Both properties are settable, so a pending request can be rewritten in place.
 */
namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    internal class LayoutActivationArgs
    {
        #region Constructor

        public LayoutActivationArgs(string layoutName, bool quickSwitch)
        {
            LayoutName = layoutName;
            QuickSwitch = quickSwitch; 
        }

        #endregion Constructor

        #region Properties

        public string LayoutName
        {
            get;
            set;
        }

        public bool QuickSwitch
        {
            get;
            set;
        }
        
        #endregion Properties
    }
}
