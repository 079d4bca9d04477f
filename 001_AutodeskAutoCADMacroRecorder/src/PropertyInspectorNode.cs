/*
 * Records one Properties palette edit as a serializable macro node and replays it. The constructor
 * copies the name, type, control id and categories out of a COM property identifier and wraps the
 * edited value in IPropertyValueWrapper objects, and BagExchangeData saves and restores those
 * fields. On playback, InvokeAsyncImp picks selection mode flags from the kind of parent node and
 * gathers the implied selection where one is needed. It then rebuilds a property identifier
 * through Host and passes it, with the stored value, to the property setter. The returned status
 * either leads to a skippable error prompt or to replaying the child nodes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mime;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.DatabaseServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [SerializableAttribute()]
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification="All serializable classes need a default empty constructor")]
    class PropertyInspectorNode : CommonNode, IPropertyInspectorNode
    {
        /// <summary>
        /// Wrapped form of the property value, which Value unwraps. Null means there was no value,
        /// or one COMObjectToObject could not convert.
        /// </summary>
        protected IPropertyValueWrapper m_value;
        protected string m_name;
        /// <summary>
        /// Holds the current palette name plus a tab, followed by the identifier's own categories,
        /// as built in the constructor.
        /// </summary>
        protected string m_categories;
        protected ushort m_type;
        protected Guid m_controlGuid;
        /// <summary>
        /// Mode bits that are OR'd into the selection flags on playback.
        /// </summary>
        protected int m_mode;
        /// <summary>
        /// Starts empty and stays empty when the identifier supplies no string. ValueAsString then
        /// falls back to the wrapped value's text.
        /// </summary>
        protected string m_valueAsString = string.Empty;

        public PropertyInspectorNode(object host, object value, int mode)
        {
            var propId = host as IAcPiPropertyIdentifier;
            // A host that is not a property identifier, including null, is rejected before any
            // field is set.
            if (propId == null)
            {
                throw new ArgumentException("Invalid property identifier", "host");
            }
            m_name = propId.Name;
            m_type = propId.Type;

            IAcPpPaletteSet paletteSet = new AcPpPaletteSetClass();
            string paletteName = string.Empty;
            if (paletteSet != null)
            {
                IAcPpPalette palette = paletteSet.GetPalette(paletteSet.CurrentIndex);
                if (palette != null)
                    paletteName = palette.Name + '\t';
            }

            m_categories = paletteName + propId.Categories;
            m_controlGuid = propId.ControlCLSID;
            // Goes through the Value setter, so the raw COM value is converted into a wrapper
            // right away.
            Value = value;
            this.m_mode = mode;
            if (!string.IsNullOrEmpty(propId.ValueAsString))
                m_valueAsString = propId.ValueAsString;
        }

        protected PropertyInspectorNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            // One routine both writes and reads the fields, depending on bSave, with the base
            // class fields handled first. Each string key names the entry its field is stored
            // under, so changing a key changes which stored entry the field maps to.
            base.BagExchangeData(bSave);
            this.BagExchangeDataHelper("m_value", ref m_value, bSave);
            this.BagExchangeDataHelper("m_name", ref m_name, bSave);
            this.BagExchangeDataHelper("m_type", ref m_type, bSave);
            this.BagExchangeDataHelper("m_categories", ref m_categories, bSave);
            this.BagExchangeDataHelper("m_controlGuid", ref m_controlGuid, bSave);
            this.BagExchangeDataHelper("m_valueAsString", ref m_valueAsString, bSave);
            this.BagExchangeDataHelper("m_mode", ref m_mode, bSave);
        }

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus invokeStatus = CheckCanInvoke();
            if (invokeStatus != InvokeStatus.OK)
            {
                return invokeStatus;
            }

            if (Host == null)
            {
                throw new ArgumentException("Empty property object", "host");
            }

            string message = null;
            string msgFormat = null;
            Guid entityClassId = Guid.Empty;
            ObjectIdCollection selectSetIds = new ObjectIdCollection();
            // Optional entity selection is the default; the branches below replace it according to
            // what kind of node holds this property.
            OPMModeFlags selectFlags = OPMModeFlags.OPM_MODE_ENT_SEL_OPTIONAL;
            if (Parent is ICommandNode)
            {
                // Under a command node no selection is gathered, so selectSetIds stays empty.
                selectFlags = OPMModeFlags.OPM_MODE_DYNPROP_COMMAND;
            }
            else if (Parent is IOPMObjectFilterNode)
            {
                IOPMObjectFilterNode filtNode = Parent as IOPMObjectFilterNode;
                DebugUtil.Assert(filtNode != null);
                if (filtNode == null)
                {
                    return InvokeStatus.Cancel;
                }

                entityClassId = filtNode.EntityCLSID;
                selectFlags = OPMModeFlags.OPM_MODE_ENT_SEL_OPTIONAL;
                // A filter parent needs an active implied selection; without one, playback of this
                // node is cancelled.
                if (!Utils.ImpliedSelectionIsActive || !Util.GetSelection(ref selectSetIds))
                {
                    // We didn't find selection set; no use continuing
                    return InvokeStatus.Cancel;
                }

                // The transaction only opens entities for reading to compare class ids. It is
                // committed in the finally block whether the search succeeds, returns early or
                // throws.
                Transaction trans = Util.curDb().TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        bool bFoundEntity = false;
                        foreach (ObjectId id in selectSetIds)
                        {
                            // Erased objects are not opened, while objects on locked layers are.
                            // Anything that is not an Entity is passed over by the null check.
                            Entity ent = trans.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true) as Entity;
                            if (ent != null && ent.ClassID == entityClassId)
                            {
                                bFoundEntity = true;
                                break;
                            }
                        }

                        // When no selected entity has the filter's class id, the user gets a
                        // skippable error that names the entity type.
                        if (!bFoundEntity)
                        {
                            string entityName = filtNode.EntityName;
                            message = LocalResources.OPMERROR_FILTER_OBJECT_NOT_FOUND;
                            msgFormat = string.Format(message, entityName);
                            return WannaContinue(ErrorType.Skippable, msgFormat);
                        }
                    }
                    finally
                    {
                        trans.Commit();
                    }
                }
            }
            else if (Parent is IPropertyPaletteNode && ((IPropertyPaletteNode)Parent).IsZeroSelection)
            {
                // A palette node recorded with nothing selected replays in zero-selection mode,
                // again with an empty id collection.
                selectFlags = OPMModeFlags.OPM_MODE_IS_ZERO_SEL;
            }
            else
            {
                selectFlags = OPMModeFlags.OPM_MODE_ENT_SEL_OPTIONAL;
                // Unlike the filter case, a missing selection here is not an error: returning
                // Continue skips just this property.
                if (!Utils.ImpliedSelectionIsActive || !Util.GetSelection(ref selectSetIds))
                {
                    // We didn't find selection set; skip this property
                    return InvokeStatus.Continue;
                }
            }

            // The stored mode is added to the flags chosen above rather than replacing them.
            selectFlags |= (OPMModeFlags)m_mode;
            // Host builds a new COM identifier each time it is read, so this reference is owned
            // here.
            IAcPiPropertyIdentifier propId = Host as IAcPiPropertyIdentifier;
            var status = Utils.InvokeOpmSetPropertyValue(propId, Value, selectSetIds, entityClassId, selectFlags);
            // ReleaseComObject returns the remaining wrapper reference count. Looping until that
            // count reaches zero drops every reference, so the COM object is freed straight after
            // the call.
            while (System.Runtime.InteropServices.Marshal.ReleaseComObject(propId) > 0) { }
            propId = null;
            switch (status)
            {
                // The property is not valid or not active for this selection. The user is told,
                // using the Name property, and may skip.
                case OPMStatus.OPM_STATUS_PROPERTY_INVALID:
                case OPMStatus.OPM_STATUS_INACTIVE_PROPERTY:
                case OPMStatus.OPM_STATUS_NONCURRENT:
                    message = LocalResources.OPMERROR_INVALID_PROPERTY;
                    msgFormat = string.Format(message, Name);
                    return WannaContinue(ErrorType.Skippable, msgFormat);

                case OPMStatus.OPM_STATUS_SETVALUE_FAILED:
                case OPMStatus.OPM_STATUS_SETVALUE_UNRECOVERABLE:
                    message = LocalResources.OPMERROR_FAILED;
                    msgFormat = string.Format(message, Name);
                    return WannaContinue(ErrorType.Skippable, msgFormat);

                // Only a successful set goes on to replay the child nodes, and their status
                // becomes the result.
                case OPMStatus.OPM_STATUS_OK:
                    invokeStatus = await InvokeChildrenAsync();
                    break;

                // Any other status ends playback with Cancel.
                default:
                    DebugUtil.Assert(false);
                    invokeStatus = InvokeStatus.Cancel;
                    break;
            }

            return invokeStatus;
        }

        protected InvokeStatus WannaContinue(ErrorType errType, string sErrMsg)
        {
            return this.ErrorHandler(errType, sErrMsg, false, true);
        }

        #region IPropertyInspectorNode Members

        /// <summary>
        /// Rebuilds a property identifier from the stored name, type, control id and categories.
        /// The value string is not carried over, and every read creates a new COM object.
        /// </summary>
        public object Host
        {
            get
            {
                IAcPiPropertyIdentifier propId = new AcPiPropertyIdentifierClass();
                propId.Name = m_name;
                propId.Type = m_type;
                propId.ControlCLSID = m_controlGuid;
                propId.Categories = m_categories;
                return propId;
            }
        }

        public object Value
        {
            get
            {
                return m_value != null ? m_value.Value : null;
            }
            set
            {
                m_value = COMObjectToObject(value);
            }
        }

        /// <summary>
        /// Converts a COM value according to its Visual Basic type name, so Int32 arrives as
        /// Integer, Int64 as Long and Int16 as Short. For example, a boxed 5 has the type name
        /// Integer and becomes SimplePropertyWrapper&lt;Int32&gt;.
        /// </summary>
        internal IPropertyValueWrapper COMObjectToObject(object value)
        {
            if (value == null)
                return null;

            string sTypeName = Information.TypeName(value);
            switch (sTypeName)
            {
                case "Boolean":     return new SimplePropertyWrapper<Boolean>(value);
                case "Double":      return new SimplePropertyWrapper<Double>(value);
                case "String":      return new SimplePropertyWrapper<String>(value);
                case "Integer":     return new SimplePropertyWrapper<Int32>(value);
                case "Long":        return new SimplePropertyWrapper<Int64>(value);
                case "Short":       return new SimplePropertyWrapper<Int16>(value);
                case "Byte":        return new SimplePropertyWrapper<Byte>(value);
                case "Char":        return new SimplePropertyWrapper<Char>(value);
                // Color COM objects get their own wrapper instead of a simple one.
                case "IAcadAcCmColor": return new AcadColorType(value);
                case "Nothing":     return null;
                default:
                    // TypeName reports arrays with a trailing pair of parentheses, which is why
                    // they fall through to this default branch.
                    if (value.GetType().IsSubclassOf(typeof(Array)))
                    {
                        Array arr = (Array)value;
                        if (arr != null)
                        {
                            // We could construct a series of typed arrays
                            // here, but we're going to chance the collection
                            // can only hold variants as we don't know the
                            // COM type of the child elements here.
                            List<IPropertyValueWrapper> valueArr = new List<IPropertyValueWrapper>(arr.Length);
                            foreach (object o in arr)
                            {
                                // Each element is converted recursively, so an object[] holding
                                // 1.5 and "a" becomes a collection of a Double wrapper and a
                                // String wrapper. An element that cannot be converted is kept as a
                                // null entry.
                                valueArr.Add(COMObjectToObject(o));
                            }
                            return new CollectionPropertyWrapper(valueArr);
                        }
                    }
                    break;
            }

            // Reached for any unrecognised type, whose value is then dropped as null.
            DebugUtil.Assert(false, "Unable to convert type: " + sTypeName );
            return null;
        }

        public string ValueAsString
        {
            get
            {
                // The recorded display string takes precedence; the wrapped value's ToString is
                // used only when no such string was recorded.
                if (string.IsNullOrEmpty(m_valueAsString))
                {
                    return m_value.ToString();
                }
                else
                {
                    return this.m_valueAsString;
                }
            }
            set
            {
                m_valueAsString = value;
            }
        }

        public string Name
        {
            get
            {
                //This code is dependent on the control stripping off the white space characters at start of the display name
                char naChar = (char)160; //Unicode NON_BREAK_SPACE character

                // if the last character is a non-breaking space, this property holds a sub-entity name;
                // return the ValueAsString property as the name, or blank.
                if (m_name[m_name.Length - 1] == naChar)
                {
                    return ValueAsString;
                }
                return this.m_name;
            }
        }

        public string Categories { get { return m_categories; } }

        public ushort Type { get { return m_type; } }

        #endregion
    }
}
