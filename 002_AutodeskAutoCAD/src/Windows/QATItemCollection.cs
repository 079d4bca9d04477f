/*
 * A ribbon item collection that also carries an integer Ordering value.
 */
using Autodesk.Windows;

namespace Autodesk.AutoCAD.Windows
{
	public class QATItemCollection : RibbonItemCollection
	{
		public int Ordering
		{
			get;
			set;
		}

	}
}
