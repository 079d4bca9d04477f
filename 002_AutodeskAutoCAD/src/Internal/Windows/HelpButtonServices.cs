/*
 * Keeps the help button drop-down in step with whether any document is open, and adds or removes
 * one extra purchase-or-activate entry when the drop-down opens. Initialize records the starting
 * document count, fills the menu, and hooks the drop-down and document-manager events. After that,
 * the handlers share the mbIsZeroDoc flag and rebuild the menu only when that state flips. Each
 * rebuild clears the items and copies in either the zero-document or the non-zero-document item
 * set. Only the non-zero-document set also gets entries listed under the current profile's Help
 * Button registry key.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Input;
using Autodesk.Windows;
using System;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Internal.Windows
{
    internal static class HelpButtonServices
    {
        /// <summary>
        /// Must run once before any handler fires; calling it again would subscribe each handler a
        /// second time, so one event would rebuild the menu twice.
        /// </summary>
        public static void Initialize()
        {
            mbIsZeroDoc = Application.DocumentManager.Count == 0;
            LoadHelpButton(mbIsZeroDoc);
            ComponentManager.HelpButton.DropDownOpened += HelpButton_DropDownOpened;
            Application.DocumentManager.DocumentActivated += DocumentManager_DocumentActivated;
            Application.DocumentManager.DocumentToBeDestroyed += DocumentManager_DocumentToBeDestroyed;
        }
        /// <summary>
        /// True while no document is open; the handlers compare against it so the menu is rebuilt
        /// only on a transition, not on every activation.
        /// </summary>
        private static bool mbIsZeroDoc = false;
        // Load the various parts of the help button on the incoming ribbon - invoked when zero doc state transitions
        private static void LoadHelpButton(bool bZeroDoc)
        {
            // Add the menu items
            ComponentManager.HelpButton.Items.Clear();
            RibbonItemCollection HelpButtonContent = bZeroDoc ? RibbonContent.ZeroDocHelpButton : RibbonContent.NonZeroDocHelpButton;
            foreach (RibbonItem ri in HelpButtonContent)
                ComponentManager.HelpButton.Items.Add(ri);

            // Check Registry for 3rd party entries
            if (!bZeroDoc) // and only for non-zero doc state
                AppMenuUtilities.LoadThirdPartyMenuItems(ComponentManager.HelpButton.Items, GetHelpButtonKey());
        }
        // Changes menu contents when document activation status transitions.
        private static void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            // A non-null activated document while in zero-document state means the first document
            // has just opened; the else branch covers an activation with no active MDI document
            // after documents were open.
            if (e.Document != null && mbIsZeroDoc)
            {
                mbIsZeroDoc = false;
                LoadHelpButton(mbIsZeroDoc);
            }
            else if (Application.DocumentManager.MdiActiveDocument == null && mbIsZeroDoc == false)
            {
                mbIsZeroDoc = true;
                LoadHelpButton(mbIsZeroDoc);
            }
        }
        private static void DocumentManager_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            // The count still includes the document being destroyed, so a count of 1 means the
            // last document is closing and the menu switches to the zero-document set before it is
            // gone.
            if (Application.DocumentManager.Count == 1)
            {
                mbIsZeroDoc = true;
                LoadHelpButton(mbIsZeroDoc);
            }
        }

        static public RegistryKey GetHelpButtonKey()
        {
            String sKeyName = HostApplicationServices.Current.UserRegistryProductRootKey;
            String acProfile = (String)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CPROFILE");
            // For a profile named P the path becomes the product root key followed by
            // \Profiles\P\Help Button, opened under the current user hive.
            sKeyName += @"\Profiles\" + acProfile + @"\Help Button";
            return Registry.CurrentUser.OpenSubKey(sKeyName);
        }
        /// <summary>
        /// Command behind the purchase-or-activate item; CanExecute always returns true and Execute
        /// only calls Utils.ShowPADialog.
        /// </summary>
        public class POATCommand : ICommand //implements runnable command
        {
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;
            
            public void Execute(object parameter)
            {
                Internal.Utils.ShowPADialog();
            }
        }
        /// <summary>
        /// Remembers whether the extra item has been inserted, so repeated openings of the
        /// drop-down add it at most once.
        /// </summary>
        private static bool mbPurchaseOrActivateTrial_Added = false;

        private static void HelpButton_DropDownOpened(object sender, EventArgs e)
        {
            RibbonItemCollection Items = mbIsZeroDoc ? RibbonContent.ZeroDocHelpButton : RibbonContent.NonZeroDocHelpButton;
            // Placement order is right after the item with Id AcHelpSendFeedback, else right
            // before AcHelpAbout, else at the end; for example, with items [A, AcHelpSendFeedback,
            // AcHelpAbout] the new item lands at index 2.
            if (Utils.IsT2P())
            {
                // when not activated, this item needs to show up the help button
                if (mbPurchaseOrActivateTrial_Added == false)
                {
                    // Add menu item
                    var PATMenuItem = new ApplicationMenuItem();
                    PATMenuItem.Text = ResxResource.GetString("PurchaseOrActivateTrial");
                    PATMenuItem.ToolTip = "";
                    PATMenuItem.Id = "AcHelpPurchaseOrActivateTrial";
                    PATMenuItem.CommandHandler = new POATCommand();
                    RibbonItemCollection orig = ComponentManager.HelpButton.Items;
                    for (int i = 0; i < orig.Count; i++)
                    {
                        if (orig[i].Id == "AcHelpSendFeedback") //try to put it after "SendFeedback"
                        {
                            orig.Insert(i + 1, PATMenuItem);
                            mbPurchaseOrActivateTrial_Added = true;
                            break;
                        }
                    }
                    if (mbPurchaseOrActivateTrial_Added == false)
                        for (int i = 0; i < orig.Count; i++)
                        {
                            if (orig[i].Id == "AcHelpAbout") //try to put it before "About"
                            {
                                orig.Insert(i, PATMenuItem);
                                mbPurchaseOrActivateTrial_Added = true;
                                break;
                            }
                        }
                    if (mbPurchaseOrActivateTrial_Added == false)//if not, just put in last
                    {
                        orig.Add(PATMenuItem);
                        mbPurchaseOrActivateTrial_Added = true;
                    }
                }
            }
            else 
            {
                // need to remove the item if activated from the help button when flag is Added as true.
                if (mbPurchaseOrActivateTrial_Added == true)
                {
                    RibbonItemCollection orig = ComponentManager.HelpButton.Items;
                    // Removes only the first item whose Id matches, then stops scanning.
                    for (int i = 0; i < orig.Count; i++)
                    {
                        if (orig[i].Id == "AcHelpPurchaseOrActivateTrial")
                        {
                            orig.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
    }
}
