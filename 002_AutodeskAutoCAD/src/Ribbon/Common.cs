/*
 * Connects point-cloud ribbon controls to their bound values. One pair of converters packs an
 * integer flag and two booleans into a button UserData code from 0 to 3 and unpacks it again. A
 * boundary converter maps a 0–2 value onto button codes in reverse order. The scheme converters
 * read the active document's point-cloud color map inside a transaction to translate between
 * stored scheme GUID strings and named entries of the UI binding collections. They choose between
 * the color and classification collections by stylization type and by whether exactly one object
 * is selected.
 */
namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Linq;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Windows.Data;
    using Autodesk.Internal.Windows;

    using Application = Autodesk.AutoCAD.ApplicationServices.Application;

    /// <summary>
    /// Packs three bound values into one button code: values[0] is an integer flag compared with 1,
    /// and values[1] and values[2] are booleans. Each later check overwrites the earlier one, so
    /// the last true input wins. For example, flag 1 with normalized true and heights false gives
    /// 2, all three set gives 3, and none set gives 0.
    /// </summary>
    class PointCloudStylizationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Any null or unset input returns null instead of a button, so the indexed casts below
            // only run when all inputs are present.
            foreach (var value in values)
            {
                if ((value == null) || (value == DependencyProperty.UnsetValue))
                {
                    return null;
                }
            }

            Int16 userData = 0;
            // The cast needs values[0] to be a boxed int; a boxed value of another numeric type
            // would throw InvalidCastException.
            bool colors = ((int)values[0] == 1);
            bool normalized = (bool)values[1];
            bool heights = (bool)values[2];
            if (colors)
                userData = 1;
            if (normalized)
                userData = 2;
            if (heights)
                userData = 3;

            return new RibbonCommandButton(userData);
        }

        /// <summary>
        /// Reverses Convert. Code 1 sets only the flag to 1, code 2 sets only the second boolean,
        /// code 3 only the third, and code 0 clears all three. A code outside 0–3 leaves every slot
        /// null. The cast throws if the value is not a RibbonCommandButton.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType,
            object parameter, CultureInfo culture)
        {
            Int16 userData = System.Convert.ToInt16(
                ((RibbonCommandButton)value).UserData);
            var result = new object[3];

            Int16 colorize = userData;
            switch (colorize)
            {
                case 0:
                    result[0] = 0;
                    result[1] = false;
                    result[2] = false;
                    break;

                case 1:
                    result[0] = 1;
                    result[1] = false;
                    result[2] = false;
                    break;

                case 2:
                    result[0] = 0;
                    result[1] = true;
                    result[2] = false;
                    break;

                case 3:
                    result[0] = 0;
                    result[1] = false;
                    result[2] = true;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Convert always reports false to the control. ConvertBack regenerates point clouds and then
    /// returns the current POINTCLOUDAUTOUPDATE value to the source, or 0 when the variable is not
    /// found.
    /// </summary>
    class PointCloudUpdateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return false;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Regeneration runs on every write-back, whatever the incoming value, and happens
            // before the variable is read.
            PointCloud.RegenPointClouds();

            var autoUpdateSV = Application.UIBindings.SystemVariables[
                "POINTCLOUDAUTOUPDATE"];
            if (autoUpdateSV != null)
            {
                return (autoUpdateSV.Value);
            }

            return (0);
        }
    }

    /// <summary>
    /// Chooses which scheme collection a list shows: values[0] holds the color schemes, values[1]
    /// the classification schemes and values[2] the stylization type.
    /// </summary>
    class PointCloudSchemeTypeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            var collections = Application.UIBindings.Collections;
            // Unless exactly one object is selected, the color collection is returned before any
            // null check. The `as` cast gives null if values[0] is not a NamedObjectCollection.
            if (collections.Selection.Count != 1)
            {
                return (values[0] as NamedObjectCollection);
            }

            foreach (var value in values)
            {
                if ((value == null) || (value == DependencyProperty.UnsetValue))
                {
                    return null;
                }
            }

            // A value in slot 2 that is not the enum gives null. Only ClassificationRamp switches
            // to the classification collection; every other type keeps the color collection.
            var schemeType = values[2];
            if (!(schemeType is PointCloudStylizationType))
            {
                return null;
            }

            if ((PointCloudStylizationType)schemeType ==
                PointCloudStylizationType.ClassificationRamp)
            {
                return (values[1] as NamedObjectCollection);
            }

            return (values[0] as NamedObjectCollection);
        }

        public object[] ConvertBack(object value, Type[] targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Translates between the scheme GUID string bound from the selection and the matching named
    /// entry in the UI scheme collections, working in both directions.
    /// </summary>
    class PointCloudColorSchemeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // With no active document there is no color map to consult, so nothing is shown.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.
                MdiActiveDocument == null)
            {
                return null;
            }

            var collections = Application.UIBindings.Collections;
            var colorSchemes = collections.PointCloudColorSchemes as NamedObjectCollection;
            var clsSchemes = collections.PointCloudClassificationSchemes as NamedObjectCollection;
            if ((colorSchemes.Count == 0) && (clsSchemes.Count == 0))
            {
                return null;
            }

            // With zero or several objects selected, the GUID is ignored and the first color
            // scheme is shown. The first classification scheme is used only when no color schemes
            // exist.
            if (collections.Selection.Count != 1)
            {
                if (colorSchemes.Count != 0)
                {
                    return (colorSchemes[0]);
                }
                else
                {
                    return (clsSchemes[0]);
                }
            }

            // A null or non-string value is passed through unchanged.
            if (value == null || !(value is string))
            {
                return value;
            }
            string guid = (string)value;

            // An empty GUID selects the first color scheme, or null if there are none;
            // classification schemes are not considered in this case.
            if (guid.CompareTo(string.Empty) == 0)
            {
                if (colorSchemes.Count > 0)
                    return (colorSchemes[0]);
                else
                    return (null);
            }

            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return null;
            }

            var db = doc.Database;
            var tm = db.TransactionManager;
            using (var tr = tm.StartTransaction())
            {
                // A null id means the database has no color map, and the method falls through to
                // return null.
                var cMapId = PointCloudColorMap.GetColorMapId(db);
                if (!cMapId.IsNull)
                {
                    using (var map = tm.GetObject(cMapId, OpenMode.ForRead) as PointCloudColorMap)
                    {
                            // Each stored color-scheme GUID is compared with the bound one. On a
                            // match, the scheme's name is looked up in the UI color collection and
                            // the first entry with that name is returned. If no entry carries that
                            // name, the search continues.
                            foreach (var s in map.ColorSchemeGUIDs)
                            {
                                if (string.Compare(s, guid) == 0)
                                {
                                    PointCloudColorRamp scheme;
                                    map.ColorScheme(s, out scheme);
                                    string name0 = scheme.Name;
                                    var name = from s1 in colorSchemes let o = s1 as INamedValue where o.Name.Equals(name0) select o;
                                    var list = name.ToList();
                                    {
                                        if (list.Count >= 1)
                                            return (list[0]);
                                    }
                                }
                            }
                            // Classification GUIDs are searched only after no color GUID produced
                            // an entry. Their names are matched against the classification
                            // collection instead.
                            foreach (var s in map.ClassificationSchemeGUIDs)
                            {
                                if (string.Compare(s, guid) == 0)
                                {
                                    PointCloudClassificationColorRamp scheme;
                                    map.ClassificationScheme(s, out scheme);
                                    string name0 = scheme.Name;
                                    var name = from s1 in clsSchemes let oo = s1 as INamedValue where oo.Name.Equals(name0) select oo;
                                    var list = name.ToList();
                                    if (list.Count >= 1)
                                        return (list[0]);
                                }
                            }
                    }
                }
                tr.Commit();
            }

            // Reached when no map exists or when no matching GUID led to a named entry.
            return (null);
        }

        /// <summary>
        /// Reverses Convert by name. The selected entry's Name is compared with each scheme in the
        /// color map, color schemes first, and the GUID of the first scheme with that name is
        /// returned. If a color scheme and a classification scheme share a name, the color scheme's
        /// GUID is returned.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.
                MdiActiveDocument == null)
            {
                return null;
            }

            if (value == null)
            {
                return value;
            }

            // Precondition: a non-null value implements INamedValue, since its Name is read
            // directly after the cast.
            var valueAsINamedValue = value as INamedValue;
            string colorSchemeName = valueAsINamedValue.Name;

            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var tm = db.TransactionManager;
            using (var tr = tm.StartTransaction())
            {
                var cMapId = PointCloudColorMap.GetColorMapId(db);
                if (!cMapId.IsNull)
                {
                    using (var map = tm.GetObject(cMapId, OpenMode.ForRead) as PointCloudColorMap)
                    {
                            foreach (var s in map.ColorSchemeGUIDs)
                            {
                                PointCloudColorRamp scheme;
                                map.ColorScheme(s, out scheme);
                                if (string.Compare(scheme.Name, colorSchemeName) == 0)
                                {
                                    return (s);
                                }
                            }
                            foreach (var s in map.ClassificationSchemeGUIDs)
                            {
                                PointCloudClassificationColorRamp scheme;
                                map.ClassificationScheme(s, out scheme);
                                if (string.Compare(scheme.Name, colorSchemeName) == 0)
                                {
                                    return (s);
                                }
                            }
                    }
                }
                tr.Commit();
            }

            return (null);
        }
    }

    /// <summary>
    /// Enables a ribbon option when at least one selected point cloud defines the property chosen
    /// by the converter parameter.
    /// </summary>
    class PointCloudExStylizationEnableConverter : IValueConverter
    {
        /// <summary>
        /// Opens each selected object through an open-close transaction and returns true as soon as
        /// one cloud reports a state other than kUndefined for the property. An empty selection or
        /// no active document gives false. Each selected item is used as an IDataItem whose
        /// ObjectId must open as a PointCloudEx.
        /// </summary>
        bool HasProperty(PointCloudProperty prop)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc != null ? doc.Database : null;
            if (db != null)
            {
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    foreach (var obj in Application.UIBindings.Collections.Selection)
                    {
                        var id = (obj as IDataItem);
                        using (var cloud = tr.GetObject(id.ObjectId, OpenMode.ForRead) as PointCloudEx)
                        {
                            if (cloud.HasProperty(prop) != PointCloudState.kUndefined)
                            {
                                return (true);
                            }
                        }
                    }
                    tr.Commit();
                }
            }

            return (false);
        }

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            bool enable = false;

            // The parameter is parsed as an integer: 2 checks normals, 3 checks intensity and 5
            // checks classification. Any other number leaves the option disabled without opening
            // any object.
            int id = System.Convert.ToInt32(parameter);
            switch (id)
            {
                case 2:
                    enable = HasProperty(PointCloudProperty.Normal);
                    break;

                case 3:
                    enable = HasProperty(PointCloudProperty.Intensity);
                    break;

                case 5:
                    enable = HasProperty(PointCloudProperty.Classification);
                    break;
            }

            return (enable);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Maps a 16-bit value to a button code in reverse order: 0 becomes 2, 1 stays 1 and 2 becomes
    /// 0. Values outside 0–2 map to code 0.
    /// </summary>
    class PointCloudBoundaryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Anything that is not a boxed Int16, including null, passes through unchanged.
            if ((value == null) || !(value is Int16))
            {
                return value;
            }

            Int16 userData = 0;
            Int16 color = (Int16)value;
            switch (color)
            {
                case 0:
                    userData = 2;
                    break;

                case 1:
                    userData = 1;
                    break;

                case 2:
                    userData = 0;
                    break;
            }

            return new RibbonCommandButton(userData);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            Int16 userData = 0;
            bool bvalid = true;
            // If UserData cannot be parsed as a number, the write-back returns UnsetValue instead
            // of a value.
            try
            {
                userData = System.Convert.ToInt16(
                    ((RibbonCommandButton)value).UserData);
            }
            catch (FormatException)
            {
                bvalid = false;
            }

            if (!bvalid)
            {
                return DependencyProperty.UnsetValue;
            }

            // Applies the same reversal back: code 0 gives 2, code 1 gives 1 and code 2 gives 0.
            // Codes outside 0–2 give 0.
            Int16 color = 0;
            Int16 colorize = userData;
            switch (colorize)
            {
                case 0:
                    color = 2;
                    break;

                case 1:
                    color = 1;
                    break;

                case 2:
                    color = 0;
                    break;
            }

            return (color);
        }
    }
}
