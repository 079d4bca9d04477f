/*
 * Defines two inheritable dependency properties, HelpSource (a Uri) and HelpTopic (a string),
 * which carry help information for tooltips. The static constructor registers each one on the
 * ToolTip type and then adds DependencyObject as an owner. The four static accessors read and
 * write those values on any element, so a value set on a container can flow down to the elements
 * inside it.
 */
using System;
using System.Windows;

using Autodesk.Windows;
using Autodesk.Internal.Windows;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.Internal.Windows
{
    public static class ToolTipHelpService
	{
		public static readonly DependencyProperty HelpSourceProperty;
		public static readonly DependencyProperty HelpTopicProperty;

		static ToolTipHelpService()
		{
			// Inherits = true lets a value set on an ancestor reach its descendants in the element
			// tree, unless a descendant sets its own value.
			FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
			metadata.DefaultValue = null;
			metadata.AffectsMeasure = false;
			metadata.Inherits = true;

			HelpSourceProperty = DependencyProperty.Register("HelpSource", typeof(Uri), typeof(Autodesk.Internal.Windows.ToolTip), metadata);

			// A new metadata object is built for every registration and AddOwner call, because WPF
			// seals metadata once it is applied and does not allow it to be shared.
			metadata = new FrameworkPropertyMetadata();
			metadata.DefaultValue = null;
			metadata.AffectsMeasure = false;
			metadata.Inherits = true;

			HelpSourceProperty.AddOwner(typeof(DependencyObject), metadata);

			metadata = new FrameworkPropertyMetadata();
			metadata.DefaultValue = null;
			metadata.AffectsMeasure = false;
			metadata.Inherits = true;

			HelpTopicProperty = DependencyProperty.Register("HelpTopic", typeof(string), typeof(Autodesk.Internal.Windows.ToolTip), metadata);

			metadata = new FrameworkPropertyMetadata();
            metadata.DefaultValue = null;
            metadata.AffectsMeasure = false;
            metadata.Inherits = true;

			HelpTopicProperty.AddOwner(typeof(DependencyObject), metadata);
		}

		#region methods

		/// <summary>
		/// If no value has been set or inherited, this returns the null default.
		/// </summary>
		public static Uri GetHelpSource(DependencyObject el)
		{
			return (Uri)el.GetValue(HelpSourceProperty);
		}

		public static void SetHelpSource(DependencyObject el, Uri val)
		{
			el.SetValue(HelpSourceProperty, val);
		}

		public static string GetHelpTopic(DependencyObject el)
		{
			return (string)el.GetValue(HelpTopicProperty);
		}

		public static void SetHelpTopic(DependencyObject el, string val)
		{
			el.SetValue(HelpTopicProperty, val);
		}
		#endregion
	}
}
