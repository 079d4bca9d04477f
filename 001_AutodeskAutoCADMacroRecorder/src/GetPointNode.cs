/*
 * Records and replays point input for macros. GetPointNode takes a picked point from a
 * command-line input event and converts it from world to current UCS coordinates, or zeroes it
 * once after a dynamic UCS origin. It can then express that point relative to an earlier recorded
 * point node. GetBasePointNode is a paused point that anchors such relative chains.
 * PointConverter3d parses typed "x,y[,z]" or "@dx,dy[,dz]" text into a Point3d. During interactive
 * replay, the user's pick is stored in world coordinates on the parent MacroNode, and
 * RelativePoint later shifts recorded points by that pick.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.Runtime;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using ea = Autodesk.AutoCAD.Internal.PreviousInput.GetInputEventArgs;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    class GetPointNode : GetInputNode, IGetPointNode
    {
        /// <summary>
        /// Value of CVPORT when the point was recorded. GetRelativeBasePoint compares it with 1 to
        /// tell whether this point and its base point were both recorded in paper space.
        /// </summary>
        protected int m_cvport;
        /// <summary>
        /// Stored flag only; the Relative property reports true only when this flag is set and a
        /// usable base point exists. Base point nodes clear it.
        /// </summary>
        protected bool m_relative = true;


        /// <summary>
        /// Only Point3d event values go through CommonCreation, which treats them as world points.
        /// Other value types skip the CVPORT capture and the UCS conversion.
        /// </summary>
        public GetPointNode(CommandLineMonitor monitor, ea ea)
          : base(monitor, ea)
        {
            if (ea.Value is Point3d)
            {
                CommonCreation((Point3d)ea.Value, true);
            }

        }

        public GetPointNode()
        {
        }

        /// <summary>
        /// When transform is false, pt is stored as given instead of being converted from world to
        /// UCS coordinates.
        /// </summary>
        public GetPointNode(Point3d pt, bool transform)
        {
            CommonCreation(pt, transform);
            ReturnStatus = PromptStatus.OK;
            m_mode = InputModes.eGetPoint;
        }

        /// <summary>
        /// CVPORT is read before the point is stored. A pending dynamic UCS origin replaces the
        /// point with (0,0,0) and clears the flag, so only the next recorded point is affected and
        /// no transform is applied to it.
        /// </summary>
        void CommonCreation(Point3d pt, bool transform)
        {
            m_cvport = Convert.ToInt32(
                Application.GetSystemVariable("CVPORT"));
            m_data = pt;
            if (UcsEventSource.DynamicOriginHappened)
            {
                Point3d origin = new Point3d(0.0, 0.0, 0.0);
                m_data = origin;
                UcsEventSource.DynamicOriginHappened = false;
            }
            else if (transform)
            {
                ConvertFromWorld();
            }
        }

        /// <summary>
        /// Multiplying by the inverse of the UCS matrix maps a world point into UCS coordinates.
        /// For example, a UCS whose origin is at (10,0,0) with no rotation maps world (12,3,5) to
        /// (2,3,5), and DiscardZ may then reduce that to (2,3,0).
        /// </summary>
        public void ConvertFromWorld()
        {
            Point3d pt = (Point3d)m_data;
            // While entity selection is active, the point keeps its world coordinates.
            if (!Util.IsEntSelActive)
            {
                Matrix3d ucs =
                    Application.
                    DocumentManager.MdiActiveDocument.
                    Editor.CurrentUserCoordinateSystem;
                Document doc = Util.curDoc();
                // While the UCS command is running, the editor's UCS is not used; the UCS last
                // recorded by UcsNode is used instead.
                if ((null != doc) && doc.CommandInProgress == "UCS")
                {
                    ucs = UcsNode.lastUcs;
                }

                pt = pt.TransformBy(ucs.Inverse());
            }
            if (DiscardZ())
            {
                pt = new Point3d(pt.X, pt.Y, 0.0);
            }
            m_data = pt;
        }

        /// <summary>
        /// Z is dropped when bit 16384 of the monitor's current input control flags is clear and no
        /// selection is active.
        /// </summary>
        protected virtual bool DiscardZ()
        {
            return (((int)Monitor.CurrentInputControlFlags & 16384) == 0)
                && !Util.IsSelectionActive;
        }

        protected GetPointNode(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        /// <summary>
        /// The same helper both saves and loads, so these key names must stay unchanged for stored
        /// macros to load.
        /// </summary>
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper("m_relative", ref m_relative, bSave);
            BagExchangeDataHelper("m_cvport", ref m_cvport, bSave);
        }

        /// <summary>
        /// The monitor belongs to the active document; this returns null when there is no current
        /// document.
        /// </summary>
        protected CommandLineMonitor Monitor
        {
            get
            {
                Document doc = Util.curDoc();
                if (null == doc)
                {
                    return null;
                }

                return CommandLineMonitorServices.Instance().
                    GetCommandLineMonitor(doc);
            }
        }

        /// <summary>
        /// Asks GetRelativeBasePoint with bInvoking false, so a node whose own m_relative is off
        /// can still report that it could be relative.
        /// </summary>
        public virtual bool CanBeRelative
        {
            get
            {
                return (null != m_data) &&
                    (m_data is Point3d) &&
                    (null != GetRelativeBasePoint(false));
            }
        }

        /// <summary>
        /// Walks backward over recorded IGetPointNode nodes. It returns true at the first
        /// GetBasePointNode it meets. It stops with false at the first GetPointNode holding a
        /// Point3d, or when no earlier node exists. Point nodes of other classes, or ones holding
        /// non-point data, are stepped over.
        /// </summary>
        internal bool PreviousPointNodeIsBasePointNode(out IGetBasePointNode basePointNode)
        {
            basePointNode = null;
            IGetPointNode ptNode = this;
            do
            {
                ptNode = Util.FindPreviousRecordedNode<IGetPointNode>(ptNode);
                if (ptNode == null)
                    return false;
                if (ptNode is GetBasePointNode)
                {
                    basePointNode = ptNode as IGetBasePointNode;
                    return true;
                }
            } while (!(ptNode is GetPointNode) || !(ptNode.Data is Point3d));

            return false;
        }

        /// <summary>
        /// With bInvoking true, a node that is not marked relative has no base. Otherwise the
        /// nearest base point node wins. Failing that, the nearest earlier GetPointNode holding a
        /// Point3d is used, unless a UCS or layout event lies in between.
        /// </summary>
        internal IGetPointNode GetRelativeBasePoint(bool bInvoking)
        {
            if (bInvoking && !m_relative)
                return null;

            IGetBasePointNode basePointNode;
            if (PreviousPointNodeIsBasePointNode(out basePointNode))
            {
                DebugUtil.Assert(basePointNode != null);
                return basePointNode;
            }

            // get the last node that wasn't GetPoints(@, @) 
            INode node = this;
            GetPointNode ptNode;
            while (true)
            {
                node = Util.FindPreviousRecordedNode<INode>(node);
                if (node == null)
                    return null;
                // if there is UCS node in between. 
                // For relative points, UCS change will always mean a new base point.
                // This is not the same as AutoCAD does, which will use the previously 
                // transformed point as the base.
                if (node is UcsNode || node is LayoutEventNode)
                    return null;

                if (node is GetPointNode)
                {
                    ptNode = node as GetPointNode;
                    if (ptNode.Data is Point3d)
                        break;
                }
            }

            // An absolute earlier point can always serve as the base, whatever viewport it was
            // recorded in.
            if (!ptNode.m_relative)
                return ptNode;

            // if cvport are not the same as this's, 2d polar can not be transformed correctly.
            bool bStartOnPaperSpace = (m_cvport == 1);
            bool bNextOnPaperSpace = (ptNode.m_cvport == 1);
            // For example, if this point was recorded with CVPORT 1 and the earlier relative point
            // with CVPORT 2, no base is returned.
            if (bStartOnPaperSpace != bNextOnPaperSpace)
            {
                return null;
            }

            // if ptNode is also relative, its base node is base point.
            return ptNode;
        }


        /// <summary>
        /// Returns the recorded point unchanged unless this node's relative chain reaches the
        /// macro's last paused point node. In that case the point is the user's paused pick,
        /// converted into the current UCS, plus the recorded offset. For example, if the pause was
        /// recorded at (0,0,0), this point at (5,2,0), and the user picked (10,10,0) in the current
        /// UCS, the result is (15,12,0).
        /// </summary>
        internal Point3d RelativePoint
        {
            get
            {
                if (null == m_data)
                {
                    throw new NullReferenceException("GetPointNode.Data is null");
                }

                Point3d ret = (Point3d)m_data;
                MacroNode macroNode = Util.FindParentNode<MacroNode>(this);
                if (null == macroNode ||
                    null == macroNode.LastPausedPointNode ||
                    !CanBeRelativeTo(macroNode.LastPausedPointNode))
                {
                    return ret;
                }
                Point3d RelativeBaseData = (Point3d)macroNode.LastPausedPointNode.Data;
                Vector3d delta = (ret - RelativeBaseData);
                Matrix3d ucs =
                    Application.DocumentManager.MdiActiveDocument.
                    Editor.CurrentUserCoordinateSystem;
                return macroNode.LastPausedPoint.TransformBy(ucs.Inverse()) + delta;
            }
        }

        /// <summary>
        /// The setter throws when asked to enable relativity that CanBeRelative rules out. It fires
        /// a modification event only when the stored flag actually changes.
        /// </summary>
        public bool Relative
        {
            get { return m_relative && CanBeRelative; }
            set
            {
                if (value && !CanBeRelative)
                {
                    throw new System.InvalidOperationException(
                        "Cannot be relative");
                }
                if (m_relative == value)
                {
                    return;
                }
                m_relative = value;

                FireNodeModified();
            }
        }

        /// <summary>
        /// Follows base links from this node through GetPointNode bases for as long as each link is
        /// marked relative. It returns true only if the chain reaches pntNode by reference. It
        /// returns false when the chain ends at an absolute node, at a node that cannot be
        /// relative, or at a base that is not a GetPointNode.
        /// </summary>
        protected bool CanBeRelativeTo(IGetPointNode pntNode)
        {
            GetPointNode node = this;
            do
            {
                if (!node.CanBeRelative)
                {
                    return false;
                }

                node = node.GetRelativeBasePoint(false) as GetPointNode;
                if (node == null)
                {
                    return false;
                }

                if (System.Object.ReferenceEquals(node, pntNode))
                {
                    return true;
                }

                DebugUtil.Assert(node.Data is Point3d);

            } while (node.m_relative);

            return false;
        }

        /// <summary>
        /// Points with no parent, or that belong to a distance input, are hidden.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return (Parent != null) && !(Parent is IGetDistanceNode);
            }
        }

        /// <summary>
        /// For display, a relative point is shown as its offset from the base point. For example,
        /// base (1,1,0) and this point (4,5,0) give the offset (3,4,0). For replay it formats
        /// RelativePoint with this node's own input mode.
        /// </summary>
        public override string GetValueAsString(bool bForDisplay)
        {
            if (!Relative)
            {
                return base.GetValueAsString(bForDisplay);
            }

            // we can be relative only when Data is Point3d.
            if (!(Data is Point3d))
            {
                throw new System.InvalidOperationException();
            }

            if (bForDisplay)
            {
                IGetPointNode previousPtNode = GetRelativeBasePoint(false);
                if (!DebugUtil.Verify(previousPtNode != null))
                {
                    throw new System.InvalidOperationException();
                }

                Point3d basePt = (Point3d)previousPtNode.Data;
                Point3d currentPt = (Point3d)Data;
                Vector3d distance = currentPt - basePt;
                return GetValueAsString(distance,
                    InputModes.eGetPoint, bForDisplay);
            }
            else
            {
                return GetValueAsString(RelativePoint, m_mode, bForDisplay);
            }

        }

        /// <summary>
        /// The prompt handlers are attached only when the data is a point. The finally block
        /// detaches them even if the base invocation throws, so they do not fire for later prompts.
        /// </summary>
        protected async override Task<InvokeStatus> InvokeInteractiveAsync()
        {
            Document doc = Util.curDoc();
            Editor ed = DebugUtil.Verify(doc != null) ? doc.Editor : null;
            if (!DebugUtil.Verify(ed != null))
            {
                return InvokeStatus.Cancel;
            }

            if (!(m_data is Point3d))
            {
                return await base.InvokeInteractiveAsync();
            }

            try
            {
                ed.PromptedForPoint += ed_PromptedForPoint;
                ed.PromptedForCorner += ed_PromptedForCorner;

                return await base.InvokeInteractiveAsync();
            }
            finally
            {
                ed.PromptedForPoint -= ed_PromptedForPoint;
                ed.PromptedForCorner -= ed_PromptedForCorner;
            }
        }

        /// <summary>
        /// A corner pick is treated exactly like a point pick.
        /// </summary>
        void ed_PromptedForCorner(object sender, PromptPointResultEventArgs e)
        {
            ed_PromptedForPoint(sender, e);
        }

        /// <summary>
        /// Cancelled or failed prompts and nodes outside a macro leave the macro's paused point
        /// unchanged.
        /// </summary>
        void ed_PromptedForPoint(object sender, PromptPointResultEventArgs e)
        {
            if (e.Result.Status != PromptStatus.OK)
            {
                return;
            }

            MacroNode parentMacroNode = Util.FindParentNode<MacroNode>(this);
            if (parentMacroNode == null)
            {
                return;
            }

            Matrix3d ucs = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            // The prompt result is in UCS coordinates; multiplying by the UCS matrix stores it in
            // world coordinates so that RelativePoint can convert it back under whatever UCS is
            // current later.
            parentMacroNode.LastPausedPoint = e.Result.Value.TransformBy(ucs);
            parentMacroNode.LastPausedPointNode = this;
        }

        /// <summary>
        /// Requires the exact Point3d type, not just any non-null data.
        /// </summary>
        public override bool IsEditable
        {
            get { return (m_data != null) && (m_data.GetType() == typeof(Point3d)); }
        }
        /// <summary>
        /// A value of the same type as the current data, or any value when there is no data yet, is
        /// stored directly without moving other nodes. Any other value is converted to text and
        /// parsed as a point. The finally block raises the modified event even when parsing or
        /// validation throws.
        /// </summary>
        public override void SetValue(object newValue)
        {
            try
            {
                if (null == newValue)
                {
                    throw new System.ArgumentNullException("newValue");
                }
                if ((null == m_data) || (newValue.GetType() == m_data.GetType()))
                {
                    m_data = newValue;
                }
                else
                {
                    // convert new value into Point3d
                    string strValue = newValue.ToString().Trim();
                    PointConverter3d pc = new PointConverter3d();
                    Point3d ptValue = (Point3d)pc.ConvertFromString(strValue);

                    // if it starts with "@", we need to set relative to true.
                    if (strValue.StartsWith("@"))
                    {
                        if (!CanBeRelative)
                        {
                            throw new System.InvalidOperationException(
                                "Point cannot be relative");
                        }
                        Relative = true;
                        IGetPointNode basePtNode = GetRelativeBasePoint(false);
                        Point3d basePt = (Point3d)basePtNode.Data;
                        ptValue = new Point3d(basePt.X + ptValue.X,
                            basePt.Y + ptValue.Y, basePt.Z + ptValue.Z);
                    }
                    else
                    {
                        Relative = false;
                    }

                    // The shift from the old point to the new one is taken before m_data is
                    // overwritten, because it is applied to the following points.
                    Vector3d translate = ptValue - (Point3d)m_data;
                    m_data = ptValue;

                    // commands like RECTANGLE uses relative coodinates for the rest.
                    // when we move the first point, the rest need to move as well.
                    IGetPointNode nextPointNode = this;
                    // Each later editable point node is moved by the same shift until the next
                    // base point node is reached. Those nodes receive a Point3d, so their SetValue
                    // takes the direct-assignment branch and does not start a second cascade. For
                    // example, moving this point by (1,0,0) also moves the next two points of a
                    // rectangle by (1,0,0).
                    while (nextPointNode != null)
                    {
                        nextPointNode = Util.FindNextRecordedNode<IGetPointNode>(nextPointNode);
                        if (nextPointNode != null)
                        {
                            if (nextPointNode is IGetBasePointNode)
                                break;
                            if (nextPointNode.IsEditable)
                            {
                                nextPointNode.SetValue((Point3d)nextPointNode.Data + translate);
                            }
                        }
                    }
                }
            }
            finally
            {
                NodeModifiedEventArgs nodeModifiedEventArgs = new NodeModifiedEventArgs(this, NodeModifiedEventArgs.EventId.Modified);
                FireNodeModified(nodeModifiedEventArgs);
            }
        }
    }

    [Serializable]
    class GetBasePointNode : GetPointNode, IGetBasePointNode
    {
        /// <summary>
        /// Command name run with the "_." prefix while the base point is paused; the same name is
        /// passed to the pause wait.
        /// </summary>
        internal static string SylaLiaBasePoint = @"ACMRBASEPOINT";

        /// <summary>
        /// Base points are always recorded as paused, absolute points with an OK status.
        /// </summary>
        public GetBasePointNode(CommandLineMonitor monitor, ea ea)
          : base(monitor, ea)
        {
            m_prompt = LocalResources.SPECIFY_BASE_POINT;
            m_resturnStatus = PromptStatus.OK;
            m_mode = InputModes.eGetPoint;
            m_paused = true;
            m_relative = false;
        }

        public GetBasePointNode(Point3d pt)
        {
            m_data = pt;
            m_prompt = LocalResources.SPECIFY_BASE_POINT;
            m_resturnStatus = PromptStatus.OK;
            m_mode = InputModes.eGetPoint;
            m_paused = true;
            m_relative = false;
        }

        protected GetBasePointNode(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
        }

        /// <summary>
        /// When paused, this runs the base point command, waits for it to end, and then reads
        /// LASTPOINT. That value is in UCS coordinates, so it is converted to world and stored on
        /// the macro as the anchor that later relative points shift by. When not paused, the
        /// recorded prompt and value are echoed instead.
        /// </summary>
        protected async override Task<InvokeStatus> InvokeAsyncImp()
        {
            if (Paused)
            {
                object[] snapValue = new object[] { @"_." + SylaLiaBasePoint };
                await CmdUtil.RunCommandAsync(snapValue);

                // Anything other than an OK status from the pause cancels the replay.
                if (PromptStatus.OK !=
                    await CmdUtil.PauseWhileCommandIsInProgressAsync(this, SylaLiaBasePoint))
                {
                    return InvokeStatus.Cancel;
                }

                MacroNode macroNode = Util.GetMacroNode(this) as MacroNode;
                if (!DebugUtil.Verify(macroNode != null))
                {
                    return InvokeStatus.Cancel;
                }
                Point3d lastpoint = (Point3d)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("LASTPOINT");
                Matrix3d ucs = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
                macroNode.LastPausedPoint = lastpoint.TransformBy(ucs);
                macroNode.LastPausedPointNode = this;

                return InvokeStatus.OK;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (!DebugUtil.Verify(doc != null))
            {
                return InvokeStatus.Cancel;
            }
            Editor ed = doc.Editor;
            ed.WriteMessage(Prompt + GetValueAsString(false) + "\n");

            await CmdUtil.RunCommandAsync(null);

            return InvokeStatus.OK;
        }

        /// <summary>
        /// A base point is never relative, which also makes it the end of any relative chain.
        /// </summary>
        public override bool CanBeRelative
        {
            get
            {
                return false;
            }
        }

        public Point3d BasePoint
        {
            get
            {
                return (Point3d)m_data;
            }
        }
    }

    /// <summary>
    /// Converts between text and Point3d for point editing; conversion to text uses Point3d's own
    /// string form.
    /// </summary>
    class PointConverter3d : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value.GetType() == typeof(string))
            {
                string str = ((string)value);
                if (str.StartsWith("@"))
                {
                    str = str.TrimStart('@');
                }
                string[] sp = str.Split(',');
                if ((sp.Length < 2) || (sp.Length > 3))
                {
                    throw new InvalidCastException();
                }
                double[] parts = new double[] { 0.0, 0.0, 0.0 };
                for (int i = 0; i < sp.Length; i++)
                {
                    if (!string.IsNullOrEmpty(sp[i]))
                    {
                        parts[i] = Converter.StringToDistance(sp[i].Trim());
                    }
                }
                return new Point3d(parts);
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return ((Point3d)value).ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
