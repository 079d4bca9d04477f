using System;
using System.Windows;
using System.Windows.Interop;

using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// Singleton that bridges profile tooltip settings to ComponentManager.ToolTipSettings; most
    /// properties read and write that shared settings object directly.
    /// </summary>
    public class CommandToolTipSetting
	{
		#region Static members
		private static CommandToolTipSetting mInstance;
		#endregion

		#region Constructors
		static CommandToolTipSetting()
		{
		    mInstance = new CommandToolTipSetting();
            // The handler is static and never removed, so the singleton follows TOOLTIPS for the
            // whole process lifetime.
            Application.SystemVariableChanged += new SystemVariableChangedEventHandler(Application_SystemVariableChanged);
		}
		#endregion

		#region Member Variables
		private bool mbShowCLICommand = true;       
        private bool mbShowUserTag = true;       
		#endregion

		private CommandToolTipSetting()
        {
            //Some of the existing tooltip settings are not in mgd code
            //Some will never be reused by common ribbon
            //Read those out from cuisys

            try
            {
                // Any missing section or unparsable value abandons the remaining reads, leaving
                // later settings at their current defaults.
                Autodesk.AutoCAD.ApplicationServices.IConfigurationSection profileToolbars 
                    = Application.UserConfigurationManager.OpenCurrentProfile();
                profileToolbars = profileToolbars.OpenSubsection("Toolbars");
                                
                // Only the exact string "yes" enables a setting; CompareTo is case sensitive, so
                // "Yes" disables it.
                this.ShowToolTip 
                    = ("yes".CompareTo(profileToolbars.ReadProperty("ToolTips", "yes"))==0);

                this.ShowShortcut 
                    = ("yes".CompareTo(profileToolbars.ReadProperty("ShowShortcuts", "yes"))==0);

                this.ShowCLICommand 
                    = ("yes".CompareTo(profileToolbars.ReadProperty("ShowCommandLine", "yes"))==0);

                this.ShowUserTag
                    = ("yes".CompareTo(profileToolbars.ReadProperty("ShowUserTags", "yes"))==0);

                this.ShowExtendedContent
                    = ("yes".CompareTo(profileToolbars.ReadProperty("ShowExtended", "yes"))==0);

                // The profile stores seconds; the setting wants milliseconds, e.g. the default "2"
                // gives 2000.
                this.ExtendedContentDelay
                    = int.Parse(profileToolbars.ReadProperty("ExtendAfter", "2").ToString()) * 1000; //2s extend after
            }
            catch {}

            //following two will come from uiresource
            ComponentManager.ToolTipSettings.InitialShowDelay = 500; //too slow , must be 500
            // The 500 ms delay set just above is overwritten by the global profile value when that
            // can be read.
            ComponentManager.ToolTipSettings.IsVideoToolClipAutoPlayEnabled = true;
            
            try
            {
                Autodesk.AutoCAD.ApplicationServices.IConfigurationSection profile 
                    = Application.UserConfigurationManager.OpenGlobalSection();;
                profile = profile.OpenSubsection("FixedProfile");
                profile = profile.OpenSubsection("General");

                ComponentManager.ToolTipSettings.InitialShowDelay 
                    = int.Parse(profile.ReadProperty("ToolTipInitialDelay", "500").ToString());
            }
            catch {}
        }
        
        //Fit Solution: If the sytem variable "TOOLTIPS" is changed, the corresponding setting of common ribbon ShowToolTip
        // must be synchronized. Add SystemVariableChange event handler to implement this.
        private static void Application_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            if ("TOOLTIPS" == e.Name)
            {
                // Only "1" turns tooltips on; any other value turns them off.
                Instance.ShowToolTip = ("1" == Application.GetSystemVariable("TOOLTIPS").ToString());
            }
        }       
		public static CommandToolTipSetting Instance
		{
			get
			{
				return mInstance;
			}
        }

        // Fit Solution: Get and set tooltips from and properties of ComponentManager.ToolTipSettings
        public bool ShowToolTip
        {
            get { return ComponentManager.ToolTipSettings.IsEnabled; }
            set { ComponentManager.ToolTipSettings.IsEnabled = value; }
        }
        /// <summary>
        /// Determines whether to show the shortcut in Tooltip.
        /// </summary>
        public bool ShowShortcut
        {
            get
            {
                return ComponentManager.ToolTipSettings.ShowShortcut;
            }
            set
            {
                ComponentManager.ToolTipSettings.ShowShortcut = value;
            }
        }
		/// <summary>
		/// Determines whether to show the command line in tooltip.
		/// </summary>
		public bool ShowCLICommand
		{
			get
			{
				return mbShowCLICommand;
			}
			set
			{
				mbShowCLICommand = value;
			}
		}
        /// <summary>
        /// Determines whether to show the user tag in tooltip.
        /// </summary>
        public bool ShowUserTag
        {
            get
            {
                return mbShowUserTag;
            }
            set
            {
                mbShowUserTag = value;
            }
        }
        /// <summary>
        /// Determines whether to show the rich tooltip instead of normal tooltip.
        /// </summary>
        public bool ShowExtendedContent
        {
            get
            {
                return ComponentManager.ToolTipSettings.IsProgressiveDisplayEnabled;
            }
            set
            {
                ComponentManager.ToolTipSettings.IsProgressiveDisplayEnabled = value;
            }
        }
        /// <summary>
        /// Determains the delay of elapsed time to show the rich tooltip.
        /// </summary>
        public int ExtendedContentDelay
        {
            get
            {
                return ComponentManager.ToolTipSettings.ProgressiveDisplayDelay;
            }
            set
            {
                ComponentManager.ToolTipSettings.ProgressiveDisplayDelay = value;
            }
        }
	}
}
