/*
 * A serializable macro node that holds the entity type CLSID and the name chosen in the property
 * palette's object filter. BagExchangeData saves and restores both fields along with the base
 * data. On replay, the node runs its children only after the base check passes and an implied
 * selection is active.
 */
using Autodesk.AutoCAD.Internal;
using System;
using System.Threading.Tasks;
using System.Runtime.Serialization;
namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    internal class OPMObjectFilterNode : CommonNode, IOPMObjectFilterNode
    {
        protected Guid m_entityGuid;
	    protected String m_entityName;

	    public OPMObjectFilterNode(Guid entityGuid, String entityName) 
        {
		    m_entityGuid = entityGuid;
		    m_entityName = entityName;
        }
    
        protected OPMObjectFilterNode(SerializationInfo info, StreamingContext context) : base(info, context) 
        {
        }

        #region serialization / de-serialization
	    protected override void BagExchangeData(bool bSave) 
        {
		    base.BagExchangeData(bSave);
		    // Keys match the field names, so renaming a field needs the key kept to read saved
		    // macros.
		    this.BagExchangeDataHelper("m_entityGuid", ref m_entityGuid, bSave);
		    this.BagExchangeDataHelper("m_entityName", ref m_entityName, bSave);
        }
	    #endregion

	    protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
		    // The base check's status is returned as is before the selection is looked at.
		    InvokeStatus invokestatus = this.CheckCanInvoke();
		    if (invokestatus != InvokeStatus.OK)
			    return invokestatus;
		    // Replay cancels rather than running the children when no implied selection is active.
		    if (!Utils.ImpliedSelectionIsActive)
			    return InvokeStatus.Cancel;
		    return await base.InvokeChildrenAsync();
        }

        #region IOPMObjectFilterNode
	    public Guid EntityCLSID { get { return m_entityGuid; }}
	    public string EntityName { get { return m_entityName; }}
	    #endregion
    }
}
