using System;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using Autodesk.Windows;
using Autodesk.Internal.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using ToolTip = Autodesk.Internal.Windows.ToolTip;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// Shares one static tooltip control across every instance, so only one AcadToolTip can be
    /// shown at a time; showing another replaces the content.
    /// </summary>
    public class AcadToolTip : Control
	{
		#region Member Variables
		protected    static       ToolTip         mToolTip               = null;
		protected    static       DateTime        mWhenHelpWasProcessed  = DateTime.MinValue;
        #endregion

        #region Constructors
        static AcadToolTip()
		{
			mToolTip = new ToolTip();
			mToolTip.IsHelpEnabled = true;
            // Reading the instance forces CommandToolTipSetting's static constructor to run, which
            // loads the profile settings and hooks the TOOLTIPS variable before any tooltip
            // appears.
            CommandToolTipSetting setting = CommandToolTipSetting.Instance;
        }
		#endregion

		#region Public Methods

		public static ToolTip GetToolTipControl()
		{
			return mToolTip;
		}

		//helper functions
		public void Show()
		{
			//if the tool tip is showing this as its content, then we want to re-set it, otherwise
			//this ui element will be added to the visual tree of two different tooltips and an exception occurs
			if (mToolTip.Content == this)
				mToolTip.Content = null;


			mToolTip.Content = this;
			mToolTip.Show();
		}

		public void Show(int x, int y)
		{
			//if the tool tip is showing this as its content, then we want to re-set it, otherwise
			//this ui element will be added to the visual tree of two different tooltips and an exception occurs
			if (mToolTip.Content == this)
				mToolTip.Content = null;

			mToolTip.Content = this;
			mToolTip.Show(x, y);
		}

		public void Close(bool immediately)
		{
			mToolTip.Close(immediately);
		}

		public bool IsOpen()
		{
			return mToolTip.IsOpen;
		}        

		public static bool ToolTipProcessedHelp()
		{
			// Against the DateTime.MinValue reset value this difference is huge, so the method
			// returns false until help has been stamped.
			double msBetween = (DateTime.Now - mWhenHelpWasProcessed).TotalMilliseconds;

			//When the action manager processes F1 while a tooltip is open, it will dismiss the tooltip, and cause it to lose
			//its focus (since the doc returns focus back to the command-line).  Thus, don't really count the time when the tooltip
			//wasfocused, and, first, fire off a command to close the tooltip) when it is processing the help.
			return (msBetween < 2000);
		}

		/// <summary>
		/// True stamps the current time, which opens a 2000 ms window in ToolTipProcessedHelp;
		/// false resets to MinValue and closes it at once.
		/// </summary>
		public static void SetToolTipProcessedHelp(bool val)
		{
			if (val == true)
				mWhenHelpWasProcessed = DateTime.Now;
			else
				mWhenHelpWasProcessed = DateTime.MinValue;
        }

        public static bool ShowCurrentCommandToolTipHelp()
        {
            return false;
        }

        #endregion
    }

}
