/*
 * Searches for a command ID or help topic in ribbon content that is not currently shown. It checks
 * the tabs of workspaces other than the current one, using the main and extended menu groups'
 * customization files, and then checks contextual tabs that are hidden. FindMe turns a workspace
 * hit into a WorkspaceItem, which opens the popup of the "WSSETTINGS" quick access control and
 * highlights the workspace name. If that control cannot be shown, FindMe returns an error item
 * instead. A hidden contextual tab hit becomes an error item naming the tab. The per-tab search
 * descends from tab to panel to rows and containers to controls, through the recursive FindItem.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.AutoCAD.Ribbon;

namespace Autodesk.AutoCAD.Windows.Help
{
    class WorkspaceSource : UIFinderSource
    {
        /// <summary>
        /// Returns null when neither search matches, so the caller falls through to its own
        /// not-found message. The contextual tab search runs only when no workspace contains the
        /// topic.
        /// </summary>
        internal override UIFinderItem FindMe(string sTopic, bool bTopic)
        {
            UIFinderItem item = null;
            string sWorkspace = FindItemInWorkspace(sTopic, bTopic);
            if (!string.IsNullOrEmpty(sWorkspace))
            {
                QATSource source = new QATSource();
                // The help topic "WSSETTINGS" is looked up in the quick access toolbar.
                // WorkspaceItem.ShowMe later opens this control's popup to point at the workspace.
                UIFinderRibbonItem itemWS = source.FindMe("WSSETTINGS", true) as UIFinderRibbonItem;
                // An error naming the workspace is produced in three cases: the control is absent,
                // Utils.WorkspaceVisible rejects the workspace, or the control's CanShow reports
                // anything other than CanShow.
                if(itemWS == null || !Autodesk.AutoCAD.Internal.Utils.WorkspaceVisible(sWorkspace) || itemWS.CanShow() != UIFinderItem.DisplayStatus.CanShow)
                {
                    item = new UIFinderErrorItem(string.Format(ResxResource.GetString("UI_FINDER_ERROR_WORKSPACE"), sWorkspace));
                }
                else
                {
                    item = new WorkspaceItem(sWorkspace, itemWS);
                }
            }
            else
            {
                string sTabName = FindItemInContextualTab(sTopic, bTopic);
                if (!string.IsNullOrEmpty(sTabName))
                {
                    item = new UIFinderErrorItem(string.Format(ResxResource.GetString("UI_FINDER_ERROR_CONTEXTUAL_TAB"), sTabName));
                }
            }
            
            return item;
        }
        /// <summary>
        /// Returns the name of the first non-current workspace whose ribbon tabs hold the topic. It
        /// returns null when there are no menu groups or no match.
        /// </summary>
        private string FindItemInWorkspace(string sTopic, bool bTopic)
        {
            List<MenuGroupData> listMenuGroupData = RibbonData.GetMenuGroups();
            if (listMenuGroupData.Count <= 0)
                return null;
            MenuGroupData dataLocal = null;
            MenuGroupData dataExtension = null;
            // If several groups share a type, the last one in the list is the one kept.
            foreach (MenuGroupData data in listMenuGroupData)
            {
                if (data.MenuGroupType == MenuGroupTypeEnum.MainMenu)
                    dataLocal = data;
                else if (data.MenuGroupType == MenuGroupTypeEnum.ExtendedMenu)
                    dataExtension = data;
            }
            // Pass 0 uses the extended group and pass 1 the main group. If both files define a
            // workspace holding the topic, the extended group's workspace is returned. A missing
            // group is skipped.
            for (int i = 0; i < 2 ; i++ )
            {
                MenuGroupData data = (i == 0 ? dataExtension : dataLocal);
                if(data != null)
                {
                    CustomizationSection cs = new CustomizationSection(data.FileName, data.Name,
                    false, false, new string[]{"WorkspaceRoot.cui"},
                    new string[] { "WSPopRoot", "WSToolbarRoot","WSESWRoot", "WSQuickAccessToolbarRoot" });
                    // The current workspace is skipped. UIFinder.FindMe reaches this source only
                    // after RibbonSource found nothing on the ribbon that is shown.
                    string sCurWorkspaceName = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("WSCURRENT");
                    foreach (Workspace workspace in cs.Workspaces)
                    {
                        if (workspace.Name == sCurWorkspaceName)//current loaded
                            continue;
                        WorkspaceRibbonRoot wsRibbonRoot = workspace.WorkspaceRibbonRoot;
                        foreach (WSRibbonTabSourceReference refTab in wsRibbonRoot.WorkspaceTabs)
                        {
                            // Collects panels that belong to a menu group other than the tab's
                            // own. The collection is created only when the first such panel turns
                            // up, so it stays null for tabs with no foreign panels.
                            Collection<string> collectionExtPanelID = null;
                            foreach (WSRibbonPanelSourceReference refPanel in refTab.Panels)
                            {
                                string sMenuGroupName = Autodesk.AutoCAD.Customization.RibbonUtil.ExtractMenuGroupName(refPanel.PanelId);
                                // Panels with no menu group part, or with the tab's own group, are
                                // already covered by the whole-tab search below.
                                if (string.IsNullOrEmpty(sMenuGroupName) || sMenuGroupName == refTab.MenuGroup)
                                    continue;
                                if (collectionExtPanelID == null)
                                {
                                    collectionExtPanelID = new Collection<string>();
                                }
                                collectionExtPanelID.Add(refPanel.PanelId);
                            }
                            RibbonContent content;
                            // Tab content is looked up by the tab's menu group. GetTabElement may
                            // yield null, which FindItemInTab treats as no match.
                            if(RibbonServices.RibbonPaletteSet.RibbonContents.TryGetValue(refTab.MenuGroup, out content))
                            {
                                if (FindItemInTab(content, content.GetTabElement(refTab.TabId), sTopic, bTopic))
                                {
                                    return workspace.Name;
                                }
                            }
                            if (collectionExtPanelID != null)
                            {
                                foreach (string sPanelID in collectionExtPanelID)
                                {
                                    string sMenuGroupName, sPanelName;
                                    // Each foreign panel is split into its group and panel name
                                    // and searched in that group's own content. For example, a tab
                                    // of group A that hosts a panel of group B is searched in B's
                                    // content for that panel.
                                    Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(sPanelID, out sMenuGroupName, out sPanelName);
                                    if (RibbonServices.RibbonPaletteSet.RibbonContents.TryGetValue(sMenuGroupName, out content))
                                    {
                                        if (FindItemInPanel(content, sPanelName, sTopic, bTopic))
                                        {
                                            return workspace.Name;
                                        }
                                    }
                                }
                                
                            }
                            
                        }
                    }
                }
            }
           
            return null;
        }
        /// <summary>
        /// Returns true at the first panel of the tab that contains the topic. A null tab returns
        /// false.
        /// </summary>
        private bool FindItemInTab(RibbonContent content, RibbonTabSource tabSource, string sTopic, bool bTopic)
        {
            
            if (tabSource != null)
            {
                foreach (RibbonPanelSourceReference refPanel in tabSource.Items)
                {
                    if (FindItemInPanel(content, refPanel.PanelId, sTopic, bTopic))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// At the top level of a panel only RibbonRow items are searched, recursively. The panel's
        /// dialog box launcher is checked afterwards.
        /// </summary>
        private bool FindItemInPanel(RibbonContent content, string sPanelId, string sTopic, bool bTopic)
        {
            RibbonPanelSource panel = content.GetRibbonPanelElement(sPanelId);
            if (panel != null)
            {
                foreach (RibbonItem item in panel.Items)
                {
                    if (item is RibbonRow &&  FindItem(item, sTopic, bTopic, content.MenuGroupData))
                        return true;
                }
                if (panel.DialogBoxLauncher != null)
                {
                    if(FindItem(panel.DialogBoxLauncher, sTopic, bTopic, content.MenuGroupData))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Recursive matcher over customization ribbon items. Control types are resolved to live
        /// ribbon controls, containers recurse into their children, and command buttons and
        /// launchers are matched through the menu group's macros.
        /// </summary>
        private bool FindItem(RibbonItem item, string sTopic, bool bTopic, MenuGroupData menuGroupData)
        {
            bool bControl = item is RibbonControlBase ||
                            item is RibbonToggleButton ||
                            item is Autodesk.AutoCAD.Customization.RibbonDataBoundDropDown ||
                            item is RibbonButton;
            if(bControl)
            {
                // The live control is fetched by the item's Id. If none exists, the method ends
                // with false.
                Autodesk.Windows.RibbonItem ribbonItem = RibbonContent.GetRibbonControl(item.Id);
                if (ribbonItem != null)
                {
                    // For a list button, each child is compared, and a miss falls through to
                    // false. Any other control returns the result of a single comparison.
                    if(ribbonItem is Autodesk.Windows.RibbonListButton)
                    {
                        Autodesk.Windows.RibbonListButton rib = ribbonItem as Autodesk.Windows.RibbonListButton;
                        foreach (Autodesk.Windows.RibbonItem rItem in rib.Items)
                        {
                            if (sTopic == UIFinderRibbonItem.GetIdOrHelpTopic(rItem, bTopic))
                                return true;
                        }
                    }
                    else
                    {
                        return sTopic == UIFinderRibbonItem.GetIdOrHelpTopic(ribbonItem, bTopic) ? true : false;
                    }
                }
            }
            else if (item is RibbonRow || item is RibbonSplitButton)
            {
                // Rows and split buttons both expose an Items collection and are searched the same
                // way.
                RibbonItemCollection itemChildren = null;
                if (item is RibbonRow)
                {
                    itemChildren = (item as RibbonRow).Items;
                }
                else
                {
                    itemChildren = (item as RibbonSplitButton).Items;
                }
                foreach (RibbonItem child in itemChildren)
                {
                    if (FindItem(child, sTopic, bTopic, menuGroupData))
                        return true;
                }
            }
            else if (item is RibbonFoldPanel)
            {
                RibbonFoldPanel panel = item as RibbonFoldPanel;
                foreach (RibbonItem child in panel.Items)
                {
                    // Only children that RibbonFoldPanel.IsValidChildType accepts are searched.
                    if (RibbonFoldPanel.IsValidChildType(child) && FindItem(child, sTopic, bTopic, menuGroupData))
                        return true;
                }
            }
            else if (item is RibbonRowPanel)
            {
                RibbonRowPanel panel = item as RibbonRowPanel;
                foreach (RibbonItem child in panel.Items)
                {
                    // Only RibbonRow children of a row panel are searched. Other child types are
                    // ignored.
                    if (child is RibbonRow && FindItem(child, sTopic, bTopic, menuGroupData))
                        return true;
                }
            }
            else if (item is Autodesk.AutoCAD.Customization.RibbonCommandButton || item is RibbonDialogBoxLauncher)
            {
                // A command button is identified by its MacroID and a dialog box launcher by its
                // CommandID. Either one is then looked up as a macro in the group's data.
                string sCommandID = null;
                if (item is Autodesk.AutoCAD.Customization.RibbonCommandButton)
                {
                    sCommandID = (item as Autodesk.AutoCAD.Customization.RibbonCommandButton).MacroID;
                }
                else
                {
                    sCommandID = (item as RibbonDialogBoxLauncher).CommandID;
                }
                if (!string.IsNullOrEmpty(sCommandID))
                {
                    RibbonMenuMacro macro = menuGroupData.GetMenuMacro(sCommandID);
                    if (macro != null)
                    {
                        if (!bTopic)
                        {
                            //Just find command id
                            if(sCommandID.ToUpper() == sTopic)
                                return true;
                        }
                        else
                        {
                            //Just find help topic
                            string sHelpTopic = macro.ToolTipData.HelpTopic;
                            if (string.IsNullOrEmpty(sHelpTopic))
                            {
                                // When the tooltip has no help topic, one is derived from the
                                // macro text, and a topic that is still empty never matches.
                                sHelpTopic = HelpInformation.GetTopicFromMacro(macro.ToolTipData.Macro);
                            }
                            if (!string.IsNullOrEmpty(sHelpTopic) && sHelpTopic.ToUpper() == sTopic)
                                return true;
                        }
                    }
                    else if(item is RibbonDialogBoxLauncher)
                    {
                        Autodesk.Windows.RibbonItem ribbonItem = RibbonContent.GetRibbonControl(sCommandID);
                        if(ribbonItem is Autodesk.Windows.RibbonButton)
                        {
                            return sTopic == UIFinderRibbonItem.GetIdOrHelpTopic(ribbonItem, bTopic) ? true : false;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the title of the first hidden contextual tab that holds the topic, or null.
        /// Visible tabs and non-contextual tabs are skipped.
        /// </summary>
        private string FindItemInContextualTab(string sTopic, bool bTopic)
        {
            Autodesk.Windows.RibbonTabCollection collection = Autodesk.Windows.ComponentManager.Ribbon.Tabs;
            foreach(Autodesk.Windows.RibbonTab tab in collection)
            {
                if (!tab.IsContextualTab || tab.IsVisible)
                    continue;
                // Tabs that already have live panels are matched against their panel sources and
                // dialog launchers. Tabs with no panels are matched through customization data
                // instead.
                if(tab.Panels.Count > 0)
                {
                    foreach(Autodesk.Windows.RibbonPanel panel in tab.Panels)
                    {
                        if (UIFinderRibbonItem.FindItem(panel.Source.Items, sTopic, bTopic) != null ||
                            (panel.Source.DialogLauncher != null && 
                            UIFinderRibbonItem.GetIdOrHelpTopic(panel.Source.DialogLauncher, bTopic) == sTopic))
                        {
                            return tab.Title;
                        }
                    }
                }
                else
                {
                    string sMenuGroupName, sTabID;
                    // The tab ID is split into a menu group name and a tab ID, which locate the
                    // tab's definition in that group's content.
                    Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(tab.Id, out sMenuGroupName, out sTabID);
                    RibbonContent content;
                    if (RibbonServices.RibbonPaletteSet.RibbonContents.TryGetValue(sMenuGroupName, out content) &&
                        FindItemInTab(content, content.GetTabElement(sTabID), sTopic, bTopic))
                    {
                        return tab.Title;
                    }
                    else
                    {
                        // If the tab's own definition has no match, the search moves to other
                        // groups. It checks tabs that share at least one alias with this tab,
                        // skips its own group and any tab whose workspace behavior is Hide, and
                        // returns this tab's title on a match.
                        Collection<string> aliases = tab.GetAlias();
                        if(aliases != null && aliases.Count > 0)
                        {
                            foreach(RibbonContent ribContent in RibbonServices.RibbonPaletteSet.RibbonContents.Values)
                            {
                                if (ribContent.MenuGroupName == sMenuGroupName || ribContent.TabElements == null)
                                    continue;
                                foreach (RibbonTabSource tabItem in ribContent.TabElements)
                                {
                                    if (tabItem.WorkspaceBehavior == TabWorkspaceBehavior.Hide)
                                        continue;
                                    AliasCollection collectionTabAlias = tabItem.Aliases;
                                    bool bFound = false;
                                    foreach(string item in aliases)
                                    {
                                        if(collectionTabAlias.Contains(item))
                                        {
                                            bFound = true;
                                            break;
                                        }
                                    }
                                    if(bFound && FindItemInTab(ribContent, tabItem, sTopic, bTopic))
                                    {
                                        return tab.Title;
                                    }
                                }
                            }
                        }
                    }
                }//end else
            }//end foreach(Autodesk.Windows.RibbonTab tab in collection)
            return null;
        }
        /// <summary>
        /// Highlight for a workspace hit. HideMe relies on m_wsPopup, which only ShowMe sets, so
        /// HideMe must follow a ShowMe. UIFinder.Clear meets this by hiding only items that
        /// reported CanShow.
        /// </summary>
        private class WorkspaceItem : UIFinderItem
        {
            private string m_sWorkspace;
            private UIFinderRibbonItem m_itemWS;
            private Popup m_wsPopup;
            internal WorkspaceItem(string sWorkspace, UIFinderRibbonItem itemWS)
            {
                m_sWorkspace = sWorkspace;
                m_itemWS = itemWS;
            }
            internal override DisplayStatus ShowMe()
            {
                UIFinderRibbonItem item = m_itemWS;
                // A control inside a quick access flyout is reached by opening the flyout first.
                // OpenMe returns the inner item whose UI element contains the popup.
                if(m_itemWS is QATFlyout)
                {
                    QATFlyout flyout = m_itemWS as QATFlyout;
                    item = flyout.OpenMe();
                }
                // The popup is found as a visual child of the control and opened, so that its
                // child content exists for the search below.
                m_wsPopup = Ribbon.Util.FindVisualChild<Popup>(item. UIItem);
                m_wsPopup.IsOpen = true;
                
                // Finds the element whose data context is the ribbon item with Text equal to the
                // workspace name, then highlights it with the workspace label.
                System.Windows.FrameworkElement riMe = FindDataContext<Autodesk.Windows.RibbonItem>(m_wsPopup.Child, (ribbonItem) => {
                    return ribbonItem.Text == m_sWorkspace; } );
                ShowMeWith(riMe, ResxResource.GetString("UI_FINDER_LABEL_WORKSPACE"));
                // CanShow is always reported, because FindMe already checked the control's CanShow
                // before creating this item.
                return DisplayStatus.CanShow;
            }
            internal override void HideMe()
            {
                // The base highlight is removed first. Then the popup and any flyout are closed,
                // in the reverse order of opening.
                base.HideMe();
                m_wsPopup.IsOpen = false;
                if (m_itemWS is QATFlyout)
                {
                    ((QATFlyout)m_itemWS).CloseMe();
                }
            }
        }
    }
}
