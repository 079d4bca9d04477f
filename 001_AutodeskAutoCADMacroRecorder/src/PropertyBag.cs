/*
 * Holds named values in a string-keyed dictionary that serializes itself, writing each entry as
 * one named value and reading it back through Add. Add stores values that cannot be serialized in
 * a form converted by SerializerUtil, and GetValue converts them back.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Autodesk.AutoCAD.MacroRecorder
{
	[System.Serializable]
	public class PropertyBag : Dictionary<string, object>,ISerializable
	{
		public PropertyBag()
		{
		}
		protected PropertyBag(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");

			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
				Add(enumerator.Current.Name, enumerator.Current.Value);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");

			foreach (string key in this.Keys)
			{
				info.AddValue(key, this[key]);
			}
		}
		/// <summary>
		/// Hides the base Add and writes through the indexer, so a duplicate key overwrites instead
		/// of throwing. A value that is neither serializable, convertible nor an enum is dropped.
		/// </summary>
		public new void Add(string key, object value)
		{

			if (value == null)
			{
				this[key] = value;
				return;
			}

			if (value.GetType().IsSerializable)
			{
				this[key] = value;
				return;
			}
			object similarType = null;
			if (SerializerUtil.TryCreateSeriliazableObject(value.GetType(), value, out similarType))
			{
				this[key] = similarType;
				return;
			}

			if (value is System.Enum)
				this[key] = (System.Enum)value;
		}

		public object GetValue(string name)
		{
			if (ContainsKey(name))
			{
				object tmp = this[name];
				if (tmp == null)
					return null; //Return if null!
				object item = null;
				if (SerializerUtil.TryGetNonSeriliazableObject(tmp.GetType(), tmp, out item))
					return item;
				else
					return tmp;
			}
			return null;
		}

	}
}
