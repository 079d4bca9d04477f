/*
 * Looks up strings from the Windows properties resources, creating the ResourceManager lazily on
 * the first call.
 */
namespace Autodesk.AutoCAD.Ribbon
{
	using Autodesk.AutoCAD.Windows;
	using Autodesk.Internal.InfoCenter;
	using Autodesk.Windows;
	using System.Resources;
	using System.Runtime.CompilerServices;

	internal class LocalResources
	{
		private static ResourceManager rm_;

		public static string GetString(string name)
		{
			if (rm_ == null)
			{
				rm_ = new ResourceManager("Autodesk.AutoCAD.Windows.Properties.Resources", typeof(global::Autodesk.AutoCAD.Windows.Properties.Resources).Assembly);
			}
			// Returns null when no resource has that name.
			return rm_.GetString(name);
		}
	}
}
