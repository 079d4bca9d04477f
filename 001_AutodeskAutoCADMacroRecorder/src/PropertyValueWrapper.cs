/*
 * Wraps property palette values so they can be saved: plain values converted to one type, lists of
 * wrapped values, and the host's COM colour broken into numbers. Each wrapper returns a live value
 * through Value and a display string through ToString. The colour wrapper keeps only numbers, so
 * it builds a new colour object each time Value is read. A collection nests other wrappers, so a
 * saved value can be a tree of wrappers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// A property value from the property palette, kept in a form that can be saved.
    /// </summary>
    public interface IPropertyValueWrapper
    {
        object Value { get; }
    }

    [Serializable]
    public class SimplePropertyWrapper<T> : IPropertyValueWrapper
    {
        readonly T m_value;

        public SimplePropertyWrapper(object value)
        {
            // Converts with the invariant culture, so a string such as "1.5" reads the same under
            // every locale. A value that cannot convert to T throws here, when the wrapper is
            // made, not later when it is read.
            m_value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public object Value
        {
            get { return m_value; }
        }

        public override string ToString()
        {
            // Formats with the current culture for display only; e.g. 1.5 shows as "1,5" under a
            // comma-decimal culture.
            return Convert.ToString(m_value, CultureInfo.CurrentCulture);
        }
    }

    [Serializable]
    public class CollectionPropertyWrapper : IPropertyValueWrapper
    {
        readonly List<IPropertyValueWrapper> m_values;

        public CollectionPropertyWrapper(List<IPropertyValueWrapper> values)
        {
            m_values = values;
        }

        public object Value
        {
            // A null entry stays null, so the array has the same length as the list. A new array
            // is built on each read.
            get { return m_values.Select(v => v == null ? null : v.Value).ToArray(); }
        }

        public override string ToString()
        {
            // A null entry becomes an empty field; e.g. wrappers of 1, null and 3 give "1,,3".
            return string.Join(",", m_values.Select(v => v == null ? "" : v.ToString()));
        }
    }

    /// <summary>
    /// A colour property: the colour object of the host's COM view, kept as its method and
    /// values.
    /// </summary>
    [Serializable]
    public class AcadColorType : IPropertyValueWrapper
    {
        readonly int m_colorMethod;
        readonly int m_colorIndex;
        readonly int m_red, m_green, m_blue;

        public AcadColorType(object value)
        {
            // The cast throws if value is not the host's COM colour. Only the method, index and
            // components are copied out.
            global::AutoCAD.AcadAcCmColor color = (global::AutoCAD.AcadAcCmColor)value;
            m_colorMethod = (int)color.ColorMethod;
            m_colorIndex = (int)color.ColorIndex;
            m_red = color.Red;
            m_green = color.Green;
            m_blue = color.Blue;
        }

        public object Value
        {
            get
            {
                global::AutoCAD.AcadAcCmColor color = new global::AutoCAD.AcadAcCmColor();
                // An RGB colour is rebuilt from its three components. Any other method is restored
                // as method plus index, and the stored RGB values are not used.
                if (m_colorMethod == (int)global::AutoCAD.AcColorMethod.acColorMethodByRGB)
                    color.SetRGB(m_red, m_green, m_blue);
                else
                {
                    color.ColorMethod = (global::AutoCAD.AcColorMethod)m_colorMethod;
                    color.ColorIndex = (global::AutoCAD.ACAD_COLOR)m_colorIndex;
                }
                return color;
            }
        }

        public override string ToString()
        {
            // E.g. an RGB colour prints as "255,0,0"; any other method prints its index.
            if (m_colorMethod == (int)global::AutoCAD.AcColorMethod.acColorMethodByRGB)
                return m_red + "," + m_green + "," + m_blue;
            return m_colorIndex.ToString(CultureInfo.CurrentCulture);
        }
    }
}
