/*
 * UI Automation peer for a tab control that reports a fixed custom class name and adds a separate
 * new-tab button element as an extra child after the tabs, so automation clients find the button
 * beside them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Autodesk.AutoCAD.UserControls
{
    internal class CustomTabControlAutomationPeer : TabControlAutomationPeer
    {
        private UIElement mNewTabButtonUIElement;
        public CustomTabControlAutomationPeer(TabControl owner, UIElement newTabButtonUIElement) : base(owner)
        {
            mNewTabButtonUIElement = newTabButtonUIElement;
        }

        protected override string GetClassNameCore()
        {
            // Used to differentiate between regular Tab control and the new tab button.
            // Need this notion for testing.
            return "NewTabPageCustomButtonControl";
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> lstChildren = base.GetChildrenCore();
            if (lstChildren == null)
            {
                // With no base child list there is nothing to append to, so the button is not
                // reported either.
                return null;
            }

            TabControl tabcontrol = this.Owner as TabControl;
            if (tabcontrol != null)
            {
                if (mNewTabButtonUIElement != null)
                {
                    // The button peer, when one can be created, goes last, after the tab item
                    // peers that the base class returned.
                    var button_peer = UIElementAutomationPeer.CreatePeerForElement(mNewTabButtonUIElement);
                    if (button_peer != null)
                    {
                        lstChildren.Add(button_peer);
                    }
                }
            }

            return lstChildren;
        }
    } // Class CustomTabControlAutomationPeer
} // Namespace Autodesk.AutoCAD.UserControls
