using System;
using System.Windows.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Ribbon;
using System.Diagnostics;
namespace Autodesk.AutoCAD.Windows.Help
{
    /// <summary>
    /// UIFinder provides an api to find AutoCAD UI element which has been loaded by UI controler.
    /// Currently the supporting UI elements include:
    ///   1. Command ID in AutoCAD UI
    ///   2. AutoCAD help topic in AutoCAD UI, They are generally mapped one to one
    /// The returned message can be one of following:
    ///   1. Found   
    ///   2. Not found
    ///   3. Fail e.g Application modal, customization status and so on 
    ///      In this situation, it does not concern that whether the UI element exsits indeed.
    ///   4. Error - workspace
    ///      In this situation, it concerns that whether the UI element is in a workspace which
    ///      is not current workspace.
    ///   5. Error - contextual tab
    ///      In this situation, it concerns that whether the UI element is in a contextual tab 
    ///      which is not visisble.
    ///   
    /// </summary>
    public class UIFinder
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCMBUTTONDOWN = 0x00A7;

        private const int WM_MOUSEFIRST = 0x200;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_MOUSELAST = 0x20E;

        private static UIFinderItem m_highlightItem;
        /// <summary>
        /// Find a UI element and drawing rectangle on it.
        /// </summary>
        /// <param name="sTopic">command ID or help topic</param>
        /// <param name="bTopic">When True, sTopic is a help topic else it is command ID</param>
        /// <returns>On success, return value is emptry string.Otherwise return value is
        /// the message indicating the reason of failure. </returns>
        public static string FindMe(string sTopic, bool bTopic)
        {
            //First clear previous highlight rectangle in case of that 
            //drawing the previous rectangle fails on this time.
            Clear();
            // With an empty topic nothing is searched, and the earlier highlight has already been
            // cleared.
            if(string.IsNullOrEmpty(sTopic))
            {
                return string.Empty;
            }

            // Every source compares against this upper-case form.
            sTopic = sTopic.ToUpper();
            
            string sErrorMsg = string.Empty;

            UIFinderItem item = null;
            //Can not find AutoCAD dialog box, modeless document, modal ribbon when application is thread modal or in customization mode
            if (ComponentDispatcher.IsThreadModal || Application.IsInCustomizationMode)
            {
                sErrorMsg = ResxResource.GetString("UI_FINDER_ERROR_MODAL");
            }
            else if ((item = (new QATSource()).FindMe(sTopic, bTopic)) != null)
            {
                //Find it in QAT
            }
            else if(RibbonServices.RibbonPaletteSet == null || RibbonServices.RibbonPaletteSet.Visible == false || Autodesk.Windows.ComponentManager.Ribbon.IsEnabled == false)
            {
                // When no document is open, a different message explains why the ribbon is
                // unavailable.
                sErrorMsg = (Application.DocumentManager.MdiActiveDocument)!=null ? 
                    ResxResource.GetString("UI_FINDER_ERROR_NO_RIBBON") : ResxResource.GetString("UI_FINDER_ERROR_NTP");
            }
            else if (Autodesk.Windows.ComponentManager.Ribbon.CurrentAutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.AutoHidden || 
                     RibbonServices.RibbonPaletteSet.RolledUp)
            {
                sErrorMsg = ResxResource.GetString("UI_FINDER_ERROR_RIBBON_INVISIBLE");
            }
            else if((item = (new RibbonSource()).FindMe(sTopic, bTopic)) != null)
            {
                //Find it in Ribbon
            }
            else if ((item = (new WorkspaceSource()).FindMe(sTopic, bTopic)) != null)
            {

            }
            else
            {
                sErrorMsg = ResxResource.GetString("UI_FINDER_ERROR_NOT_FOUND");
            }

            if(item != null)
            {
                if (item is UIFinderErrorItem)
                {
                    sErrorMsg = (item as UIFinderErrorItem).Error;
                }
                else
                {
                    try
                    {
                        UIFinderItem.DisplayStatus status = item.ShowMe();
                        switch (status)
                        {
                            case UIFinderItem.DisplayStatus.CanShow:
                                //Add the listen to the keyboard, press any key to clear rectangle highlight
                                Application.PreTranslateMessage += new PreTranslateMessageEventHandler(MonitorInput);
                                m_highlightItem = item;
                                break;
                            case UIFinderItem.DisplayStatus.Obscured:
                                sErrorMsg = ResxResource.GetString("UI_FINDER_ERROR_OBSCURE");
                                break;
                            case UIFinderItem.DisplayStatus.Invisible:
                                sErrorMsg = ResxResource.GetString("UI_FINDER_ERROR_SMALL_SIZE");
                                break;
                        }
                    }
                    catch(Exception e)
                    {
                        // A failure while showing leaves the error message empty, so the caller
                        // sees the same result as a success.
                        Trace.WriteLine(e.Message);
                    }
                }
            }
            return sErrorMsg;
        }
        private static void MonitorInput(object sender, PreTranslateMessageEventArgs e)
        {
            
            //WM_KEYDOWN WM_MOUSEDOWN
            bool bClear = false;
            if (e.Message.message >= WM_MOUSEFIRST && e.Message.message <= WM_MOUSELAST)
            {
                if (e.Message.message != WM_MOUSEMOVE)
                    bClear = true;
            }
            switch (e.Message.message)
            {
                case WM_NCLBUTTONDOWN:
                case WM_NCRBUTTONDOWN:
                case WM_NCMBUTTONDOWN:
                case WM_KEYDOWN:
                    bClear = true;
                    break;
            }
            if(bClear)
            {
                Clear();
            }
        }
        /// <summary>
        /// Does nothing when no highlight is active, so it can be called on every search and from
        /// any input.
        /// </summary>
        internal static void Clear()
        {
            if (m_highlightItem != null)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.PreTranslateMessage -= new PreTranslateMessageEventHandler(MonitorInput);
                m_highlightItem.HideMe();
                m_highlightItem = null;
            }
        }
    }
}
