/*
 * Resolves a resource string by name, falling back to the name itself when LocalResources has
 * none.
 */
namespace Autodesk.AutoCAD.Ribbon
{
	using System.Resources;
	using System.Runtime.CompilerServices;

	internal class ResHandler
	{
		public static string GetResStringByName(string sName)
		{
			string s = LocalResources.GetString(sName);
			if (s == null)
			{
				s = sName;
			}
			return s;
		}
	}
}
