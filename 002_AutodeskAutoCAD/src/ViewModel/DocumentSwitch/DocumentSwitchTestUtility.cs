using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.UserControls;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ViewModel.DocumentSwitch;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// Class DocumentSwitchTestUtility is used to raise test events. 
    /// </summary>
    public static class DocumentSwitchTestUtility
    {
        /// <summary>
        /// Test helpers that reach the tab control through the ribbon palette set. Lookups are
        /// cached after the first non-null find.
        /// </summary>
        private static DocumentSwitchControl mDocSwitchControl;

        /// <summary>
        /// Returns the Document switch control
        /// </summary>
        private static DocumentSwitchControl DocSwitchControl
        {
            get
            {
                // The control is only cached once a ribbon palette set exists; until then this
                // returns null each time.
                if (mDocSwitchControl == null && Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet != null)
                    mDocSwitchControl = Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.DocumentSwitchControl;

                return mDocSwitchControl;
            }
        }
                       
        private static TabControl mTabControl;
        static TabControl FileTabControl
        {
            get
            {
                // A null result is not cached, so the search is repeated on the next access.
                if(mTabControl == null)
                    mTabControl = Autodesk.AutoCAD.Ribbon.Util.FindVisualChild<TabControl>(DocSwitchControl);
                return mTabControl;
            }
        }

        private static ComboBox mDropDownList;
        static ComboBox FileDropDownList
        {
            get
            {
                if (mDropDownList == null)
                    mDropDownList = Autodesk.AutoCAD.Ribbon.Util.FindVisualChild<ComboBox>(DocSwitchControl);
                return mDropDownList;
            }
        }

        /// <summary>
        ///  This is the last tab item when the new tab button is enabled.
        /// </summary>
        public static Button mNewTabButton;
        static Button NewTabButton
        {
            get
            {
                if (mNewTabButton == null)
                {
                    mNewTabButton = Autodesk.AutoCAD.Ribbon.Util.FindChildByName(DocSwitchControl, "NewTabButton") as Button;
                }

                return mNewTabButton;
            }
        }

        /// <summary>
        /// Returns the number of items in the file tab
        /// </summary>
        /// <returns>The count of file tab</returns>
        public static int GetFileTabsCount()
        {
            // Includes the new tab button only if it is an item; the automation peer adds it
            // separately.
            if (FileTabControl == null || FileTabControl.Items == null) return 0;

            return FileTabControl.Items.Count;
        }

        /// <summary>
        /// Returns the names of the drawings displayed in the file tab.
        /// </summary>
        /// <returns>A List of the filetab names</returns>
        public static List<string> GetFileTabNames()
        {
            // Returns null, not an empty list, when the control cannot be found.
            if (FileTabControl == null || FileTabControl.Items == null) return null;

            List<string> Names = new List<string>();
            // Each item is cast to WindowData; an item of any other type throws here.
            foreach (WindowData item in FileTabControl.Items)
            {
                if (item != null)
                    Names.Add(item.Title);
            }
            return Names;
        }

        /// <summary>
        /// Activates a Drawing named drawingName if it is present in the filetab and returns true, else returns false
        /// </summary>
        /// <param name="drawingName">Tab name of the drawing</param>
        /// <returns>Returns true if the given filetab is activated else false</returns>
        public static bool ActivateFileTabDrawing(string drawingName)
        {
            if (FileTabControl == null || FileTabControl.Items == null) return false;

            foreach (WindowData item in FileTabControl.Items)
            {
                // Titles are compared exactly, and only the first tab with a matching title is
                // used.
                if (item != null && item.Title == drawingName)
                {
                    FileTabControl.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// close a Drawing whose tab name is drawingName if it is present in the filetab and returns true, else returns false
        /// </summary>
        /// <param name="drawingName">Tab name of the drawing</param>
        /// <returns>Returns true if given filetab was closed else returns false</returns>
        public static bool CloseDrawing(string drawingName)
        {
            if (FileTabControl == null || FileTabControl.Items == null) return false;

            foreach (WindowData item in FileTabControl.Items)
            {
                // A tab whose close command cannot execute is treated as not found.
                if (item != null && item.Title == drawingName && item.CloseCommand.CanExecute(null))
                {
                    item.CloseCommand.Execute(null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the drop down list items count
        /// </summary>
        /// <returns>Number of files listed in preview horizontal list</returns>
        public static int GetFileListItemsCount()
        {
            if (FileDropDownList == null || FileDropDownList.Items == null) return 0;

            return FileDropDownList.Items.Count;
        }

        /// <summary>
        /// Returns the LongTabText from dropdown list items
        /// </summary>
        /// <returns>List of filenames in Horizontal List</returns>
        public static List<string> GetFileListItemsNames()
        {
            if (FileDropDownList == null || FileDropDownList.Items == null) return null;
            List<string> Names = new List<string>();

            foreach (WindowData item in FileDropDownList.Items)
            {
                if (item != null) Names.Add(item.Title);
            }
            return Names;
        }

        /// <summary>
        /// This enum describes the color theme that in effect in file tool tips.
        /// </summary>
        public enum ColorTheme
        {
            Dark = 0,
            Light = 1,
        }

        /// <summary>
        /// This enum describes the types of tabs which are supported by AutoCAD.
        /// For this version, we do not consider PartiallyOpen as an exlusive type. For example, a dxf file can also be partially open.
        /// We need this notion to differentiate the tooltip and the icon that are displayed in each tab.
        /// </summary>
        public enum TabType
        {
            ReadOnly = 0,
            PartiallyOpen = 1,
            Dxf = 2,
            Dwg = 3,
            Dws = 4,
            Unknown = 5,
        };

        /// <summary>
        /// Method returns the file name of the drawing tab.
        /// </summary>
        /// <returns>Name of the tab</returns>
        public static string GetActiveFileTabName()
        {
            if (FileTabControl == null || FileTabControl.Items == null) return null;
            WindowData wd = FileTabControl.SelectedItem as WindowData;

            if (wd == null) return null;

            return wd.Title;
        }

        /// <summary>
        /// Activates a Drawing named drawingName if it is present in the FileDropDownList and returns true, else returns false.
        /// This method is specially implemented to unit test the file switch dropdown behavior
        /// If we select the drawing in file tab, set the title in filetab dropdown else set the title in Horizontal dropdown
        /// </summary>
        /// <param name="drawingName">File tab to be activated</param>
        /// <returns>Return a bool meaning success or failure</returns>
        public static bool ActivateFileFromDropdowm(string drawingName)
        {
            if (FileDropDownList == null || FileDropDownList.Items == null) return false;

            foreach (WindowData item in FileDropDownList.Items)
            {
                if (item != null && item.Title == drawingName)
                {
                    FileDropDownList.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method sets the color theme for the tooltips in file tab.
        /// Only Dark and Light are always supported and other theme will use either of these theme, so no additional theme will be added for the test.
        /// This method is specially implemented to unit test the filetab tooltip color behavior
        /// </summary>
        /// <param name="theme">Theme to set - Dark or Light</param>
        public static void SetColorTheme(ColorTheme theme)
        {
            // COLORTHEME is written as 0 for Dark and 1 for Light.
            Autodesk.AutoCAD.Ribbon.Util.SetSysVarSafely("COLORTHEME", theme == ColorTheme.Dark ? 0 : 1);
        }

        /// <summary>
        /// This method returns the ColorTheme that is currently set.
        /// </summary>
        /// <returns>Returns the ColorTheme that is currently used or set</returns>
        public static string GetColorTheme()
        {
            // Any theme other than Dark is reported as "Light".
            if (Autodesk.AutoCAD.Internal.ActiveThemeColor.CurrentTheme != Autodesk.AutoCAD.Internal.ColorThemeEnum.Dark)
                return "Light";
            else
                return "Dark";
        }

        /// <summary>
        /// This method gets the existing tab type. We currently supports the following tab types: DXF, DWG and DWS.
        /// This method assumes that all opened tabs are proper and we can neutrilize Open and Read only cases. _Although additional enum is defined, 
        /// we do not need to test such cases now_. One method is sufficient to get the result for this UI test.
        /// This method will be used to test the file tab icons in terms of tab type. We can move this method to be internal if not necessary.
        /// </summary>
        /// <param name="tabIdx">the tab idx we are interested in</param>
        /// <returns>returns the exact tab type</returns>
        public static TabType GetTabType(int tabIdx)
        {
            // An index outside the items range throws; it is not mapped to Unknown.
            if (FileTabControl == null || FileTabControl.Items == null) return TabType.Unknown;

            DrawingWindowData dwdData = FileTabControl.Items[tabIdx] as DrawingWindowData;
            if (dwdData != null)
            {
                string strFileExt = System.IO.Path.GetExtension(dwdData.Doc.Name);
                // Lower-cased, so ".DWG" matches too.
                strFileExt = strFileExt.ToLower();
                TabType tab;
                switch (strFileExt)
                {
                    // there are more and we must use the 5 list of data to neutironize the cases as in WindowData.CanRedraw(). As for files that can be qualified as tests,
                    // I do not think we need much complexity than this.
                    case ".dxf":
                        tab = TabType.Dxf;
                        break;
                    case ".dwg":
                        tab = TabType.Dwg;
                        break;
                    case ".dws":
                        tab = TabType.Dws;
                        break;
                    default:
                        tab = TabType.Unknown;
                        break;
                }

                // The enum has no Flags attribute, so a partially loaded drawing is reported as
                // PartiallyOpen in place of its file type.
                if (dwdData.IsDrawingPartiallyLoaded) tab = TabType.PartiallyOpen;

                return tab;
            }

            return TabType.Unknown;
        }

        /// <summary>
        /// This is a UI test. Returns the tooltip at the selected file tab index. Tooltip contains file name, file type, file path.
        /// This method will be used to test 2 features: 1) the tooltip at the selected file tab, 2) the tooltip color theme behavior.
        /// </summary>
        /// <param name="tabIdx">the tab idx us are accessing</param>
        /// <returns>returns the tool tip at a given file tab</returns>
        public static string GetTabItemTooltip(int tabIdx)
        {
            if (FileTabControl == null || FileTabControl.Items == null) return null;

            // Returns null when the container for this index has not been generated yet, for
            // example for a tab that has not been realized.
            TabItem tabItem = FileTabControl.ItemContainerGenerator.ContainerFromIndex(tabIdx) as TabItem;
            if (tabItem == null) return null;

            Grid tabContentGrid = (Grid)tabItem.Template.FindName("TabItemContentGrid", tabItem);
            if (tabContentGrid == null) return null;

            ToolTip toolTip = tabContentGrid.ToolTip as ToolTip;
            if (toolTip == null)
                return null;

            // Get the tool tip
            string str = toolTip.Content as string;
            // Falls back to the view model tooltip when the tooltip content is not a plain string.
            if (!string.IsNullOrEmpty(str))
                return str;
            // We are in testing mode.
            WindowData wd = FileTabControl.Items[tabIdx] as WindowData;
            if (wd != null)
                return wd.Tooltip;

            // Empty means a tooltip exists but no text could be found for it, which is different
            // from null.
            return "";
        }

        /// <summary>
        /// This is a UI test feature. We want to test the new tab button behavoir. By clicking on the + button, the new-tab-button should create a new drawing tab.
        /// This method will be used to test these features. In this method, it will check the dynamic cast of the 
        /// automation pattern from the obtained IInvokeProvider. 
        /// </summary>
        public static void SimulatePlusButtonClick()
        {
            if (NewTabButton == null) return;

            // Invoking through the automation pattern raises Click the same way a user click
            // would.
            ButtonAutomationPeer buttonAutomator = new ButtonAutomationPeer(NewTabButton);
            var invokeProvider = buttonAutomator.GetPattern(PatternInterface.Invoke) as System.Windows.Automation.Provider.IInvokeProvider;
            invokeProvider.Invoke();
        }


    }

}
