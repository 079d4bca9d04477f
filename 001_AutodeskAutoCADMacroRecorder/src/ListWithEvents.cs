#region

using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.Windows;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;

#endregion

namespace Autodesk.AutoCAD.MacroRecorder
{
    public class CollectionEventArgs<T> : System.EventArgs
    {
        public T Item;
        internal CollectionEventArgs(T item)
        {
            this.Item = item;
        }
    }

    /// <summary>
    /// Wraps a List and raises events after each change, so handlers see the list already updated.
    /// </summary>
    public class ListWithEvents<T> : ListImp<T>, IListEvents<T>
    {
        public ListWithEvents()
        {
            m_list = new List<T>();
        }

        public ListWithEvents(IEnumerable<T> collection)
        {
            m_list = new List<T>(collection);
        }

        public ListWithEvents(int capacity)
        {
            m_list = new List<T>(capacity);
        }

        public event CollectionEventHandler<T> ItemAdded;
        public event CollectionEventHandler<T> ItemRemoved;
        public event CollectionEventHandler<T> ItemReIndexed;

        protected virtual void FireItemAdded(T item)
        {
            // No subscribers means no event args are created.
            if (ItemAdded != null)
            {
                ItemAdded(this, new CollectionEventArgs<T>(item));
            }
        }

        protected virtual void FireItemRemoved(T item)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(this, new CollectionEventArgs<T>(item));
            }
        }

        protected virtual void FireItemReIndexed(T item)
        {
            if (ItemReIndexed != null)
            {
                ItemReIndexed(this, new CollectionEventArgs<T>(item));
            }
        }

        public override void Insert(int index, T item)
        {
            base.Insert(index, item);
            FireItemAdded(item);
        }
        public override void RemoveAt(int index)
        {
            // Read before removal so the handler gets the removed item, since index no longer
            // points to it afterwards.
            T item = base[index];
            base.RemoveAt(index);
            FireItemRemoved(item);
        }
        /// <summary>
        /// Fires only ReIndexed, never Removed or Added, so listeners do not treat a move as a
        /// deletion.
        /// </summary>
        internal virtual void Move(int fromIndex, int toIndex)
        {
            // this call (in particular from macro tree "indentation" - from child to parent above its current parent, or
            // from parent's child to grandparent works transparently) implies that the only thing that's changing in the 
            // node is its *up* pointer.  if that isn't true (say for position dependent items), this function would have
            // to also remove the item on from's eventargs, and then cautiously insert on to's eventargs (upon confirmation
            // because things coming out of events might also be off lists.

            // note that if you move an item "up" in the list, fromIndex will be greater than toIndex.
            T item = base[fromIndex];
            base.RemoveAt(fromIndex);
            // toIndex is taken after removal; moving item 2 to index 5 in a list of six puts it
            // last.
            base.Insert(toIndex, item);
            FireItemReIndexed(item);
        }

    }
}
