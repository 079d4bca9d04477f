using System.Runtime.Serialization;
using System.Threading.Tasks;

using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Replays a distance prompt, either by typing the value or by replaying child point nodes that
    /// recorded the distance as picked points.
    /// </summary>
    [System.Serializable]
    class GetDistanceNode : GetInputNode, IGetDistanceNode
    {
        //////////////////////////////////////////////////////////////////////////
        // Member variable(s)
        //////////////////////////////////////////////////////////////////////////
        //
        bool m_bPlaybackChildren = true;

        //////////////////////////////////////////////////////////////////////////
        // Constructor(s)
        //////////////////////////////////////////////////////////////////////////
        //
        public GetDistanceNode(CommandLineMonitor monitor, GetInputEventArgs e) : 
            base(monitor, e)
        {
        }
        /// <summary>
        /// Deserialization constructor; m_bPlaybackChildren is restored in BagExchangeData.
        /// </summary>
        protected GetDistanceNode(SerializationInfo info, StreamingContext context) //Deserialization Ctor
            : base(info, context)
        { }

        //////////////////////////////////////////////////////////////////////////
        // Methods
        //////////////////////////////////////////////////////////////////////////
        //
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            // Persisted so a macro reloaded from disk keeps the choice between replaying the child
            // points and typing the value.
            BagExchangeDataHelper("m_bPlaybackChildren", ref m_bPlaybackChildren, bSave);
        }

        async protected override Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus status = CheckCanInvoke();
            if (status != InvokeStatus.OK)
                return status;

            status = InvokeStatus.OK;

            // Enter, Escape and paused nodes never replay children.
            if (IsEnter || IsCancel || Paused)
            {
                return await base.InvokeAsyncImp();
            }
            else if (Children.Count == 0 || !m_bPlaybackChildren)
            {
                return await base.InvokeAsyncImp();
            }
            else if (Children.Count > 0)
            {
                return await InvokeChildrenAsync();
            }

            return status;
        }

        //Store raw data, regardless of who allocated it (subclasses want base functionality + more)
        public override object Data
        {
            // Raises the modified event so editors and macro saving see the new value.
            set
            {
                base.Data = value;

                NodeModifiedEventArgs ea = new NodeModifiedEventArgs(this, NodeModifiedEventArgs.EventId.Modified);
                FireNodeModified(ea);
            }
        }

        public override void SetValue(object newValue)
        {
            try
            {
                if (newValue == null)
                    throw new System.ArgumentNullException("newValue");

                ////////////////////

                object oldValue = m_data;
                // oldValue is captured first because the relative point is scaled by the ratio of
                // new to old distance.
                base.SetValue(newValue);

                if (Children.Count > 0)
                {
                    //Set the data of the child node: relative point
                    if (m_data == null) //Typically ENTER/ESC was pressed
                    {
                        // Null data after SetValue means Enter or Escape, so the children are no
                        // longer replayed.
                        DebugUtil.Assert(this.ReturnStatus == Autodesk.AutoCAD.EditorInput.PromptStatus.None
                            || this.ReturnStatus == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel);

                        m_bPlaybackChildren = false;
                    }
                    else
                    {
                        double oldDist = (oldValue == null) ? 0.0 : (double)oldValue;
                        double newDist = (double)m_data;

                        // Up to two children are expected; the last one holds the recorded point.
                        DebugUtil.Assert(Children.Count <= 2, "Expected up to two child nodes under GetDistanceNode");

                        //Handles case with optional X,Y,Z input pts before it
                        GetPointNode child = Children[Children.Count - 1] as GetPointNode;

                        //Ensure proper relative data type exists
                        if (child != null)
                        {
                            //Rebuild the relative dist as point
                            if (child.Relative)
                            {
                                //Get parent point
                                IGetPointNode parentNode = child.GetRelativeBasePoint(false);
                                Point3d pt1 = (Point3d)parentNode.Data;    //Inner, lower
                                Point3d pt3 = (Point3d)child.Data;         //Outer, more recent

                                //Scale parent
                                Vector3d vec1_3 = pt3 - pt1;

                                // Keyboard or pick input did not use the base point, so scaling
                                // the child point would give a wrong result.
                                if (InputMode == Autodesk.AutoCAD.Internal.PreviousInput.InputModes.Key
                                    || InputMode == Autodesk.AutoCAD.Internal.PreviousInput.InputModes.Pick)
                                {
                                    //We *can* have a previous base pt, but the AutoCAD didn't use it. This
                                    //  predominantly occurs when we resume paused nodes.
                                    m_bPlaybackChildren = false;
                                }
                                else if (Util.FuzzZero(newDist))
                                {
                                    //Dist of 0.0 cannot be entered from the command line (error of 'invalid point')
                                    //This case should only result from the user not specifying any distance, instead
                                    //  pressing Esc to clear the command line. We don't want to erroneously extdedn
                                    //  our line having, for example, returned from subcommand.
                                    m_bPlaybackChildren = false;
                                }
                                else
                                {
                                    // With no usable old distance, the recorded point distance is
                                    // used, so the ratio becomes new length over actual length.
                                    if (Util.FuzzZero(oldDist))
                                    {
                                        //Typically, the previous data wasn't rebuilt, preventing us from a possible
                                        //  divison-by-zero error.
                                        oldDist = vec1_3.Length;
                                    }

                                    // Moves the child point along the same direction from pt1.
                                    // Example: pt1 (0,0,0), pt3 (3,4,0), old 5, new 10 gives
                                    // (6,8,0).
                                    child.SetValue(pt1 + vec1_3.TransformBy(Matrix3d.Scaling(
                                        newDist / oldDist, pt1)));
                                    m_bPlaybackChildren = true;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                //Notify those intrested (property inspector, macro save, etc)
                NodeModifiedEventArgs ea = new NodeModifiedEventArgs(this, NodeModifiedEventArgs.EventId.Modified);
                FireNodeModified(ea);
            }
        }
    }
}
