using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.UserControls;
using Autodesk.AutoCAD.Windows;
using SystemObjects = Autodesk.AutoCAD.Runtime.SystemObjects;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    ///   AutoCAD may show the tabs in Ribbon, or a floating PaletteSet.
    /// </summary>
    public static class DocumentSwitchServices
    {
        /// <summary>
        /// Let's user calling the service know where they should locate their content if both in Ribbon and a floating PaletteSet
        /// </summary>
        public enum DocumentSwitchControlContainer
        {
            RibbonPalette = 0, // In Ribbon.
            ESW = 1 // In Palette Set
        };
        static Border mDocSwitchCtrlBorder = new Border();        
        private static DocumentSwitchControlContainer Container { get; set; }

        /// <summary>
        /// Decides whether the tabs are shown and where: the docked ribbon or the floating palette
        /// set. It is re-run whenever FILETABSTATE, WSCURRENT, the first document or startup state
        /// changes.
        /// </summary>
        public static void PlaceDocumentSwitchControl()
        {
            // Initialize DocumentSwitchControl only if the system variable FILETABSTATE is available.
            //
            if (!SubSetting.IsSysVarEnabled("FILETABSTATE"))
                return;

            // If no instance for Document Switch control, e.g. we are unable to create one in the static constructor, 
            // simulate a scenario that AutoCAD launches with FILETABSTATE=0, and turn it any way to 0 if we cannot create the control,
            // e.g. launch AutoCAD with /SClean.
            if (GetInstance() == null)
            {
                // Control creation can be refused by an environment variable, which also forces
                // FILETABSTATE to 0.
                return;
            }

            // The tabs are hidden when there are no windows, or when non-drawing documents are
            // disabled and no drawing window is open.
            bool bIsDocSwitchVisible = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABSTATE") == 1);
            if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.Count == 0)
                bIsDocSwitchVisible = false;

            if (Utils.IsNonDrawingDocumentDisabled() && 
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.OfType<DrawingDocumentWindow>().FirstOrDefault() == null)
            {
                bIsDocSwitchVisible = false;
            }

            if (!bIsDocSwitchVisible)
            {
                // The ribbon has to refresh its own file tab area, since the control may currently
                // be parented there.
                if (null != Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet)
                    Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.UpdateFileTabDisplay();
                // Does nothing unless the palette set is the current container.
                ShowFileTabESW(false);
                return;
            }

            // A visible ribbon only hosts the tabs when docked at the top; otherwise the palette
            // set does.
            bool bIsRibbonVisible = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("RIBBONSTATE") == 1);
            if (bIsRibbonVisible)
                SetContainerBasedonRibbonDockState();
            else
                PlaceControlInESW();
        }

       
        // Create the DocumentSwitch Control here
        static bool mHandlersAdded = false;
        static PaletteSet mDocumentSwitchPaletteSet = null;
        static DocumentSwitchControl mDocumentSwitchControl = null;
        /// <summary>
        /// Creation is lazy and happens at most once; event handlers are attached only when
        /// creation succeeds.
        /// </summary>
        private static void CreateDocumentSwitchControl()
        {
            if (mDocumentSwitchControl == null)
            {
                string strDisableFileTabsAndLayoutTabs = System.Environment.GetEnvironmentVariable("DISABLEFILETABSANDLAYOUTTABS");
                bool bDisableFileTabsAndLayoutTabs = false;
                // Only the value "yes", in any letter case, disables the tabs.
                if (!String.IsNullOrEmpty(strDisableFileTabsAndLayoutTabs))
                    bDisableFileTabsAndLayoutTabs = strDisableFileTabsAndLayoutTabs.Equals("yes", StringComparison.InvariantCultureIgnoreCase);
                if (bDisableFileTabsAndLayoutTabs)
                {
                    SystemObjects.Variables["FILETABSTATE"].Value = (short)0;
                    return;
                }
                // Create a Control to bind information for evevry file tab.
                mDocumentSwitchControl = new DocumentSwitchControl();

                // Container for the File Switch Control may have a differnt visibility than the control. Set the explicit visibility of the control anyway.
                mDocumentSwitchControl.Visibility = Visibility.Collapsed;

                // Care about open document events to populate the tab collection
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(DocumentWindowCollection_CollectionChanged);

                // Care about the FileTab System Variable for changes to display/not display
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += new Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventHandler(AcadApplication_SystemVariableChanged);

                // Handle the Ribbon Show/Close events to notify the DropDown Control
                if (null != Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet)
                {
                    Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.DockStateChanged += new EventHandler(RibbonPaletteSet_DockStateChanged);
                    // Records the subscription so PlaceControlInRibbon does not subscribe a second
                    // time.
                    mHandlersAdded = true;
                }

            }
        }

        private static DocumentSwitchControl GetInstance()
        {
            if (mDocumentSwitchControl == null)
                CreateDocumentSwitchControl();
            return mDocumentSwitchControl;
        }

        static bool mbFileTabsWasVisible = true;
        static bool mbInCleanScreen = false;
        /// <summary>
        /// Only acts when the palette set owns the control. It assumes the palette set was already
        /// created by PlaceControlInESW.
        /// </summary>
        private static void ShowFileTabESW(bool show)
        {
            // Bring up the PaletteSet if this is our instructed storage container.
            // If this container is not in ESW, ignor this request to bring up the PaletteSet.
            if (Container != DocumentSwitchControlContainer.ESW)
                return;

            // We need to check GetInstance is not null here since we should support users to
            // switch back and forth between 2 content storage containers, their PlaceDocumentSwitchControl is key.
            if (GetInstance() == null)
                return;

            // The control's own visibility is set as well as the palette set's, because other code
            // may have collapsed the control directly.
            if (show)
            {
                // we do need to make the doc switch control visible here.
                // this fixes the case when the preview dialog is first demand-loaded and it sets doc switch control as collapsed, later toggling fvs wont affect it.
                mDocumentSwitchPaletteSet.Visible = true;
                GetInstance().Visibility = Visibility.Visible;
            }
            else
            {
                mDocumentSwitchPaletteSet.Visible = false;
                GetInstance().Visibility = Visibility.Collapsed;
            }
        }

        static void RibbonPaletteSet_DockStateChanged(object sender, EventArgs e)
        {
            SetContainerBasedonRibbonDockState();
        }

        /// <summary>
        ///   Where to show the DocumentSwitchControl? That is, for a horizontal list.
        ///   would like them seen in the Ribbon Panel or Floating PaletteSet
        /// </summary>
        private static void SetContainerBasedonRibbonDockState()
        {
            // Only a top dock counts as hosting the tabs in the ribbon; every other dock state
            // falls back to the palette set.
            if (Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.DockState == Autodesk.Internal.Windows.RibbonDock.Top)
            {
                PlaceControlInRibbon();
            }
            else
            {
                PlaceControlInESW();
            }
        }

        /// <summary>
        /// A WPF element can have only one parent, so the control is detached from the ribbon panel
        /// before the border takes it.
        /// </summary>
        private static void PlaceControlInESW()
        {
            // If the Border class contain a child, 
            // the Border class cannot be set as a parent for other children, so we must clear the children if existed.
            StackPanel spRibbonStackPanelParent = GetRibbonParentStackPanel();
            if (spRibbonStackPanelParent != null && spRibbonStackPanelParent.Children.Contains(GetInstance()))
            {
                spRibbonStackPanelParent.Children.Remove(GetInstance());
            }

            if (null == mDocumentSwitchPaletteSet)
            {
                // The fixed Guid keeps the palette set identity stable, so its persisted state is
                // found again on later sessions.
                mDocumentSwitchPaletteSet = new PaletteSet("Document Switch", "FileTab", new Guid("618C5FEF-B687-4F57-8C82-FDEB1023DE58"));

                mDocumentSwitchPaletteSet.DockEnabled = DockSides.Top;

                // Document switch is only horizental. The height has nothing to do with DPI. We only need to set the height for the WIDTH will be updated on the fly.
                SetPaletteSize();

                mDocumentSwitchPaletteSet.Style = PaletteSetStyles.SingleRowDock | PaletteSetStyles.SingleRowNoVertResize | PaletteSetStyles.SingleColNoHorzResize | PaletteSetStyles.NoTitleBar;
                mDocSwitchCtrlBorder.Child = GetInstance();
                // The palette set holds the shared border, not the control, so the control can be
                // moved in and out without rebuilding the palette set.
                mDocumentSwitchPaletteSet.AddVisual("DocumentSwitch", mDocSwitchCtrlBorder, true);

                mDocumentSwitchPaletteSet.SizeChanged += new PaletteSetSizeEventHandler(DocumentSwitchControl_SizeChanged);
            }

            // PlaceControlInRibbon empties the border; put the control back when returning to the
            // palette set.
            if (mDocSwitchCtrlBorder.Child == null)
            {
                // Clear Parent taken in mRibbonDocSwitchStackPanel.
                mDocSwitchCtrlBorder.Child = GetInstance();
            }

            // Now dock the PaletteSet at the top.
            SetPaletteSize();

            mDocumentSwitchPaletteSet.Dock = DockSides.Top;
            // Visibility follows FILETABSTATE here, apart from the no-document checks made in
            // PlaceDocumentSwitchControl.
            bool bIsDocSwitchVisible = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABSTATE") == 1);
            if (bIsDocSwitchVisible)
            {
                GetInstance().Visibility = Visibility.Visible;
                mDocumentSwitchPaletteSet.Visible = true;
            }
            else
            {
                GetInstance().Visibility = Visibility.Collapsed;
                mDocumentSwitchPaletteSet.Visible = false;
            }
            
            // Set last, so ShowFileTabESW ignores requests until the palette set is fully placed.
            Container = DocumentSwitchControlContainer.ESW;
        }

        private static void PlaceControlInRibbon()
        {
            // The border must give up the control before the ribbon panel can add it as a child.
            if (null != mDocumentSwitchPaletteSet)
            {
                mDocumentSwitchPaletteSet.Visible = false;
                // Clear Border Parent so that Ribbon Parent Panel can take in.
                mDocSwitchCtrlBorder.Child = null;
            }

                
            StackPanel sp = GetRibbonParentStackPanel();
            if (sp != null)
            {
                if (!sp.Children.Contains(GetInstance()))
                {
                    sp.Children.Add(GetInstance());

                    // Covers the case where the ribbon palette set did not exist yet when the
                    // control was created.
                    if (!mHandlersAdded)
                    {
                        Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.DockStateChanged += new EventHandler(RibbonPaletteSet_DockStateChanged);
                        mHandlersAdded = true;
                    }
                }
                Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.UpdateFileTabDisplay();
            }


            Container = DocumentSwitchControlContainer.RibbonPalette;
        }        
               
        /// <summary>
        /// Only changed variables are handled; each branch updates the placement or the view model.
        /// </summary>
        static void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {            
            if (e.Changed && e.Name.Equals("FILETABSTATE", StringComparison.InvariantCultureIgnoreCase))
            {
                PlaceDocumentSwitchControl();

                // When FILETABSTATE changes during clean screen, that new value becomes the state
                // to restore on exit.
                if (mbInCleanScreen)
                {
                    mbFileTabsWasVisible = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABSTATE") == 1);
                } 
                return;                
            }            
            else if (e.Changed && e.Name.Equals("FILETABPREVIEW", StringComparison.InvariantCultureIgnoreCase))
            {
                // 0 for vertical or dropdown, otherwise horizental. Change the tab items layout.
                short iPreview = (short)Autodesk.AutoCAD.Runtime.SystemObjects.Variables["FILETABPREVIEW"].Value;                
                FileTabsData data = GetInstance().DataContext as FileTabsData;
                if (data == null) return;

                // Any non-zero FILETABPREVIEW selects the horizontal list.
                data.IsPreviewHorizontalList = (iPreview == 0) ? false : true;
            }
            else if (e.Changed && e.Name.Equals("TEXTEDITOR", StringComparison.InvariantCultureIgnoreCase))
            {
                // 0 means the text editor is off.
                short iPreview = (short)Autodesk.AutoCAD.Runtime.SystemObjects.Variables["TEXTEDITOR"].Value;                
                FileTabsData data = GetInstance().DataContext as FileTabsData;
                if (data == null) return;

                // Only TEXTEDITOR == 0 counts as off.
                data.IsTextEditorOff = (iPreview != 0) ? false : true;
            }
            else if (e.Changed && e.Name.Equals("CLEANSCREENSTATE", StringComparison.InvariantCultureIgnoreCase))
            {
                // Entering clean screen remembers whether the tabs were shown and hides them.
                // Leaving it restores the remembered state, which also re-enters this handler
                // through FILETABSTATE.
                bool bCleanScreen = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CLEANSCREENSTATE") == 1);

                if (bCleanScreen)
                {
                    mbFileTabsWasVisible = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABSTATE") == 1);
                    if (mbFileTabsWasVisible)
                        SystemObjects.Variables["FILETABSTATE"].Value = (short) 0;
                    
                    mbInCleanScreen = true;
                }
                else
                {
                    mbInCleanScreen = false;
                    if (mbFileTabsWasVisible)
                        SystemObjects.Variables["FILETABSTATE"].Value = (short)1;
                    else SystemObjects.Variables["FILETABSTATE"].Value = (short)0;

                }

            }
            else if (e.Changed && e.Name.Equals("WSCURRENT", StringComparison.InvariantCultureIgnoreCase))
            {
                PlaceDocumentSwitchControl();
            }
        }
               

        /// <summary>
        /// Only Add, Remove and Replace affect placement; other actions are ignored.
        /// </summary>
        static void DocumentWindowCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Currently only handling the add/remove items in the Document Collection
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // If we're adding the first document, we need to re-draw
                        // the tabs to show them.
                        bool showFileTabs = Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.Count == 1;
                        // Due to the fact that we consider only drawings as docs, we need re-check if this document is the first one whose type is drawing.
                        // See the details about this constriant in Utils.IsNonDrawingDocumentDisabled().
                        // If the docment type is not drawing, we should consider this drawing as the first one to support scenarios wbhere Solution is served as a subtab.
                        if (Utils.IsNonDrawingDocumentDisabled())
                            showFileTabs = e.NewItems.OfType<DrawingDocumentWindow>().FirstOrDefault() != null && Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.OfType<DrawingDocumentWindow>().Count() == 1;
                        // Placement re-runs only for the first document, or the first drawing when
                        // non-drawing documents are disabled; later documents just join the bound
                        // collection.
                        if (showFileTabs)
                            PlaceDocumentSwitchControl();
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // This event is raised twice and the second time, the container returns empty.
                        // Let's exit from here if we have no document opened
                        // In case new tab mode is off we need to make sure that Solution is closed as well
                        // Otherwise file tabs should be displayed
                        if (Utils.IsNonDrawingDocumentDisabled() || (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("NEWTABMODE") == 0)
                        {
                            // The palette set is hidden only when the removed items included a
                            // drawing and no drawing remains open.
                            if (e.OldItems != null && e.OldItems.OfType<DrawingDocumentWindow>().FirstOrDefault() != null && Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.OfType<DrawingDocumentWindow>().FirstOrDefault() == null)
                            {
                                ShowFileTabESW(false);
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        // handle FILETABSTATE in startup phase
                        // in command context, FILETABSTATE is controlled in WindowData
                        if (Utils.IsInStartup())
                            PlaceDocumentSwitchControl();
                        break;
                    }
                default:
                    break;
            }
        }


        /// <summary>
        /// Resizing the palette set pins its height back to the control height.
        /// </summary>
        static void DocumentSwitchControl_SizeChanged(object sender, PaletteSetSizeEventArgs e)
        {
            SetPaletteSize();
        }


        static StackPanel mRibbonDocSwitchStackPanel = null;
        /// <summary>
        /// Keeps the current width and forces the height to the control's Height. Truncating toward
        /// zero means a height of 28.7 becomes 28.
        /// </summary>
        private static void SetPaletteSize()
        {
            // There is a bug in CLSV,. if you check/uncheck CLSV for 4-5 times, you will notice that 
            // once the CLSV is on it always show up the PaletteSet Size too small and vice versa.
            // The test reveals that mDocumentSwitchPaletteSet.SizeChanged {} gets called when CLSV is going off BUT not CLSV going on.
            // Now I make the changes to make the width remain the same when going off or on, while adjust the height large enough when CLSV is in use.
            Size size = mDocumentSwitchPaletteSet.DeviceIndependentSize;
            
            // Get the DocumentSwitch Control desired height here, we do need this code to reproduce OSD9155523.
            int iHeight = (int) (GetInstance().Height);
            size.Height = iHeight;
            mDocumentSwitchPaletteSet.DeviceIndependentSize = size;            
        }

        /// <summary>
        /// Cached after the first lookup. Climbs visual parents until it reaches the one named
        /// "ribbonControlStackPanel", and returns null if none is found.
        /// </summary>
        private static StackPanel GetRibbonParentStackPanel()
        {
            if (mRibbonDocSwitchStackPanel == null)
            {
                if (null == Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet)
                    return null;

                mRibbonDocSwitchStackPanel = Autodesk.AutoCAD.Ribbon.Util.FindVisualParent<StackPanel>(Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl);                
            }


            while (mRibbonDocSwitchStackPanel != null && mRibbonDocSwitchStackPanel.Name != "ribbonControlStackPanel")
            {
                mRibbonDocSwitchStackPanel = Autodesk.AutoCAD.Ribbon.Util.FindVisualParent<StackPanel>(mRibbonDocSwitchStackPanel);
            }

            return mRibbonDocSwitchStackPanel;
        }

    }// DocumentSwitchServices
}
