using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.UserControls;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ViewModel.LayoutSwitch
{
    /// <summary>
    /// Shows the layout tabs of the current drawing in their palette set while LAYOUTTAB is 1.
    /// </summary>
    public static class LayoutSwitchServices
    {
        static bool mHandlerAdded = false;

        internal static LayoutSwitchPaletteSet LayoutPaletteSet { get; private set; }

        /// <summary>
        /// Creates the palette set the first time the tabs are shown, and follows later changes of
        /// LAYOUTTAB.
        /// </summary>
        public static void PlaceLayoutSwitchControl()
        {
            if (!mHandlerAdded)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += AcadApplication_SystemVariableChanged;
                mHandlerAdded = true;
            }

            bool show = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("LAYOUTTAB") == 1;
            if (show && LayoutPaletteSet == null)
            {
                LayoutPaletteSet = new LayoutSwitchPaletteSet();
            }
            if (LayoutPaletteSet != null)
            {
                LayoutPaletteSet.Visible = show;
            }
        }

        static void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            if (e.Changed && e.Name.Equals("LAYOUTTAB", StringComparison.InvariantCultureIgnoreCase))
            {
                PlaceLayoutSwitchControl();
            }
        }
    }

    /// <summary>
    /// The palette set docked at the bottom that holds the layout tab control and its view model.
    /// </summary>
    internal class LayoutSwitchPaletteSet : PaletteSet
    {
        public LayoutSwitchPaletteSet()
            : base("Layout Switch", "LayoutTab", new Guid("4E43A1B2-5C8D-4F0E-9A67-3D2B1C0E8F51"))
        {
            LayoutControl = new LayoutSwitchControl();
            LayoutTabsData data = new LayoutTabsData();
            LayoutControl.DataContext = data;
            SizeChanged += new PaletteSetSizeEventHandler(data.LayoutPalleteSizeChanged);

            Style = PaletteSetStyles.SingleRowDock | PaletteSetStyles.SingleRowNoVertResize | PaletteSetStyles.NoTitleBar;
            DockEnabled = DockSides.Bottom;
            AddVisual("LayoutSwitch", LayoutControl, true);
            Dock = DockSides.Bottom;
        }

        public LayoutSwitchControl LayoutControl { get; private set; }
    }
}
