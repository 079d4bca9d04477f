/*
 * Saves and restores the current drawing view as macro node state. ViewState reads the editor's
 * current view into a SerializableSlimView and later writes one back onto the current view.
 * SerializableSlimView holds the view as eleven doubles plus a paper-space flag. Subtracting two
 * views gives a SerializableViewDelta of per-value differences, and adding a delta to a view gives
 * a shifted view, so a recorded change can be replayed on another starting view. Equality of views
 * means the same paper-space flag and a delta that Util.FuzzZero treats as zero in every value.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// The view of the document kept as node state.
    /// </summary>
    [Serializable]
    public class ViewState : BaseStateItem<SerializableSlimView>
    {
        /// <summary>
        /// Passes the stored view and the force-default flag to the base unchanged.
        /// </summary>
        public ViewState(SerializableSlimView overrideValue, bool bForceDefault)
            : base(overrideValue, bForceDefault)
        {
        }

        /// <summary>
        /// The serialization constructor; the base reads the saved state from info.
        /// </summary>
        protected ViewState(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override object Get()
        {
            // With no open document there is no view to read, so the state is null; otherwise a
            // fresh snapshot of the editor's current view is taken.
            return Util.curDoc() == null ? null : new SerializableSlimView(Util.curDoc().Editor.GetCurrentView());
        }

        protected override void Set(object value)
        {
            SerializableSlimView view = value as SerializableSlimView;
            // Values that are not a SerializableSlimView, and calls with no open document, are
            // ignored rather than failing.
            if (view != null && Util.curDoc() != null)
                view.SetToView(Util.curDoc().Editor.GetCurrentView());
        }
    }

    /// <summary>
    /// The values of a view that a macro needs, in a form that can be saved.
    /// </summary>
    [Serializable]
    public class SerializableSlimView
    {
        /// <summary>
        /// The geometry is kept as plain doubles and rebuilt into Point2d, Point3d and Vector3d in
        /// SetToView.
        /// </summary>
        double m_centerX, m_centerY, m_height, m_width;
        double m_targetX, m_targetY, m_targetZ;
        double m_directionX, m_directionY, m_directionZ;
        double m_twist;
        /// <summary>
        /// SetToView never writes this flag back; it is only copied by + and compared in Equals.
        /// </summary>
        bool m_paperspace;

        /// <summary>
        /// Only FromValues uses this, filling every field itself.
        /// </summary>
        SerializableSlimView()
        {
        }

        public SerializableSlimView(ViewTableRecord view)
        {
            m_centerX = view.CenterPoint.X;
            m_centerY = view.CenterPoint.Y;
            m_height = view.Height;
            m_width = view.Width;
            m_targetX = view.Target.X;
            m_targetY = view.Target.Y;
            m_targetZ = view.Target.Z;
            m_directionX = view.ViewDirection.X;
            m_directionY = view.ViewDirection.Y;
            m_directionZ = view.ViewDirection.Z;
            m_twist = view.ViewTwist;
            m_paperspace = view.IsPaperspaceView;
        }

        public bool IsPaperspaceView
        {
            get { return m_paperspace; }
        }

        /// <summary>
        /// Makes the given view record this view and makes it the current view.
        /// </summary>
        public void SetToView(ViewTableRecord view)
        {
            view.CenterPoint = new Point2d(m_centerX, m_centerY);
            view.Height = m_height;
            view.Width = m_width;
            view.Target = new Point3d(m_targetX, m_targetY, m_targetZ);
            view.ViewDirection = new Vector3d(m_directionX, m_directionY, m_directionZ);
            view.ViewTwist = m_twist;
            Util.curDoc().Editor.SetCurrentView(view);
        }

        /// <summary>
        /// The order here (centre X, Y, height, width, target X, Y, Z, direction X, Y, Z, twist) is
        /// the index layout FromValues reads and every delta uses, so the two must change together.
        /// </summary>
        double[] Values()
        {
            return new[] { m_centerX, m_centerY, m_height, m_width, m_targetX, m_targetY, m_targetZ, m_directionX, m_directionY, m_directionZ, m_twist };
        }

        static SerializableSlimView FromValues(double[] v, bool paperspace)
        {
            SerializableSlimView view = new SerializableSlimView();
            view.m_centerX = v[0];
            view.m_centerY = v[1];
            view.m_height = v[2];
            view.m_width = v[3];
            view.m_targetX = v[4];
            view.m_targetY = v[5];
            view.m_targetZ = v[6];
            view.m_directionX = v[7];
            view.m_directionY = v[8];
            view.m_directionZ = v[9];
            view.m_twist = v[10];
            view.m_paperspace = paperspace;
            return view;
        }

        /// <summary>
        /// The change from b to a; none when either is missing.
        /// </summary>
        public static SerializableViewDelta operator -(SerializableSlimView a, SerializableSlimView b)
        {
            // A null on either side gives a null delta, which SerializableViewDelta's + treats as
            // no change.
            if (a == null || b == null)
                return null;
            double[] va = a.Values(), vb = b.Values();
            double[] delta = new double[va.Length];
            // Per-value difference: a centre X of 10 and b centre X of 4 give delta[0] = 6.
            for (int i = 0; i < va.Length; i++)
                delta[i] = va[i] - vb[i];
            return new SerializableViewDelta(delta);
        }

        public static SerializableSlimView operator +(SerializableSlimView view, SerializableViewDelta delta)
        {
            // With no view or no delta the view is returned as it was, not copied.
            if (view == null || delta == null)
                return view;
            double[] v = view.Values();
            for (int i = 0; i < v.Length; i++)
                v[i] += delta.Values[i];
            // The paper-space flag is not part of the delta, so the result keeps the flag of the
            // view it started from.
            return FromValues(v, view.m_paperspace);
        }

        public override bool Equals(object obj)
        {
            SerializableSlimView other = obj as SerializableSlimView;
            // The flag is compared first, then all eleven differences must be fuzzy zero; a null
            // obj or another type is never equal.
            return other != null && other.m_paperspace == m_paperspace && (this - other).IsNull();
        }

        public override int GetHashCode()
        {
            return m_centerX.GetHashCode() ^ m_centerY.GetHashCode() ^ m_height.GetHashCode();
        }
    }

    /// <summary>
    /// The change between two views, applied to whatever view is current at playback.
    /// </summary>
    [Serializable]
    public class SerializableViewDelta
    {
        readonly double[] m_values;

        internal SerializableViewDelta(double[] values)
        {
            m_values = values;
        }

        internal double[] Values
        {
            get { return m_values; }
        }

        /// <summary>
        /// True when every value is within Util.FuzzZero's tolerance; an empty array also gives
        /// true.
        /// </summary>
        public bool IsNull()
        {
            foreach (double v in m_values)
                if (!Util.FuzzZero(v))
                    return false;
            return true;
        }

        /// <summary>
        /// Null acts as the empty change, so summing onto null returns the other delta itself;
        /// otherwise values are added pairwise over a's length.
        /// </summary>
        public static SerializableViewDelta operator +(SerializableViewDelta a, SerializableViewDelta b)
        {
            if (a == null)
                return b;
            if (b == null)
                return a;
            double[] sum = new double[a.m_values.Length];
            for (int i = 0; i < sum.Length; i++)
                sum[i] = a.m_values[i] + b.m_values[i];
            return new SerializableViewDelta(sum);
        }
    }
}
