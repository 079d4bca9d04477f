using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Runtime;
using System.Windows;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Keeps a value in three states: Recording holds the override, Playback holds the original,
    /// and Current is read live through Get. Subclasses supply Get and Set.
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "T")]
    public abstract class BaseStateItem<V> : IStateItem, ISerializable where V : class
    {
        protected V m_originalValue;
        protected V m_overrideValue;
        protected bool m_bForceDefault;

        public BaseStateItem()
        {
        }
        public BaseStateItem(V overrideValue, bool bForceDefault)
        {
            m_overrideValue = overrideValue;
            m_bForceDefault = bForceDefault;
        }
        /// <summary>
        /// Only the override value is serialized. The original value is always recaptured with
        /// GetAt.
        /// </summary>
        protected BaseStateItem( SerializationInfo info, StreamingContext context)
        {
            // Some serializable nodes have a property value that is not a serializable
            // type.  We cheat a little here by wrapping the non-serializable value in
            // a serializable type, SerializableNonSerializable, and supplying aplug-in
            // style interface, ISerializabilityProxy, so we can unwrap the non-serializable
            // type. For deserialization, we search for the ISerializabilityProxy plug-in
            // to unwrap SerializableNonSerializable type
            object obj = null;
            object value = info.GetValue("m_overrideValue", typeof(object));
            if (value != null && SerializerUtil.TryGetNonSeriliazableObject(value.GetType(), value, out obj))
            {
                m_overrideValue = (V)obj;
                return;
            }

            // Even though we are using our wrapping scheme to decorate the type so to enable a 
            // serialized input stream to deserialize a non-standard .NET serializable class instance,
            // the underlying property value might still be an allowed .NET Serializable type;
            // One that doesn't need help from a SerializableNonSerializable instance.
            // We try to catch an invalid cast exception.
            try
            {
                // If the stored value does not cast to V, the override stays null instead of
                // failing deserialization.
                m_overrideValue = (V)value;
            }
            catch (InvalidCastException) { }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Does the class (state item) in question have a serializable property value of a nonserializable type?
            if (typeof(V).IsSerializable)
            {
                info.AddValue("m_overrideValue", m_overrideValue);
                return;
            }

            // We are encountering a state item node with a properyt value that is not
            // a serializable type, so we need to lookup a proxy for that typy by searching
            // our plugin space for an implementer of ISerializabilityProxy,
            object ser = null;
            // If no proxy is found, ser stays null and a null is written.
            SerializerUtil.TryCreateSeriliazableObject(typeof(V), m_overrideValue, out ser);
            info.AddValue("m_overrideValue", ser);
        }

        /// <summary>
        /// Equal flags always count as changed. Two nulls count as unchanged, and a single null
        /// counts as changed.
        /// </summary>
        public virtual bool HasChanged(StateFlag s1, StateFlag s2)
        {
            // subclasses should override this method to compare all members
            if (s1.Equals(s2))
                return true;

            V item1 = null, item2 = null;
            switch (s1)
            {
                case StateFlag.Recording: item1 = m_overrideValue; break;
                case StateFlag.Playback: item1 = m_originalValue; break;
                case StateFlag.Current: item1 = (V)Get(); break;
            }
            switch (s2)
            {
                case StateFlag.Recording: item2 = m_overrideValue; break;
                case StateFlag.Playback: item2 = m_originalValue; break;
                case StateFlag.Current: item2 = (V)Get(); break;
            }
            if (item1 == null && item2 == null)     // for derived classes, we should compare the items not assume the values are the same
                return false;
            if (item1 == null || item2 == null)     // only one items is null
                return true;
            return !item1.Equals(item2);
        }

        public virtual void GetAt(StateFlag flag)
        {
            switch (flag)
            {
                case StateFlag.Recording:
                    // With bForceDefault set, the override given to the constructor is kept and
                    // the current value is not captured.
                    if (!m_bForceDefault)
                        m_overrideValue = (V)Get();
                    break;

                case StateFlag.Playback:
                    m_originalValue = (V)Get();
                    break;
            }
        }
        public virtual object Get()
        {
            // Get into subclasses should override this method to return whatever they processed
            return null;
        }
        public void SetAs(StateFlag flag)
        {
            if ( flag == StateFlag.Recording)
                Set(m_overrideValue);
            else if ( flag == StateFlag.Playback )
                Set(m_originalValue);
        }
        protected virtual void Set(object value)
        {
            // Set into subclasses should override this method to set the supplied values.
        }
        public V OriginalValue
        {
            get { return m_originalValue; }
        }
        public V OverrideValue
        {
            get { return m_overrideValue; }
            set { m_overrideValue = value; }
        }
    }
}
