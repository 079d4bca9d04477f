/*
 * Models the state behind a point cloud color mapping window as WPF dependency objects, and adds
 * small helpers for that window. Ramp, ClassificationRamp, ClassificationRamp.Spec and PointCloud
 * each register their properties in a public static array named props. DepUtil finds a property by
 * its registered name in that array through reflection, so any type read or written by name must
 * keep that field. MObject turns C# dynamic member reads, writes and calls into DepUtil lookups or
 * calls to its own methods. Validation lives in coerce callbacks that throw on bad input, so a
 * rejected value surfaces as an exception from SetValue.
 */
using System.Windows.Data;
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Reflection;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping;
using System.Windows.Controls;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using Autodesk.AutoCAD.DatabaseServices;
using System.Dynamic;

namespace  Autodesk.AutoCAD.Features.PointCloud.PointCloudColorMapping {
    /// <summary>
    /// Multi-binding converter that filters a bound collection by item index: values[0] is the
    /// collection and values[1] is a bool switch. It returns the collection it was given, and the
    /// effect comes from the filter it sets on that collection's default view, which every control
    /// bound to the same collection shares.
    /// </summary>
    class MC : IMultiValueConverter {
        //filter DPs
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A null or non-enumerable first value gives null instead of throwing.
            var v = values[0] as IEnumerable<object>;
            if (v == null) return null;
            // The second value is unboxed directly, so anything but a boxed bool throws.
            var filter = (bool)values[1];
            if (filter) {
                // Each item must be a DependencyObject whose type has a props array with an int
                // property named Index, as ClassificationRamp.Spec has; indexes 0 to 12 pass and
                // 13 and above are hidden.
                CollectionViewSource.GetDefaultView(v).Filter = (o) => (((DependencyObject)o).getProp<int>("Index") < 13);
                return v;
            }
                // Removing the filter shows every item again.
                CollectionViewSource.GetDefaultView(v).Filter = null;
            return v;
        }

        /// <summary>
        /// Only one-way use is supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Win32 helpers from user32 for changing a WPF window's native style bits.
    /// </summary>
    static class WindowExtensions {
        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Clears two style bits on the window's native handle so the title bar loses its minimize
        /// and maximize buttons. The handle is zero until the native window exists, so this only
        /// has an effect when called after that point.
        /// </summary>
        internal static void HideMinimizeAndMaximizeButtons(this Window window) {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            // The 32-bit style is widened to long so the masks can be written as long literals,
            // then narrowed again for SetWindowLong.
            long s = GetWindowLong(hwnd, -16); // GWL_STYLE
            SetWindowLong(hwnd, -16, (int)(s & ~0x00020000L & ~0x00010000L)); // clear WS_MINIMIZEBOX and WS_MAXIMIZEBOX
        }
    }
    class ColorSelector {
        /// <summary>
        /// Shows AutoCAD's modal color dialog, limited to the ACI and true color tabs. It returns
        /// the picked color as a WPF color, or null when the dialog is not confirmed.
        /// </summary>
        public static Color? SelectColor(Color? input) {
            Color? res = default(Color?);
            Autodesk.AutoCAD.Windows.ColorDialog v = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (input.HasValue) {
                // Preselects the caller's color; with null input the dialog keeps its own initial
                // color.
                v.Color = Autodesk.AutoCAD.Colors.Color.FromColor(input.Value);
            }
            var tabs = Autodesk.AutoCAD.Windows.ColorDialog.ColorTabs.ACITab | Autodesk.AutoCAD.Windows.ColorDialog.ColorTabs.TrueColorTab;
            v.SetDialogTabs(tabs);
            var b = v.ShowModal();
            // Only a true result counts; false or null from ShowModal leaves res null.
            if (b.GetValueOrDefault() && b.HasValue) {
                var vv = v.Color.ColorValue;
                // Color.FromRgb sets alpha to 255, so only the red, green and blue channels of the
                // picked color carry over.
                res = Color.FromRgb(vv.R, v.Color.ColorValue.G, v.Color.ColorValue.B);
            }
            return res;
        }
    }
    /// <summary>
    /// Name-based access to dependency properties. getProp and setProp reflect on a field named
    /// props on the object's runtime type, which must hold a DependencyProperty array; if a type
    /// lacks that field, GetField returns null and the call throws.
    /// </summary>
    public static class DepUtil {

        /// <summary>
        /// Returns the effective value of the property whose registered name matches name exactly,
        /// case included. First throws InvalidOperationException when no entry matches, and the
        /// cast throws if the value is not a T; a nullable T such as int? accepts a null value.
        /// </summary>
        public static T getProp<T>(this DependencyObject d, string name) {
            var ps = d.GetType().GetField("props").GetValue(d) as DependencyProperty[];
            var pp = ps.First(oo => oo.Name.Equals(name));
            return (T)d.GetValue(pp);
        }

        /// <summary>
        /// A null value clears the local value instead of storing null, so the property falls back
        /// to its default or another lower-priority source.
        /// </summary>
        public static void setProp(this DependencyObject d, string name, object o) {
            var ps = d.GetType().GetField("props").GetValue(d) as DependencyProperty[];
            var pp = ps.First(oo => oo.Name.Equals(name));
            if (o != null) {
                try {
                    // SetValue runs the property's coerce callback. Only
                    // ArgumentOutOfRangeException is swallowed here, so Ramp's ArgumentException
                    // and PointCloud's FormatException still reach the caller.
                    d.SetValue(pp, o);
                } catch (ArgumentOutOfRangeException) {
                    //need ignore this exception
                }
            } else {
                d.ClearValue(pp);
            }
        }

        /// <summary>
        /// Creates a new instance of the same runtime type through its public parameterless
        /// constructor, then copies each locally set, writable property value onto it. Values that
        /// come only from defaults are not copied, and the copy's change callbacks run for each
        /// value that differs from the default.
        /// </summary>
        public static DependencyObject duplicate(this DependencyObject d) {
            var obj = d.GetType().GetConstructor(new Type[] { }).Invoke(null) as DependencyObject;
            var enu = d.GetLocalValueEnumerator();
            while (enu.MoveNext()) {
                var dp = enu.Current.Property;
                // Read-only properties can't be set through SetValue, so they are skipped rather
                // than throwing.
                if (dp.ReadOnly) continue;
                obj.SetValue(dp, d.GetValue(dp));

            }
            return obj;
        }
    }
    /// <summary>
    /// Converts between text and distances using AutoCAD's current distance unit setting.
    /// </summary>
    public class UnitUtils {
        public static double StringToDouble(string s) {
            return Converter.StringToDistance(s);
        }

        public static string DoubleToString(double d) {
            // Formats with the current unit format and a precision of 2.
            return Converter.DistanceToString(d, DistanceUnitFormat.Current, 2);
        }
    }
    /// <summary>
    /// Base for the name-addressed models. getProp and setProp forward to DepUtil, and
    /// GetMetaObject makes instances usable as dynamic, so a dynamic member read or write on a
    /// subclass instance becomes getProp or setProp with the member name. Subclasses must declare
    /// the public static props array that DepUtil reflects on.
    /// </summary>
    public class MObject : System.Windows.Freezable, IDynamicMetaObjectProvider {

        public object getProp(string name) {
            return DepUtil.getProp<object>(this, name);
        }
        /// <summary>
        /// Returns the value passed in, so a dynamic assignment expression evaluates to the
        /// assigned value.
        /// </summary>
        public object setProp(string name, object v) {
            DepUtil.setProp(this, name, v);
            return v;
        }
        public DynamicMetaObject GetMetaObject(System.Linq.Expressions.Expression parameter) {
            return new MObjectDynamic(parameter, this);
        }
        /// <summary>
        /// Freezable needs this to create instances when cloning; each subclass overrides it to
        /// return its own type.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore() {
            return new MObject();
        }
        /// <summary>
        /// DLR meta object that turns member access on an MObject into expression trees calling
        /// MObject's methods by name.
        /// </summary>
        class MObjectDynamic : DynamicMetaObject {
            /// <summary>
            /// GetMethod with only a name throws AmbiguousMatchException if MObject ever has two
            /// overloads with that name.
            /// </summary>
            private MethodInfo getPropertyValueMethodInfo = typeof(MObject).GetMethod("getProp");
            private MethodInfo setPropertyValueMethodInfo = typeof(MObject).GetMethod("setProp");
            public MObjectDynamic(Expression parameter, MObject target) : base(parameter, BindingRestrictions.Empty, target) { }
            public override DynamicMetaObject BindGetMember(GetMemberBinder binder) {

                // The DLR types Expression as object, so it is cast to MObject before the instance
                // call can be built.
                var call = Expression.Convert(Expression, typeof(MObject));

                // The member name becomes a constant, so reading obj.Colors turns into
                // getProp("Colors") and yields the value as object.
                var methodCallExpression = Expression.Call(call, getPropertyValueMethodInfo, Expression.Constant(binder.Name));

                // The type restriction lets the DLR cache this rule and reuse it only for targets
                // of the same runtime type.
                return new DynamicMetaObject(methodCallExpression, BindingRestrictions.GetTypeRestriction(Expression, LimitType));
            }
            public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value) {

                var call = Expression.Convert(Expression, typeof(MObject));

                // Value types such as int are boxed here to match setProp's object parameter.
                var vv = Expression.Convert(value.Expression, typeof(object));
                var methodCallExpression = Expression.Call(call, setPropertyValueMethodInfo, Expression.Constant(binder.Name), vv);

                return new DynamicMetaObject(methodCallExpression, BindingRestrictions.GetTypeRestriction(Expression, LimitType));
            }

            /// <summary>
            /// Binds a dynamic method call to the public method of that name found on MObject. Each
            /// argument is converted to the matching parameter type, so the call needs no more
            /// arguments than the method has parameters.
            /// </summary>
            public override DynamicMetaObject BindInvokeMember(InvokeMemberBinder binder, DynamicMetaObject[] args) {
                var minfo = typeof(MObject).GetMethod(binder.Name);
                var pms = args.Select((a, i) => Expression.Convert(a.Expression, minfo.GetParameters()[i].ParameterType)).ToArray(); //type cast Expression of each arg to corresponding types
                var aa = Expression.Call(Expression.Convert(Expression, typeof(MObject)), minfo, pms);

                return new DynamicMetaObject(aa, BindingRestrictions.GetTypeRestriction(Expression, LimitType));
            }
        }
    }
    /// <summary>
    /// Color ramp model in which Num and Colors are kept in step, so changing one updates the other
    /// through OnPropChanged.
    /// </summary>
    public class Ramp : MObject {
        protected override System.Windows.Freezable CreateInstanceCore() {
            return new Ramp();
        }
        public Ramp() {
            CreateBind();
        }
        private void CreateBind() {
        }
        /// <summary>
        /// Resamples cols to num colors by linear interpolation, with the first and last outputs
        /// pinned to the first and last inputs. For inputs A, B, C and num 5, span is 2/4 = 0.5 and
        /// the result is A, half A and half B, B, half B and half C, C. Interior outputs need at
        /// least two inputs; with num 1 the single output is the last input.
        /// </summary>
        public static Color[] ReCalc(Color[] cols, int num) {
            var len = cols.Length;
            Color[] colors = new Color[num];
            for (int i = 0; i < num; i++) {
                var span = (double)(len - 1) / (double)(num - 1);
                var color = cols[0];
                if (i == num - 1) {
                    color = cols[len - 1];

                } else if (i == 0) {
                    color = cols[0];
                } else {
                    // s is output i's fractional position along the input list; its integer part
                    // picks the left neighbor and its fraction sets the blend.
                    var s = i * span;
                    var i1 = (int)s;
                    var i2 = i1;
                    // At the low end i2 is forced to 1. If s lands exactly on the last input, the
                    // pair shifts to len-2 and len-1 so i2 never runs past the end, which gives f1
                    // = 0 and the last color.
                    if (i1 == 0) {
                        i2 = 1;
                    } else if (i2 == len - 1) {
                        i1 = len - 2;
                    } else {
                        i2 = i1 + 1;
                    }
                    var c1 = cols[i1];
                    var c2 = cols[i2];
                    // f1 weights the left color and falls as s nears i2; at s = 1.5, between
                    // indexes 1 and 2, f1 and f2 are both 0.5.
                    var f1 = 1 - (s - i1);
                    var f2 = 1 - f1;
                    // The byte casts truncate the fractions, and FromRgb sets alpha to 255, so
                    // blended colors are opaque even when the endpoint colors are not.
                    color = Color.FromRgb((byte)(f1 * c1.R + f2 * c2.R), (byte)(f1 * c1.G + f2 * c2.G), (byte)(f1 * c1.B + f2 * c2.B));
                }

                colors[i] = color;
            }
            return colors;
        }


        /// <summary>
        /// Sets a new reversed array rather than reversing in place, so the property system sees a
        /// different value and raises the change. The length stays the same, so Num keeps its
        /// value.
        /// </summary>
        public void Reverse() {
            var cols = this.GetValue(props[3]) as Color[];
            cols = Enumerable.Reverse(cols).ToArray();
            this.SetValue(props[3], cols);
        }
        /// <summary>
        /// Indexed by position in the static constructor's list: 0 Name, 1 Num, 2 IsGrad, 3 Colors,
        /// 4 GUID, 5 Removable. Code here uses props[1] and props[3] directly, so that order must
        /// stay.
        /// </summary>
        public static readonly DependencyProperty[] props;
        public static readonly int[] intervals;
        /// <summary>
        /// Exposes the shared array of 2 through 25, since Range(2, 24) starts at 2 and yields 24
        /// numbers.
        /// </summary>
        public IEnumerable<int> Intervals {
            get {
                return Ramp.intervals;
            }
        }
        /// <summary>
        /// Keeps Num equal to the number of colors. Setting Num to 5 on a two-color ramp resamples
        /// Colors to five entries; that Colors change sets Num to 5 again, which is no change, so
        /// the loop stops. Setting a seven-entry Colors sets Num to 7, and the Num branch returns
        /// early because the lengths already match.
        /// </summary>
        private static void OnPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var pp = e.Property;
            if (pp == props[1]) {
                int v = (int)e.NewValue;
                var colors = d.GetValue(props[3]) as Color[];
                if (v == colors.Length) return;//since changing is caused by new colors
                colors = Ramp.ReCalc(colors, v);
                // This set re-enters OnPropChanged for Colors before returning.
                d.SetValue(props[3], colors);
            } else if (pp == props[3]) {
                var colors = e.NewValue as Color[];
                // A Colors array with fewer than 2 or more than 40 entries makes this set throw
                // from CoerceProp after Colors already holds the new array; a null array throws at
                // Length.
                d.SetValue(props[1], colors.Length);
            }
        }
        /// <summary>
        /// Registered on every Ramp property, but only int values are checked, and Num is the only
        /// int property. Values below 2 or above 40 throw ArgumentException, which DepUtil.setProp
        /// does not swallow.
        /// </summary>
        private static object CoerceProp(DependencyObject d, object value) {
            if (value is int) {
                var i = (int)value;
                if (i < 2 || i > 40) throw new ArgumentException();
            }
            return value;
        }
        static Ramp() {

            // The default Num of 2 matches the two-entry default Colors array, so a new Ramp
            // starts with the two in step.
            props = new DependencyProperty[]{ DependencyProperty.Register("Name", typeof(string), typeof(Ramp), new FrameworkPropertyMetadata("",FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Ramp.OnPropChanged),new CoerceValueCallback(Ramp.CoerceProp))),DependencyProperty.Register("Num", typeof(int), typeof(Ramp), new FrameworkPropertyMetadata(2,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Ramp.OnPropChanged), new CoerceValueCallback(Ramp.CoerceProp))),DependencyProperty.Register("IsGrad", typeof(bool), typeof(Ramp), new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Ramp.OnPropChanged),new CoerceValueCallback(Ramp.CoerceProp))),DependencyProperty.Register("Colors", typeof(Color[]), typeof(Ramp), new FrameworkPropertyMetadata(new Color[]{new Color(),new Color()},FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Ramp.OnPropChanged),new CoerceValueCallback(Ramp.CoerceProp))),DependencyProperty.Register("GUID", typeof(string), typeof(Ramp), new FrameworkPropertyMetadata("",FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Ramp.OnPropChanged),new CoerceValueCallback(Ramp.CoerceProp))),DependencyProperty.Register("Removable", typeof(bool), typeof(Ramp), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Ramp.OnPropChanged),new CoerceValueCallback(Ramp.CoerceProp)))};
            intervals = Enumerable.Range(2, 24).ToArray();
        }
    }
    /// <summary>
    /// Classification color scheme with a Name, a GUID, a Removable flag and a property registered
    /// as Num that holds a FreezableCollection of Spec entries.
    /// </summary>
    public class ClassificationRamp : MObject {
        protected override System.Windows.Freezable CreateInstanceCore() {
            return new ClassificationRamp();
        }
        /// <summary>
        /// Display names for classification codes 0 through 13, taken from the
        /// PointCloudColorMapping resources. An entry's position is its code, and three positions
        /// share the Reserved text.
        /// </summary>
        public static readonly string[] PointClassification = {Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Createdneverclassified
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Unclassified
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Ground
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.LowVegetation
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.MediumVegetation
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.HighVegetation
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Building
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.LowPointnoise
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.ModelKeypointmasspoint
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Water
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Reserved
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Reserved
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.OverlapPoints
            , Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping.Reserved };
        /// <summary>
        /// Returns the name at index i, or the last entry for any i of 14 or more; a negative i
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static string ClassificationName(int i) {
            if (i < PointClassification.Length) {
                return PointClassification[i];
            }
            return PointClassification[PointClassification.Length - 1];
        }
        /// <summary>
        /// One classification entry with Color, Index, Visible and Name properties. It derives
        /// straight from Freezable rather than MObject, but DepUtil still works on it because it
        /// declares the same public static props array.
        /// </summary>
        public class Spec : Freezable {
            protected override System.Windows.Freezable CreateInstanceCore() {
                return new Spec();
            }
            private static void OnPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
                // Copies each change on any Spec to every other Spec in PointCloudMap.Selected.
                // Each copy re-enters this callback, but targets that already hold the value raise
                // no change, which ends the cascade. A null new value clears the others back to
                // their defaults through setProp.
                foreach (Spec ss in PointCloudMap.Selected) {
                    if (ss != d) ss.setProp(e.Property.Name, e.NewValue);
                }
            }
            private static object CoerceProp(DependencyObject d, object value) {

                return value;
            }
            /// <summary>
            /// The order is Color, Index, Visible, Name; MC's filter reads Index.
            /// </summary>
            public static readonly DependencyProperty[] props = new DependencyProperty[]{ DependencyProperty.Register("Color", typeof(Color), typeof(Spec), new FrameworkPropertyMetadata(default(Color),FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Spec.OnPropChanged),new CoerceValueCallback(Spec.CoerceProp))),DependencyProperty.Register("Index", typeof(int), typeof(Spec), new FrameworkPropertyMetadata(0,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Spec.OnPropChanged),new CoerceValueCallback(Spec.CoerceProp))),DependencyProperty.Register("Visible", typeof(bool), typeof(Spec), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Spec.OnPropChanged),new CoerceValueCallback(Spec.CoerceProp))),DependencyProperty.Register("Name", typeof(string), typeof(Spec), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(Spec.OnPropChanged),new CoerceValueCallback(Spec.CoerceProp)))};
        }

        /// <summary>
        /// The ramp-level change and coerce callbacks do nothing, so values are stored as given.
        /// </summary>
        private static void OnPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }
        private static object CoerceProp(DependencyObject d, object value) {
          
            return value;
        }
        /// <summary>
        /// Entry 1 keeps the name Num but is typed FreezableCollection&lt;Spec&gt; with a null
        /// default, so a new instance has no entries until one is assigned.
        /// </summary>
        public static readonly DependencyProperty[] props = new DependencyProperty[]{DependencyProperty.Register("Name", typeof(string), typeof(ClassificationRamp), new FrameworkPropertyMetadata("",FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(ClassificationRamp.OnPropChanged),new CoerceValueCallback(ClassificationRamp.CoerceProp))),DependencyProperty.Register("Num", typeof(FreezableCollection<Spec>), typeof(ClassificationRamp), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(ClassificationRamp.OnPropChanged),new CoerceValueCallback(ClassificationRamp.CoerceProp))),DependencyProperty.Register("GUID", typeof(string), typeof(ClassificationRamp), new FrameworkPropertyMetadata("",FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(ClassificationRamp.OnPropChanged),new CoerceValueCallback(ClassificationRamp.CoerceProp))),DependencyProperty.Register("Removable", typeof(bool), typeof(ClassificationRamp), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(ClassificationRamp.OnPropChanged),new CoerceValueCallback(ClassificationRamp.CoerceProp)))};

        public ClassificationRamp() {

        }
    }
    /// <summary>
    /// Per point cloud settings, with validation only on the intensity and elevation bounds. The
    /// four bound properties register lambdas that pass their own name to the three-argument
    /// CoerceProp; the rest use the pass-through overload.
    /// </summary>
    public class PointCloud : MObject {

        protected override System.Windows.Freezable CreateInstanceCore() {
            return new PointCloud();
        }

        private static void OnPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }

        /// <summary>
        /// Checks a proposed bound against its partner's current value; null always passes, and a
        /// null partner skips the cross check. Violations throw FormatException out of SetValue.
        /// With MinInt 10, a MaxInt of 10 throws and 11 is accepted; MinInt may be 0 to 99 and
        /// MaxInt 0 to 100. The elevation bounds only need MinEle below MaxEle and have no range.
        /// </summary>
        private static object CoerceProp(DependencyObject d, object value, string name) {
            if (value == null) return value;
            if ("MaxInt".Equals(name)) {
                // Reads the partner's effective value at the moment of coercion, through this
                // object's props array.
                var min = d.getProp<int?>("MinInt");
                if (min.HasValue) {
                    if (min.Value >= (int)value) throw new FormatException();
                }
                // This casts value straight to int, which is safe because a null value has
                // already been returned above.
                if ((int)value < 0 || (int)value > 100) throw new FormatException();
            } else if ("MinInt".Equals(name)) {
                var max = d.getProp<int?>("MaxInt");
                if (max.HasValue) {
                    if (max.Value <= (int)value) throw new FormatException();
                }
                if ((int)value < 0 || (int)value > 99) throw new FormatException();
            } else if ("MaxEle".Equals(name)) {
                var min = d.getProp<double?>("MinEle");
                if (min.HasValue) {
                    if (min.Value >= (double)value) throw new FormatException();
                }
            } else if ("MinEle".Equals(name)) {
                var max = d.getProp<double?>("MaxEle");
                if (max.HasValue) {
                    if (max.Value <= (double)value) throw new FormatException();
                }
            }
            return value;
        }
        /// <summary>
        /// Lists three stylization types in this order: elevation ramp, intensity ramp,
        /// classification ramp.
        /// </summary>
        public static List<PointCloudStylizationType> Ckind = new List<PointCloudStylizationType>() { PointCloudStylizationType.ElevationRamp, PointCloudStylizationType.IntensityRamp, PointCloudStylizationType.ClassificationRamp };

        /// <summary>
        /// Pass-through coerce for every PointCloud property that has no bound check.
        /// </summary>
        private static object CoerceProp(DependencyObject d, object value) {

            return value;
        }

        /// <summary>
        /// Every property defaults to null except IntGrad, EleGrad and ShowPred, which start false,
        /// and the three Support flags, which start true; Style, OutInt and OutEle hold int?
        /// values.
        /// </summary>
        public static readonly DependencyProperty[] props = new DependencyProperty[]{DependencyProperty.Register("Style", typeof(int?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("MinInt", typeof(int?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged), new CoerceValueCallback((a,b)=>CoerceProp(a, b, "MinInt")))),DependencyProperty.Register("MaxInt", typeof(int?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback((a,b)=>CoerceProp(a, b, "MaxInt")))),DependencyProperty.Register("MinEle", typeof(double?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback((a,b)=>CoerceProp(a, b, "MinEle")))),DependencyProperty.Register("MaxEle", typeof(double?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback((a,b)=>CoerceProp(a, b, "MaxEle")))),DependencyProperty.Register("LimMinEle", typeof(double?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("LimMaxEle", typeof(double?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("OutInt", typeof(int?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("OutEle", typeof(int?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("LimBox", typeof(bool?), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("IntGrad", typeof(bool), typeof(PointCloud), new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("EleGrad", typeof(bool), typeof(PointCloud), new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("ShowPred", typeof(bool), typeof(PointCloud), new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("Scheme", typeof(string), typeof(PointCloud), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("SupportIntensity", typeof(bool), typeof(PointCloud), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("SupportElevation", typeof(bool), typeof(PointCloud), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp))),DependencyProperty.Register("SupportClassification", typeof(bool), typeof(PointCloud), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,new PropertyChangedCallback(PointCloud.OnPropChanged),new CoerceValueCallback(PointCloud.CoerceProp)))};
    }
}
