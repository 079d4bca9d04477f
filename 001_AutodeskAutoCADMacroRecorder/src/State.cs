using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// A setting a node keeps: its value when recorded (Recording), before playback changed it
    /// (Playback) and now (Current).
    /// </summary>
    public interface IStateItem
    {
        bool HasChanged(StateFlag s1, StateFlag s2);
        void GetAt(StateFlag flag);
        object Get();
        void SetAs(StateFlag flag);
    }

    public interface IState : IEnumerable<IStateItem>
    {
        void GetAt(StateFlag flag);
        void SetAs(StateFlag flag);
    }

    public interface IStateAware
    {
        IState State { get; }
        void StateSetup();
        void StateCleanup();
    }

    /// <summary>
    /// The settings of one node. An item that playback changed on purpose is suspended: it is
    /// not set back until the node plays again.
    /// </summary>
    [Serializable]
    public class State : IState
    {
        readonly List<IStateItem> m_items = new List<IStateItem>();
        [NonSerialized]
        HashSet<string> m_suspended;

        public void Add(IStateItem item)
        {
            m_items.Add(item);
        }

        public void GetAt(StateFlag flag)
        {
            if (flag == StateFlag.Playback && m_suspended != null)
                m_suspended.Clear();
            foreach (IStateItem item in m_items)
                item.GetAt(flag);
        }

        public void SetAs(StateFlag flag)
        {
            foreach (IStateItem item in m_items)
                if (!IsSuspended(item))
                    item.SetAs(flag);
        }

        /// <summary>
        /// Sets the named system variable's item to its value at the given time.
        /// </summary>
        public void RestoreItem(string sysvarName, StateFlag flag)
        {
            foreach (SysvarState item in m_items.OfType<SysvarState>())
                if (string.Equals(item.Name, sysvarName, StringComparison.OrdinalIgnoreCase))
                    item.SetAs(flag);
        }

        public void RestoreItem<T>(StateFlag flag) where T : IStateItem
        {
            foreach (T item in m_items.OfType<T>())
                item.SetAs(flag);
        }

        internal void Suspend(IStateItem item, bool suspend)
        {
            string key = KeyOf(item);
            if (!m_items.Any(i => KeyOf(i) == key))
                return;
            if (m_suspended == null)
                m_suspended = new HashSet<string>();
            if (suspend)
                m_suspended.Add(key);
            else
                m_suspended.Remove(key);
        }

        bool IsSuspended(IStateItem item)
        {
            return m_suspended != null && m_suspended.Contains(KeyOf(item));
        }

        /// <summary>
        /// A system variable is known by its name, any other item by its type.
        /// </summary>
        static string KeyOf(IStateItem item)
        {
            SysvarState sysvar = item as SysvarState;
            if (sysvar != null)
                return sysvar.Name.ToUpperInvariant();
            SysvarStateDisabler disabler = item as SysvarStateDisabler;
            if (disabler != null)
                return disabler.Name.ToUpperInvariant();
            return item.GetType().FullName;
        }

        public IEnumerator<IStateItem> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The states of the nodes now playing, innermost on top.
    /// </summary>
    class StateStack : Stack<State>
    {
        /// <summary>
        /// Keeps a setting that a node changed on purpose: no enclosing node sets it back.
        /// </summary>
        public void SuspendState(IStateItem item, bool suspend)
        {
            foreach (State state in this)
                state.Suspend(item, suspend);
        }
    }
}
