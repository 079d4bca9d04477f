/*
 * Builds the tree of macro nodes. Each BaseNode holds a property bag and a ChildList of child
 * nodes, and that list keeps each child's parent link in step with membership. Saving goes through
 * MacroManager.Formatter and ISerializable, and writes only the bag and the child list. Subclasses
 * move their own fields into and out of the bag through BagExchangeData, and parent links, which
 * are not stored, are rebuilt from the child list on load. Change notices raised on a node are
 * passed up through every ancestor, and invocation runs the IInvokable children in list order,
 * stopping at the first status that is not OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using System.Runtime;
using System.Runtime.Serialization; 

namespace Autodesk.AutoCAD.MacroRecorder
{
    #region Public

    /// <summary>
    /// Only the values added in GetObjectData travel through serialization, so event handlers, the
    /// parent link and ExtensionData are not carried into a loaded or cloned node.
    /// </summary>
    [Serializable()]
    public class BaseNode : INode, ISerializable, IExtensibleDataObject
    {
        #region Members

        /// <summary>
        /// Not stored; after loading, ChildList.Owner sets it again for each child, and a loaded or
        /// cloned root node starts with no parent.
        /// </summary>
        [NonSerialized()]
        BaseNode m_parent;

        ChildList m_children;
        PropertyBag m_propertyBag;

        ExtensionDataObject extensionDataObject_value = null; 

        #endregion

        #region Event Handlers

        public BaseNode()
        {
            m_children = new ChildList(this);
            m_propertyBag = new PropertyBag();
        }

        /// <summary>
        /// Takes over the contents of another BaseNode. Its properties are copied into a new bag
        /// and read into fields by BagExchangeData, and its children are moved, not copied, so the
        /// source ends with an empty child list.
        /// </summary>
        public BaseNode(ref INode node)
        {
            BaseNode srcNode = node as BaseNode;
            
            m_propertyBag = new PropertyBag();
            foreach (String key in srcNode.Properties.Keys)
                m_propertyBag[key] = srcNode.Properties[key];
            BagExchangeData(false);

            m_children = new ChildList(this);
            // Children are taken from the end of the source and inserted at the front so order is
            // kept: with source children A, B, C the new list grows C, then B C, then A B C. Each
            // child is removed from the source first, because Insert throws for a node that still
            // has a parent.
            while (srcNode.Children.Count > 0)
            {
                INode child = srcNode.Children[srcNode.Children.Count - 1];
                srcNode.Children.Remove(child);
                m_children.Insert(0, child);
            }
            m_children.Owner = this;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The bag is read before the child list, and BagExchangeData(false) runs here in the base
        /// constructor, so a subclass override fills its fields before the subclass constructor
        /// body runs.
        /// </summary>
        protected BaseNode(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new System.ArgumentNullException("info");

            m_propertyBag = (PropertyBag)info.GetValue(
               "PropertyBag", typeof(PropertyBag));
            BagExchangeData(false);

            m_children = (ChildList)info.GetValue(
                "ChildList", typeof(ChildList));
            // The list's owner is not serialized, so it and every child's parent link are set
            // here.
            m_children.Owner = this;
        }

        protected virtual void BagExchangeData(bool bSave)
        {
        }

        /// <summary>
        /// On save the value is added to the bag under the given name; on load it is read back only
        /// when that name is present, so a missing key leaves the field at its current value.
        /// </summary>
        protected void BagExchangeDataHelper<T>(String membername, ref T value, bool bSave)
        {
            String strName = membername;
            if (bSave)
                m_propertyBag.Add(strName, value);
            else
            {
                if (m_propertyBag.ContainsKey(strName))
                    value = (T)m_propertyBag.GetValue(strName);
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new System.ArgumentNullException("info");

            // Fields are pushed into the bag before the bag is written, so subclass values changed
            // since the last exchange are included.
            BagExchangeData(true);
            info.AddValue("PropertyBag", m_propertyBag);
            info.AddValue("ChildList", m_children);
        }

        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataObject_value; }

            set { this.extensionDataObject_value = value; }
        }

        [OnDeserializing()]
        internal void OnDeserializingMethod(StreamingContext context)
        {
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Returns null when the stream is null or when the deserialized object is not an INode.
        /// </summary>
        public static INode Load(Stream stream)
        {
            if (!Internal.DebugUtil.Verify(stream != null)) return null;
            Object node = MacroManager.Formatter.Deserialize(stream);
            return Internal.DebugUtil.Verify(node is INode) ? node as INode : null;
        }

        #endregion

        #region Methods

        public void Save(Stream stream)
        {
            if (!Internal.DebugUtil.Verify(stream != null)) return;
            MacroManager.Formatter.Serialize(stream, this);
        }

        /// <summary>
        /// Deep copy by a round trip through an in-memory stream: the whole subtree is saved,
        /// rewound to the start and loaded again, so the copy has its own children and no parent.
        /// </summary>
        public INode Clone()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Save(stream);
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);

                INode node = Load(stream);
                return node;
             }
        }


        #endregion

        #region INode Members

        public event NodeModifiedEventHandler NodeModified;

        /// <summary>
        /// The same event args go first to this node's handlers and then to each ancestor in turn,
        /// so a handler on the root sees changes from anywhere in the tree.
        /// </summary>
        protected virtual void FireNodeModified(NodeModifiedEventArgs ea)
        {
            if (NodeModified != null)
                NodeModified(this, ea);

            if (m_parent != null)
                m_parent.FireNodeModified(ea);
        }

        protected virtual void FireNodeModified(NodeModifiedEventArgs.EventId id)
        {
            NodeModifiedEventArgs ea = new NodeModifiedEventArgs(this, id);
            FireNodeModified(ea);
        }

        protected virtual void FireNodeModified()
        {
            FireNodeModified(NodeModifiedEventArgs.EventId.Modified);
        }

        public INode Parent
        {
            get
            {
                return m_parent;
            }
            // ChildList sets this after it has already changed its contents, and the setter checks
            // that the link agrees with that list. Setting the current parent again does nothing
            // unless that parent no longer lists this node; in that case the link is cleared and
            // an exception thrown. A node with a parent can only be set to null, and only after
            // the parent has dropped it. A node without a parent can only take one that already
            // lists it.
            protected set
            {
                if (value == m_parent)
                {
                    if ((m_parent != null) && !m_parent.Children.Contains(this))
                    {
                        SetParentImp(null);
                        throw new System.Exception("Specified Parent object is invalid. It does not contain this node");
                    }
                    return;
                }

                if (m_parent != null)
                {
                    Internal.DebugUtil.Assert(value == null);
                    if (value != null)
                        throw new System.Exception("Already owned by another node. Must be removed from other collection first");
                    else
                        if (m_parent.Children.Contains(this))
                        throw new System.Exception("Existing parent still contains a reference to this node");
                }
                else if (value != null)
                {
                    Internal.DebugUtil.Assert(m_parent == null);
                    if (!value.Children.Contains(this))
                        throw new System.Exception("Specified Parent object is invalid. It does not contain this node");
                }

                // The Modified notice is raised after the link is updated, so it reaches the new
                // parent; when the link is being cleared, the old parent does not receive it.
                SetParentImp(value);
                FireNodeModified(NodeModifiedEventArgs.EventId.Modified);
            }
        }

        protected virtual void SetParentImp(INode parent)
        {
            m_parent = (BaseNode)parent;
        }

        public IList<INode> Children
        {
            get
            {
                return m_children;
            }
        }

        public PropertyBag Properties
        {
            get
            {
                return m_propertyBag;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return true;
            }
        }

        public virtual string NodeId
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        protected virtual bool CanInvokeImp
        {
            get
            {
                // force a failure if no active document
                return (Util.curDoc() != null); 
            }
        }

        protected virtual async Task<InvokeStatus> InvokeAsyncImp()
        { 
            return await InvokeChildrenAsync();
        }

        protected virtual void FireNodeInvoked()
        {
            NodeModifiedEventArgs ea = new NodeModifiedEventArgs(
                this,
                NodeModifiedEventArgs.EventId.Invoked);

            FireNodeModified(ea);
        }

        protected virtual void FireNodeBeforeInvoked()
        {
            NodeModifiedEventArgs ea = new NodeModifiedEventArgs(
                this,
                NodeModifiedEventArgs.EventId.BeforeInvoked);

            FireNodeModified(ea);
        }

        /// <summary>
        /// Runs the IInvokable children one after another, awaiting each, and skips the other
        /// children. The first status other than OK stops the loop and is returned; with no
        /// invokable children the result is OK.
        /// </summary>
        protected virtual async Task<InvokeStatus> InvokeChildrenAsync()
        {
            var result = InvokeStatus.OK;

            foreach (INode node in Children)
            {
                IInvokable invokeable = node as IInvokable;

                if (invokeable != null)
                {
                    result = await invokeable.InvokeAsync();
                    if (result != InvokeStatus.OK)
                        break;
                }
            }

            return result;
        }

        protected virtual void PreInvokeImp()   // this is also applied to its children 
        {
            PreInvokeChildren();
        }
        /// <summary>
        /// For CommonNode children, PreInvoke calls their PreInvokeImp, so the walk continues down
        /// the subtree.
        /// </summary>
        protected virtual void PreInvokeChildren()  // this is also applied to its children 
        {
            foreach (INode node in Children)
            {
                IInvokable invokeable = node as IInvokable;

                if (invokeable != null)
                {
                    invokeable.PreInvoke();
                }
            }
        }

        /// <summary>
        /// Finds the macro node above this node and throws if there is none. It then wraps the
        /// error level, text and macro name in an ErrorManager and passes it to RecorderServices,
        /// returning that call's status unchanged.
        /// </summary>
        public virtual InvokeStatus ErrorHandler(ErrorType errLevel, String errDesc, bool bShowCmdLineHistory, bool bfromOPM)
        {
            String macroName = "CURRENT_MACRO";
            MacroNode pRoot = Util.GetMacroNode(this) as MacroNode;

            if (!Internal.DebugUtil.Verify(pRoot != null))
                throw new ArgumentNullException("node", "MacroNode cannot be null");
            macroName = pRoot.Name;

            IErrorHandler error = new ErrorManager(errLevel, macroName);

            if (!Internal.DebugUtil.Verify(error != null))
                throw new System.InvalidOperationException("No Error Handler");

            error.ShowCmdLineHistory = bShowCmdLineHistory;
            error.Description = errDesc;
            return RecorderServices.Instance().HandleError(error, bfromOPM);
        }
        #endregion

        #region ChildList

        /// <summary>
        /// The list behind Children. Its Insert and RemoveAt overrides are where parent links
        /// change, and ListImp routes Add, Remove, Clear and the indexer setter through them, so
        /// each of those changes passes these checks and raises events.
        /// </summary>
        [Serializable]
        internal class ChildList : ListImp<INode>
        {
            #region Data, Ctor, Dtor

            [NonSerialized()]
            BaseNode m_ownerNode;

            public ChildList(BaseNode owner)
            {
                Internal.DebugUtil.Assert(owner != null);
                m_ownerNode = owner;
            }



            internal BaseNode Owner
            {
                get
                {
                    return m_ownerNode;
                }
                // Points every BaseNode child at the new owner directly, without the Parent
                // setter's checks or events; it is used after deserialization and copying, when
                // the list already holds the children.
                set
                {
                    m_ownerNode = value;

                    // we need to update all our children parents
                    foreach (INode node in this)
                    {
                        if (node is BaseNode)
                            ((BaseNode)node).m_parent = value;
                    }
                }
            }
            #endregion

            #region Implementation

            protected ChildList(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
                // we really don't need anything here but need to pass arguments
                // to base
            }

            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                base.GetObjectData(info, context);
            }

            public override void Insert(int index, INode node)
            {
                // A node that is not a BaseNode fails this cast and throws.
                BaseNode basenode = (BaseNode)node;

                // we can actually relax this requirement and override
                // and Insert calls to the base class but will just make
                // life easier at this point
                if (basenode.Parent != null)
                    throw new System.Exception("Item already has a parent and must be removed from existing collection before insertion into another");

                if (basenode == m_ownerNode)
                    throw new System.Exception("Cannot insert into self");

                // we cannot be our own parent or parent of our parent
                // to the lowest level we must be in total isolation
                // too really over do it we could also override the property interface
                // to extract itself from any previous members or lists
                // etc...

                if (Util.IsParent(basenode, m_ownerNode, true))
                    throw new System.Exception("Specified item cannot be inserted as a child. It is a parent of this node.");


                // Ensure the recursive structure built by child and parenting
                // cannot contain loops
                Internal.DebugUtil.Assert(Util.FindChildIndex(m_ownerNode, basenode, true) == -1);
                Internal.DebugUtil.Assert(Util.FindChildIndex(basenode, m_ownerNode, true) == -1);


                // The node is placed in the list before Parent is set, because the Parent setter
                // throws unless the new parent already contains the node. Listeners then see a
                // Modified notice from the child, passed up to the owner, followed by ChildAdded.
                base.Insert(index, basenode);
                basenode.Parent = m_ownerNode;
                NodeModifiedEventArgs ea =
                    new NodeModifiedEventArgs(basenode,
                    NodeModifiedEventArgs.EventId.ChildAdded);
                m_ownerNode.FireNodeModified(ea);
            }

            public override void RemoveAt(int index)
            {
                BaseNode node = (BaseNode)this[index];
                // The node leaves the list before its Parent is cleared, because the setter throws
                // while the old parent still lists it. ChildRemoved is raised on the owner; the
                // Modified notice from clearing Parent then reaches only the node's own handlers.
                base.RemoveAt(index);

                NodeModifiedEventArgs ea = new NodeModifiedEventArgs(
                    node,
                    NodeModifiedEventArgs.EventId.ChildRemoved);
                m_ownerNode.FireNodeModified(ea);

                node.Parent = null;
            }
            #endregion
        }
        #endregion
    }

    #endregion

    #region Non-Public

    #region ListImp

    /// <summary>
    /// Wraps a List&lt;T&gt; so that Add, Clear, Remove and the indexer setter all go through the
    /// virtual Insert and RemoveAt, giving subclasses one place to watch each change.
    /// </summary>
    [Serializable()]
    public class ListImp<T> : IList<T>, ISerializable
    {
        #region Members

        protected List<T> m_list;
        #endregion
 
        #region Event Handlers
        public ListImp()
        {
            m_list = new List<T>();
        }

        public ListImp(IEnumerable<T> collection)
        {
            m_list = new List<T>(collection);
        }

        public ListImp(int capacity)
        {
            m_list = new List<T>(capacity);
        }

        /// <summary>
        /// Entries are stored as List_0, List_1 and so on. The list is first filled with one
        /// default value per stored member, then each value is placed at the index parsed from its
        /// name after the five-character prefix, so List_2 goes to index 2 whatever order the
        /// entries come in.
        /// </summary>
        protected ListImp(SerializationInfo info, StreamingContext context)
        {
            m_list = new List<T>(info.MemberCount);
            for (int i = 0; i < m_list.Capacity; ++i)
                m_list.Add(default(T));

            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int entry = -1;
                if (int.TryParse(enumerator.Name.Remove(0, 5), out entry))
                {
                    Internal.DebugUtil.Assert(entry < m_list.Count);
                    try
                    {
                        m_list[entry] = (T)info.GetValue(enumerator.Name, typeof(T));
                    }
                    catch (InvalidCastException exception)
                    {
                        throw exception;
                    }
                }
            }
        }

        #endregion

        #region ISerializable Members

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int i = 0;
            foreach (T entry in m_list)
            {
                // Each entry is written under List_ followed by its position, which the
                // deserialization constructor parses back.
                info.AddValue("List_" + i++, entry);
            }
        }
        #endregion

        #region IList<T> Members


        public virtual int IndexOf(T item)
        {
            return m_list.IndexOf(item);
        }

        public virtual void Insert(int index, T item)
        {
            m_list.Insert(index, item);
        }

        public virtual void RemoveAt(int index)
        {
            m_list.RemoveAt(index);
        }

        public virtual T this[int index]
        {
            get
            {
                return m_list[index];
            }
            // An in-range index is replaced by RemoveAt and then Insert, so subclass overrides see
            // a removal and an insertion; any other index goes to the inner list, which throws.
            set
            {
                if (index >= 0 && index < m_list.Count)
                {
                    RemoveAt(index);
                    Insert(index, value);
                }
                else
                    m_list[index] = value;
            }
        }

        #endregion

        #region ICollection<T> Members

        public virtual void Add(T item)
        {
            Insert(m_list.Count, item);
        }

        /// <summary>
        /// Removes from the end one item at a time through RemoveAt, so each removal runs the
        /// subclass override.
        /// </summary>
        public virtual void Clear()
        {
            while (m_list.Count > 0)
                RemoveAt(m_list.Count - 1);
        }

        public virtual bool Contains(T item)
        {
            return m_list.Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            m_list.CopyTo(array, arrayIndex);
        }

        public virtual int Count
        {
            get { return m_list.Count; }
        }

        public virtual bool IsReadOnly
        {
            get { return (m_list as ICollection<T>).IsReadOnly; }
        }

        /// <summary>
        /// Removes only the first match, through RemoveAt; returns false when the item is absent.
        /// </summary>
        public virtual bool Remove(T item)
        {
            int index = m_list.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        #endregion

        #region IEnumerable<T> Members

        public virtual IEnumerator<T> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)m_list).GetEnumerator();
        }

        #endregion
    }
    #endregion

    #endregion
}
