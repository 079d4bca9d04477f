/*
 * Sets up the host's ribbon and window services when the extension loads, and shuts down the
 * download service when it unloads. Module.Initialize sets the render mode, installs the component
 * host, starts the Info Center and its download service, registers dock sites, and places the
 * document and layout switch controls. ComponentHostService.Initialize registers itself as the
 * ComponentManager host and subscribes static handlers for profile saving, customization mode, key
 * filtering, theme changes and item execution. InvokeHelp handles F1 and records the time of the
 * help request in AcadToolTip. ResxResource and Module's two lazy properties supply the strings
 * and XAML resources used here.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using System.Reflection;
using System.Windows;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interop;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Data;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Automation;

using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;
using Autodesk.Internal.Windows;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.Layout;
using Autodesk.AutoCAD.LivePreview;
using Application = System.Windows.Application;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ViewModel;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Ink;


namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// Looks up strings and objects by ID through one ResourceManager, which is created the first
    /// time the class is used.
    /// </summary>
    internal class ResxResource
    {
        public static String GetString(String strID)
        {
            return ResxResource.resourceManager.GetString(strID);
        }

        public static Object GetObject(String strID)
        {
            return ResxResource.resourceManager.GetObject(strID);
        }

        /// <summary>
        /// The base name must match the embedded resource name in this assembly, or lookups throw
        /// MissingManifestResourceException.
        /// </summary>
        private static System.Resources.ResourceManager resourceManager =
                new System.Resources.ResourceManager("Autodesk.AutoCAD.Windows.Resources.StringResource", typeof(ResxResource).Assembly);
    }

    internal class Module : IExtensionApplication
    {
        /// <summary>
        /// This field is internal, so other code can assign it directly; the RibbonResources getter
        /// loads it only while it is null.
        /// </summary>
        internal static ResourceDictionary mRibbonResourceDictionary;
        static private ResourceDictionary mResourceDictionary;
        internal static ResourceDictionary Resources
        {
            get
            {
                // The XAML is loaded on the first read and later reads reuse it. The cast throws
                // if the root of the XAML is not a ResourceDictionary.
                if (mResourceDictionary == null)
                {
                    Uri r = new Uri("/AcWindows;component/Resources/Resource.xaml", UriKind.Relative);
                    mResourceDictionary = (ResourceDictionary)Application.LoadComponent(r);
                }
                return mResourceDictionary;
            }
        }
        internal static ResourceDictionary RibbonResources
        {
            get
            {
                if (mRibbonResourceDictionary == null)
                {
                    Uri r = new Uri("/AcWindows;component/Ribbon/AcControls.xaml", UriKind.Relative);
                    mRibbonResourceDictionary = (ResourceDictionary)Application.LoadComponent(r);
                }
                return mRibbonResourceDictionary;
            }
        }

        /// <summary>
        /// Order matters here: ComponentHostService.Initialize sets the handler, host service and
        /// application window before the Info Center, dock and switch services below run.
        /// </summary>
        public void Initialize()
        {
            //Disable composite effect
            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;

            //Set hostservice first to avoid using null
            ComponentHostService.Initialize();

            //Info Center plug-in initialization
            AcInfoCenterConn.AcInfoCenterConn.LoadInfoCenter();

            AcInfoCenterConn.MLibDownloadHelper.RegisterTimerCallback();

            // When the startup UI callback cannot be registered, the download service is started
            // right away, so it starts in both cases.
            if (!Autodesk.AutoCAD.Internal.Utils.RegisterStartupUiCallback(3.0, new UiCallback(AcInfoCenterConn.MLibDownloadHelper.DownloadServiceStartUp), 500))
                AcInfoCenterConn.MLibDownloadHelper.DownloadServiceStartUp();

            //the management used by dock to decide the anchor point
            DockService.RegisterDockSite(AnchorArea.Instance);

            // Two dock sites are registered, AnchorArea first and then the main frame site.
            DockService.RegisterDockSite(MainframeDockSite.Instance);

            //the management used by alias&autocorrect decide whether or not the popup command is open
            PreviewContextManager.Initialize();

            //tab extended property is needed before WorkSpace-Switch in AutoLOAD mode
            ExtendedPropertyProvider.RegisterEvent();

            // The file tabs and layout tabs follow FILETABSTATE and LAYOUTTAB from the start.
            Autodesk.AutoCAD.ViewModel.DocumentSwitch.DocumentSwitchServices.PlaceDocumentSwitchControl();
            Autodesk.AutoCAD.ViewModel.LayoutSwitch.LayoutSwitchServices.PlaceLayoutSwitchControl();
        }

        /// <summary>
        /// Ends the download service that Initialize started.
        /// </summary>
        public void Terminate()
        {
            AcInfoCenterConn.MLibDownloadHelper.DownloadServicEndUp();
        }
    }

    /// <summary>
    /// Serves as ComponentManager.HostService and keeps static handlers for the application events
    /// it subscribes to in Initialize.
    /// </summary>
    internal class ComponentHostService : IComponentHostService
    {
        /// <summary>
        /// One-shot switch: while true, the next ItemExecuted event is skipped and the switch is
        /// cleared, so exactly one execution is not logged.
        /// </summary>
        public static bool LogCIPExecutedEvent { get; set; }

        internal static void Initialize()
        {
            //host handler can only be initialzied here for the ordering issue
            ComponentManager.CommandHandler = new RibbonCommandHandler();
            ComponentManager.HostService = new ComponentHostService();
            //Important!

            ComponentManager.ApplicationWindow = Autodesk.AutoCAD.ApplicationServices.Application.NonInPlaceMainWindow.Handle;

            // Dialog settings loaded here are written back by the CurrentProfileSaving handler
            // below.
            ProfileManager.LoadHideableDialogSettingsDictionary();

            Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileSaving +=
                new ProfileEventHandler(UserConfigurationManager_CurrentProfileSaving);

            // The begin and end customization handlers work as a pair: they disable, then
            // re-enable, the Info Center toolbar and the system buttons.
            Autodesk.AutoCAD.ApplicationServices.Application.BeginCustomizationMode += new EventHandler(AcadApplication_BeginCustomizationMode);
            Autodesk.AutoCAD.ApplicationServices.Application.EndCustomizationMode += new EventHandler(AcadApplication_EndCustomizationMode);

            //aceDirectedObjSnap needs to listen to esc key, esc accelerator could change focus extracction logic and breaks objsnap extender's logic
            ComponentDispatcher.ThreadFilterMessage += new ThreadMessageEventHandler(ComponentDispatcher_ThreadFilterMessage);

            ComponentManager.ItemExecuted += new System.EventHandler<Autodesk.Internal.Windows.RibbonItemExecutedEventArgs>(ComponentManager_ItemExecuted);

            // Logging starts enabled, so no execution is skipped until some caller sets the
            // switch.
            LogCIPExecutedEvent = false;

            // The theme is applied once now, and the subscription after it keeps the theme in step
            // with later changes.
            LoadTheme();
            ActiveThemeColor.Instance().ColorThemeChanged += new ColorThemeChangedEventHandler(ActiveThemeColor_ColorThemeChanged);
        }

        private static void LoadTheme()
        {
            // COLORTHEME is cast straight to short, so it throws if the variable is not boxed as a
            // short; the color controls only learn whether it is zero.
            short theme = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("COLORTHEME");
            ColorControl.ColorControlThemeManager.LoadTheme(theme == 0);

            ThemeDictionary themeDictionary = Module.Resources["ThemeDictionary"] as ThemeDictionary;
            // Replaces the built-in "Dark" theme entry with the "Custom" theme from this
            // assembly's resource dictionary.
            Themes.ThemeDictionary["Dark"] = (Theme)themeDictionary["Custom"];

            // Five tab colors are registered twice, as plain names and with a LightTheme_ prefix.
            // The "as" cast stores null for any key that is missing or of another type.
            TabThemes.CustomThemes["Green"] = Module.Resources["Green"] as TabTheme;
            TabThemes.CustomThemes["Cyan"] = Module.Resources["Cyan"] as TabTheme;
            TabThemes.CustomThemes["Purple"] = Module.Resources["Purple"] as TabTheme;
            TabThemes.CustomThemes["Blue"] = Module.Resources["Blue"] as TabTheme;
            TabThemes.CustomThemes["Yellow"] = Module.Resources["Yellow"] as TabTheme;

            TabThemes.CustomThemes["LightTheme_Green"] = Module.Resources["LightTheme_Green"] as TabTheme;
            TabThemes.CustomThemes["LightTheme_Cyan"] = Module.Resources["LightTheme_Cyan"] as TabTheme;
            TabThemes.CustomThemes["LightTheme_Purple"] = Module.Resources["LightTheme_Purple"] as TabTheme;
            TabThemes.CustomThemes["LightTheme_Blue"] = Module.Resources["LightTheme_Blue"] as TabTheme;
            TabThemes.CustomThemes["LightTheme_Yellow"] = Module.Resources["LightTheme_Yellow"] as TabTheme;

            // The ribbon theme comes from ActiveThemeColor, not from the COLORTHEME value read
            // above.
            ComponentManager.CurrentTheme = ActiveThemeColor.CurrentTheme == Internal.ColorThemeEnum.Dark ? Themes.Dark : Themes.Light;
        }

        /// <summary>
        /// Applies a theme change to both the color controls and ComponentManager, the same two
        /// targets LoadTheme sets at startup.
        /// </summary>
        private static void ActiveThemeColor_ColorThemeChanged(object sender, EventArgs e)
        {
            bool inDarkMode = (ActiveThemeColor.CurrentTheme == Internal.ColorThemeEnum.Dark);
            ColorControl.ColorControlThemeManager.SetTheme(inDarkMode);
            ComponentManager.CurrentTheme = inDarkMode ? Themes.Dark : Themes.Light;
        }

        private static void AcadApplication_BeginCustomizationMode(object sender, EventArgs e)
        {
            if (ComponentManager.InfoCenterToolBar != null)
            {
                ComponentManager.InfoCenterToolBar.IsEnabled = false;
            }

            Utils.EnableSysButtons(false);
        }

        private static void AcadApplication_EndCustomizationMode(object sender, EventArgs e)
        {
            if (ComponentManager.InfoCenterToolBar != null)
            {
                ComponentManager.InfoCenterToolBar.IsEnabled = true;
            }

            Utils.EnableSysButtons(true);
        }

        /// <summary>
        /// Filters keys only while the application menu is closed and key tips are showing. Setting
        /// handled stops the message from being dispatched any further.
        /// </summary>
        private static void ComponentDispatcher_ThreadFilterMessage(ref MSG msg, ref bool handled)
        {
            if (!ComponentManager.ApplicationMenu.IsOpen && ComponentManager.AreKeyTipsVisible)
            {
                //What's below is not even remotely smart, but we can't do much -- otherwise we get infinite recursion between our code and the 
                //code in Adwindows!
                if (msg.message == 256) // WM_KEYDOWN
                {
                    // For a key-down message, wParam holds the virtual key code. The navigation
                    // and editing keys listed are dropped, and any other key passes through.
                    switch ((int)msg.wParam)
                    {
                        case 8: // Back
                        case 9: // Tab
                        case 13: // Return
                        case 33: // Prior
                        case 34: // Next
                        case 35: // End
                        case 36: // Home
                        case 37: // Left
                        case 38: // Up
                        case 39: // Right
                        case 40: // Down
                        case 45: // Insert
                        case 46: // Delete
                            handled = true;
                            break;

                        // Esc is swallowed as a key-down but posted back to the same window as a
                        // character message, so it still arrives in a form the key tips path does
                        // not handle.
                        case 27: // Esc 
                            handled = true;
                            Autodesk.AutoCAD.Ribbon.Win32.PostMessage(msg.hwnd, 258, msg.wParam, msg.lParam); // WM_CHAR
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        private static void UserConfigurationManager_CurrentProfileSaving(object sender, ProfileEventArgs e)
        {
            // The exception is rethrown unchanged, so a failure to save still reaches whoever
            // raised the profile-saving event.
            try
            {
                ProfileManager.SaveHideableDialogSettingsDictionary();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Topic and source come from HelpInformation built from the sender. An external handler
        /// may claim the topic first; if none does, the host's own help is shown. The sender does
        /// not need to be a tooltip.
        /// </summary>
        public void InvokeHelp(object sender)
        {
            //this is actually invoked for F1
            //figure our the current tooltip open, and extract the topic and source from there
            Autodesk.Internal.Windows.ToolTip t = sender as Autodesk.Internal.Windows.ToolTip;

            HelpInformation hi = new HelpInformation(sender);

            //first we want to see if whoever is using US wants to eat this message and display its own help
            //if they don't process it, we display help normally (through ObjectARx)
            if (!Autodesk.AutoCAD.ApplicationServices.Application.InvokeHelpForExternal(hi.Topic))
            {
                //Fit Solution
                //The logger is special when the product is launched by UA to show the what's new page.
                if (CipUtils.Instance().IsOperational())
                {
                    CipUtils.Instance().SetUaLaunchType("Tooltip");
                }

                Autodesk.AutoCAD.ApplicationServices.Application.InvokeHelp(hi.Source, hi.Topic);
            }

            // Because of this stamp, AcadToolTip.ToolTipProcessedHelp returns true for 2000 ms
            // afterwards. For example, a check 1500 ms later returns true and one 2500 ms later
            // returns false. Any other sender clears the stamp.
            AcadToolTip.SetToolTipProcessedHelp((t != null));
        }

        /// <summary>
        /// Builds a usage log entry for each executed ribbon item and sends it to the logger that
        /// matches where the item lives. Ribbon entries carry tab and panel titles, while Quick
        /// Access and application menu entries carry the item id; no log is written for other
        /// hosts.
        /// </summary>
        private static void ComponentManager_ItemExecuted(object sender, RibbonItemExecutedEventArgs e)
        {
            if (LogCIPExecutedEvent)
            {
                LogCIPExecutedEvent = false;
                return;
            }

            if (e == null || CipUtils.Instance() == null)
            {
                return;
            }

            string itemId = "";
            string cmd = "";
            bool fromHeader = true;

            // Buttons supply their macro and id and count as header executions. Other command
            // items supply their binding path instead, with fromHeader false. If neither case
            // matches, empty strings are logged.
            RibbonCommandButton button = e.Item as RibbonCommandButton;

            if (button != null)
            {
                cmd = button.Macro;
                itemId = button.Id;
            }
            else
            {
                RibbonCommandItem commandEntry = e.Item as RibbonCommandItem;
                if (commandEntry != null && commandEntry.CommandHandlerBinding != null)
                {
                    // Only a Binding's path is used; any other kind of handler binding leaves cmd
                    // empty but still records the id.
                    Binding binding = commandEntry.CommandHandlerBinding as Binding;
                    if (binding != null && binding.Path != null)
                    {
                        cmd = binding.Path.Path;
                    }
                    itemId = commandEntry.Id;
                    fromHeader = false;
                }
            }

            if (e.ItemHost == RibbonItemHost.Ribbon)
            {
                string tabName = "";
                if (e.Tab != null)
                {
                    tabName = e.Tab.Title;
                }
                string panelName = "";
                // The panel title is read from the panel's Source and stays empty when either the
                // panel or its Source is null.
                if (e.Panel != null && e.Panel.Source != null)
                {
                    panelName = e.Panel.Source.Title;
                }

                RibbonUtil.LogRibbonExecutedCIPEvent(cmd, tabName, panelName, fromHeader);
            }
            else if (e.ItemHost == RibbonItemHost.QuickAccess)
            {
                RibbonUtil.LogQuickAccessToolbarExecutedCIPEvent(itemId, cmd);
            }
            else if (e.ItemHost == RibbonItemHost.ApplicationMenu)
            {
                RibbonUtil.LogApplicationMenuExecutedCIPEvent(itemId, cmd);
            }
        }
    }
}
